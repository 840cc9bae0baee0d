/*
 * Exposes a level configuration model and a level controller as fields set in the inspector.
 */
using UnityEngine;



public class LevelSettingsEditor : MonoBehaviour
{
    public LevelConfig.Model model;
    public LevelController controller;
}
