/*
 * Turns two serialized tilemap cells into world positions for the start and the finish. Each is
 * the cell's corner plus half a cell scaled by the x scale, with z dropped.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using DG.Tweening;

public class Field : MonoBehaviour
{
    [SerializeField] private Tilemap _tilemap;
    [SerializeField] private Vector3Int _startPoint;
    [SerializeField] private Vector3Int _finishPoint;
    
    public Vector3 StartPosition =>
        (Vector2)(_tilemap.CellToWorld(_startPoint) + _tilemap.cellSize * transform.localScale.x / 2);
    public Vector3 FinishPositions =>
        (Vector2)(_tilemap.CellToWorld(_finishPoint) + _tilemap.cellSize * transform.localScale.x / 2);
}
