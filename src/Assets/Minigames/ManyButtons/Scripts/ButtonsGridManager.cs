/*
 * Builds a grid of buttons under a parent with one random correct button, and turns click
 * reporting on or off for all of them at once. Init replaces the serialized counts and builds the
 * grid only when asked. Otherwise the list stays empty and the allow and forbid calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Minigames.ManyButtons.Scripts
{
    public class ButtonsGridManager : MonoBehaviour
    {
        [SerializeField] private int _colsCount;
        [SerializeField] private int _rowsCount;
        [SerializeField] private ButtonScript _buttonPrefab;

        private Action<bool> OnButtonClick;
        private Transform _placeholder;
        private List<ButtonScript> _buttons;

        public void Init(Action<bool> onButtonClick, int cols, int rows, Transform placeholder, bool mustGenerate = false)
        {
            OnButtonClick = onButtonClick;
            _buttons = new List<ButtonScript>();
            _colsCount = cols;
            _rowsCount = rows;
            _placeholder = placeholder;
            if (mustGenerate)
            {
                GenerateGrid();
            }
        }

        private void GenerateGrid()
        {
            Vector2 buttonSize = _buttonPrefab.GetComponent<SpriteRenderer>().bounds.size;
            // x is drawn from the row range and y from the column range, matching the (row, col)
            // comparison below.
            Vector2 correctButtonCoors = new Vector2(
                UnityEngine.Random.Range(0, _rowsCount),
                UnityEngine.Random.Range(0, _colsCount)
            );
            for (int col = 0; col < _colsCount; col++)
            {
                for (int row = 0; row < _rowsCount; row++)
                {
                    // The size terms cancel, leaving 2*row - rows + 1; with four rows this gives
                    // -3, -1, 1 and 3, a fixed 2-unit spacing centred on zero.
                    float x = (row - _rowsCount) + row - buttonSize.x + buttonSize.x + 1;
                    float y = (col - _colsCount) + col - buttonSize.y + buttonSize.y + 1;

                    ButtonScript button = Instantiate(_buttonPrefab,
                        new Vector2(x, y),
                        Quaternion.identity,
                        _placeholder);

                    if (correctButtonCoors == new Vector2(row, col))
                    {
                        button.Init(true);
                    }
                    else
                    {
                        button.Init();
                    }
                    _buttons.Add(button);
                }
            }
        }

        public void AllowButtonsClicking()
        {
            // Each call adds one more subscription per button, so calling it twice makes each
            // click report twice.
            _buttons.ForEach(button => button.SubscriveOnAction(OnButtonClick));
        }
        public void ForbidButtonsClicking()
        {
            _buttons.ForEach(button => button.UnsubscriveFromAction(OnButtonClick));
        }
    }
}
