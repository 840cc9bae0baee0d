// Stand-in for UnityEngine.Tilemaps: a tilemap knows its cell size and where its cells lie.
namespace UnityEngine.Tilemaps
{
    public sealed class Tilemap : Component
    {
        [SerializeField] private Vector3 m_CellSize = new Vector3(1f, 1f, 0f);

        public Vector3 cellSize
        {
            get => m_CellSize;
            set => m_CellSize = value;
        }

        /// <summary>The world position of the cell's lower-left corner.</summary>
        public Vector3 CellToWorld(Vector3Int cellPosition) =>
            transform.TransformPoint(Vector3.Scale(cellPosition, m_CellSize));
    }

    public sealed class TilemapRenderer : Renderer { }
}
