/*
 * Asset holding the ordered list of levels. Each Model names the scene to load and gives that
 * level's path label, description, score and time budget.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Levels Config", menuName = "Level/Main Config", order = 51)]
public class LevelConfig : ScriptableObject
{
    [System.Serializable]
    public class Model
    {
        public string sceneName;
        public string pathLabel;
        public string description;

        public int score;

        public float time=5;

        public Model() {}

        /// <summary>
        /// Field-by-field copy. It lets a caller count time down on the copy, as TimerToEnd does,
        /// while the asset entry stays unchanged.
        /// </summary>
        public Model(Model copy)
        {
            sceneName = copy.sceneName;
            time = copy.time;
            description = copy.description;
            pathLabel = copy.pathLabel;
            score = copy.score;
        }
    }

    public List<Model> levels = new List<Model>();
}
