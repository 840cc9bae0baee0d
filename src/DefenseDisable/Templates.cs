/*
 * Serializable data for the switch puzzle: each button's action lists for its on and off states,
 * and templates that group several buttons' actions together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DefenseDisable
{
    [System.Serializable]
    public class SwitchButtonActions
    {
        [SerializeField] private List<ActionType> _actionsOn = new List<ActionType>();
        [SerializeField] private List<ActionType> _actionsOff = new List<ActionType>();

        /// <summary>
        /// Returns a copy, so callers cannot change the stored lists.
        /// </summary>
        public List<ActionType> GetActions(bool on)
            => new List<ActionType>(on ? _actionsOn : _actionsOff);
    }

    [System.Serializable]
    public class Template
    {
        [SerializeField] private List<SwitchButtonActions> _template;

        public int Size => _template.Count;
        /// <summary>
        /// Size is the number of buttons. template returns a new list on every access, but the list
        /// holds the same action objects.
        /// </summary>
        public List<SwitchButtonActions> template => new List<SwitchButtonActions>(_template);
    }
}
