/*
 * Builds a grid of tiles inside a rectangle set in the inspector and gives each tile a position
 * key and a symbol drawn without repeats from a fixed string. It then passes the finished list to
 * every callback registered in Init. Init must come first, because it records the bounds'
 * half-sizes and the parent for the spawned tiles. The grid is built only when Init is told to,
 * and the editor gizmo draws the same rectangle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Minigames.Reminder.Scripts
{
    public class GridManager : MonoBehaviour
    {
        private Action<List<Tile>> OnGreedGenerated;

        [SerializeField] private int _colsCount;
        [SerializeField] private int _rowsCount;

        [SerializeField] private Tile _tilePrefab;

        private float _width;
        private float _height;
        [SerializeField] private Bounds _bounds;
        private Transform _placeholder;

        /// <summary>
        /// Each tile takes one character and removes it from this string, so no two tiles share a
        /// symbol and the grid can hold at most as many tiles as the string has characters.
        /// </summary>
        private string _simbols = ";/@#$%&?=+-|\\<>";

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1, 1, 1, 0.25f);
            Gizmos.DrawCube(_bounds.center, _bounds.size);
            Gizmos.DrawWireCube(_bounds.center, _bounds.size);
        }

        public void Init(Action<List<Tile>> onGreedGenerated, Transform placeholder, bool mustGenerate = false)
        {
            _width = _bounds.extents.x;
            _height = _bounds.extents.y;
            _placeholder = placeholder;
            // Each call adds the handler to those already subscribed, and every subscribed handler
            // receives the tile list.
            OnGreedGenerated += onGreedGenerated;

            if (mustGenerate)
            {
                GenerateGrid();
            }

        }

        private void GenerateGrid()
        {
            List<Tile> generetedTiles = new List<Tile>();

            print(_simbols);

            // The prefab sprite's world size sets both the step between tiles and the offset of
            // the first tile from the lower-left corner.
            Vector2 spacing = _tilePrefab.GetComponent<SpriteRenderer>().bounds.size;
            for (int i = 0; i < _colsCount; i++)
            {
                for (int j = 0; j < _rowsCount; j++)
                {
                    // Horizontal position comes from the inner index j and vertical position from
                    // the outer index i. Example: min.x -4, extents.x 4, sprite width 1 and four
                    // rows give x = -4 + 1 + 4*j/(4/1) = -3 + j, so -3, -2, -1, 0.
                    float xPos = _bounds.min.x + spacing.x + _width * j / (_rowsCount / spacing.x);
                    float yPos = _bounds.min.y + spacing.y + _height * i / (_colsCount / spacing.y);
                    Tile tile = Instantiate(_tilePrefab, new Vector2(xPos, yPos), Quaternion.identity, _placeholder);
                    int simbolIndex = UnityEngine.Random.Range(0, _simbols.Length);
                    char simbol = _simbols[simbolIndex];
                    // Removing the picked character shrinks the range of the next Random.Range
                    // call, so later tiles cannot draw it again.
                    _simbols = _simbols.Remove(simbolIndex, 1);
                    print(_simbols);
                    // The key is (outer index, inner index), and the controller later compares
                    // clicks against it.
                    tile.Init(new Vector2(i, j), simbol.ToString());
                    generetedTiles.Add(tile);
                }
            }

            OnGreedGenerated?.Invoke(generetedTiles);
        }
    }
}
