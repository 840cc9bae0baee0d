/*
 * Action kinds None, Activate, Deactivate, Reverse and Random, with no explicit values.
 */
using UnityEngine;

namespace DefenseDisable
{
    public enum ActionType
    {
        None,
        Activate,
        Deactivate,
        Reverse,
        Random
    }
}
