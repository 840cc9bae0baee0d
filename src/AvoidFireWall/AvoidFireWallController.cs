/*
 * Sets up the firewall-avoidance level. Init stores the model and binds the moved object to this
 * controller and the level camera. It then instantiates one random field and places the moved
 * object and finish marker on that field's start and finish points. StartLevel starts the base
 * timer; FinishLevel stops it, plays the success sound on a win and reports the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace AvoidFireWall
{
    public class AvoidFireWallController : LevelController
    {
        [Header("Components")]
        [SerializeField] private List<GameObject> _fieldPrefabs = new List<GameObject>();
        [SerializeField] private MovedObject _movedObject;
        [SerializeField] private Transform _finish;
        [SerializeField] private Transform _fieldContainer;

        [Header("Effects")]
        [SerializeField] private Material _tilesMaterial;
        [SerializeField] private Color _tilesColor;

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            _movedObject.Init(this, LevelCamera);
            SpawnRandomField();

            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd(false));
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            // timer is still null if the level finishes before StartLevel ran.
            if (timer != null)
                StopCoroutine(timer);

            if (result)
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);

            onFinish?.Invoke(result);
        }

        private void SpawnRandomField()
        {
            // Random.Range with ints excludes the upper bound, so the index stays within the list;
            // an empty _fieldPrefabs list makes index 0 out of range.
            Field field = Instantiate(_fieldPrefabs[Random.Range(0, _fieldPrefabs.Count)], _fieldContainer).GetComponent<Field>();
            _movedObject.transform.position = field.StartPosition;
            _finish.transform.position = field.FinishPositions;

            TilemapRenderer tilemap = field.GetComponentInChildren<TilemapRenderer>();
            // A copy of the shared material is tinted, so the color change stays on this field's
            // renderer and leaves the material asset unchanged.
            Material material = new Material(_tilesMaterial);
            material.SetColor("_ColorOverlay", _tilesColor);
            tilemap.material = material;
        }
    }
}
