// Stand-in for Unity's rendering types: nothing is drawn. Renderers keep their sprite, colour,
// material and positions; a sprite renderer's visibility is its bounds against Camera.main's view.
// Also Camera (orthographic), TextMesh, Animator (triggers and speed) and Gizmos (no-ops).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        /// <summary>
        /// Width and height are ignored, and no pixel data is kept.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// The pivot is ignored, so sprite bounds are always centred on the transform. Unity places
        /// the sprite about its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader. Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Material : Object
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Shader shader { get; }
        public bool HasColor(string name) => colors.ContainsKey(name);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        private bool visible;

        /// <summary>
        /// The getter returns the shared field itself. Unity's getter first clones the material for
        /// this renderer.
        /// </summary>
        public Material material
        {
            get => m_Material;
            set => m_Material = value;
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal virtual bool Drawn => false;

        internal static void UpdateVisibility()
        {
            Camera camera = Camera.main;
            foreach (Renderer r in Engine.Alive<Renderer>())
            {
                // Only Camera.main counts here. In Unity, any camera that sees the renderer keeps
                // it visible, including the editor's scene view.
                bool now = r.Drawn && camera != null && camera.Sees(r.bounds);
                if (now == r.visible) continue;
                r.visible = now;
                Engine.SendToObject(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        internal override bool Drawn => m_Sprite != null;

        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return base.bounds;
                Vector3 scale = transform.lossyScale;
                float ppu = m_Sprite.pixelsPerUnit;
                var size = new Vector3(System.Math.Abs(m_Sprite.rect.width / ppu * scale.x), System.Math.Abs(m_Sprite.rect.height / ppu * scale.y), 0f);
                return new Bounds(transform.position, size);
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index) => index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero;
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value;
        }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.Alive<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private float HalfHeight => m_OrthographicSize;
        private float HalfWidth => m_OrthographicSize * pixelWidth / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x / pixelWidth * 2f - 1f) * HalfWidth,
                c.y + (position.y / pixelHeight * 2f - 1f) * HalfHeight,
                c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / HalfWidth + 1f) / 2f * pixelWidth,
                ((position.y - c.y) / HalfHeight + 1f) / 2f * pixelHeight,
                position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) =>
            ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);

        internal bool Sees(Bounds b)
        {
            Vector3 c = transform.position;
            return b.min.x <= c.x + HalfWidth && b.max.x >= c.x - HalfWidth && b.min.y <= c.y + HalfHeight && b.max.y >= c.y - HalfHeight;
        }
    }

    public sealed class Animator : Behaviour
    {
        internal readonly List<string> triggers = new List<string>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Engine.TriggerFired(this, name);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
