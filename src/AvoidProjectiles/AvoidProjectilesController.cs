/*
 * Runs the projectile-dodging level. Init wires the controlled object and gives the spawner the
 * model's time so it can plan its shot order. It points every turret at the controlled object, and
 * each of these then reacts to start and finish. StartLevel passes true to TimerToEnd, where the
 * other two controllers here pass false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AvoidProjectiles
{
    public class AvoidProjectilesController : LevelController
    {
        [Header("Components")]
        [SerializeField] private ProjectilesSpawner _projectilesSpawner;
        [SerializeField] private ControlledObject _controlledObject;
        [SerializeField] private List<Turrel> _turrels = new List<Turrel>();

        public List<Turrel> Turrels => _turrels;

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            _controlledObject.Init(this, LevelCamera);
            _projectilesSpawner.Init(this, info.time);

            foreach (Turrel item in _turrels)
                item.Init(this, _controlledObject.transform);

            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd(true));
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (timer != null)
                StopCoroutine(timer);

            if (result)
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);

            onFinish?.Invoke(result);
        }
    }
}
