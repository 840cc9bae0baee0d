/*
 * Runs a switch puzzle. Init gives each button a set of on and off actions built from one winning
 * template plus filler losing templates, in shuffled order. It also lights the indicators it
 * initializes and labels the texts with distinct random words. Each button press sends one action
 * per indicator, which can skip it, switch it on or off, toggle it or pick at random. The level is
 * won as soon as every indicator is off, and FinishLevel stops the timer, plays the done sound on
 * a win and reports the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DefenseDisable
{
    public class DefenseDisableController : LevelController
    {
        [Header("Components")]
        [SerializeField] private List<SwitchButton> _switchButtons = new List<SwitchButton>();
        [SerializeField] private List<Indicator> _indicators = new List<Indicator>();
        [SerializeField] private List<TextMesh> _texts = new List<TextMesh>();

        [SerializeField] private List<string> _smartWords;
        [SerializeField] private List<Template> _winTempaltes;
        [SerializeField] private List<Template> _loseTemplates;

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            // There is one action set per indicator, and the loop pairs button i with indicator i,
            // so indicators beyond the button count are not initialized here.
            List<SwitchButtonActions> switchButtonsActions = GenerateButtonsActions();

            for (int i = 0; i < _switchButtons.Count; i++)
            {
                _switchButtons[i].Init(this, switchButtonsActions[i]);
                _indicators[i].Init();
            }

            // Words are drawn from a copy without repeats, so there must be at least as many smart
            // words as texts; a null word shows as empty text.
            List<string> copySmartWords = new List<string>(_smartWords);

            foreach (TextMesh text in _texts)
            {
                int wordIndex = UnityEngine.Random.Range(0, copySmartWords.Count);
                text.text = copySmartWords[wordIndex] ?? "";
                copySmartWords.RemoveAt(wordIndex);
            }

            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd(false));
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (timer != null)
            {
                StopCoroutine(timer);
            }
            if (result)
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }

            onFinish?.Invoke(result);
        }

        public void OnSwitchButtonClick(List<ActionType> actions)
        {
            // actions holds one entry per indicator, in the same order as _indicators.
            for (int i = 0; i < _indicators.Count; i++)
            {
                ActionType action = actions[i];
                if (action != ActionType.None)
                {
                    if (action == ActionType.Random)
                    {
                        // Random resolves to the enum value 1, 2 or 3, because the upper bound of
                        // the int Range is excluded.
                        action = (ActionType)UnityEngine.Random.Range(1, 4);
                    }
                    // Reverse toggles the indicator; any other resolved action turns it on only if
                    // it is Activate and otherwise turns it off.
                    if (action == ActionType.Reverse)
                    {
                        _indicators[i].ChangeIndicator(!_indicators[i].IsActive);
                    }
                    else
                    {
                        _indicators[i].ChangeIndicator(action == ActionType.Activate);
                    }
                }
            }

            CheckWin();
        }

        /// <summary>
        /// Runs after every press and returns at the first lit indicator, so the level is won only
        /// when all indicators are off.
        /// </summary>
        private void CheckWin()
        {
            foreach (Indicator indicator in _indicators)
            {
                if (indicator.IsActive)
                {
                    return;
                }
            }
            FinishLevel(true);
        }

        public List<SwitchButtonActions> GenerateButtonsActions()
        {
            List<SwitchButtonActions> actionsWithoutOrder = new List<SwitchButtonActions>();
            int buttonsCount = _indicators.Count;

            // Only win templates that fit the button count can be chosen; with five indicators, a
            // size-3 template leaves 2 buttons to fill.
            List<Template> availableToSpawnWinTemplates = new List<Template>(_winTempaltes.FindAll(template => template.Size <= buttonsCount));
            Template winTemplate = availableToSpawnWinTemplates[UnityEngine.Random.Range(0, availableToSpawnWinTemplates.Count)];
            buttonsCount -= winTemplate.Size;

            foreach (SwitchButtonActions action in winTemplate.template)
            {
                actionsWithoutOrder.Add(action);
            }

            // Fills the remainder with fitting lose templates until it reaches exactly zero. With
            // 2 left, either one size-2 template or two size-1 templates end it, so every
            // remainder reached needs some lose template that fits.
            while (buttonsCount != 0)
            {
                List<Template> sizeAvailableLoseTemplates = _loseTemplates.FindAll(tempalte => tempalte.Size <= buttonsCount);
                Template loseTemplate = sizeAvailableLoseTemplates[UnityEngine.Random.Range(0, sizeAvailableLoseTemplates.Count)];
                buttonsCount -= loseTemplate.Size;
                foreach (SwitchButtonActions action in loseTemplate.template)
                {
                    actionsWithoutOrder.Add(action);
                }
            }

            List<SwitchButtonActions> actionsWithOrder = new List<SwitchButtonActions>();

            // Moves the entries out in random order, which shuffles them so the winning buttons
            // are not grouped together.
            while (actionsWithoutOrder.Count != 0)
            {
                int actionIndex = UnityEngine.Random.Range(0, actionsWithoutOrder.Count);
                actionsWithOrder.Add(actionsWithoutOrder[actionIndex]);
                actionsWithoutOrder.RemoveAt(actionIndex);
            }

            return actionsWithOrder;
        }
    }
}
