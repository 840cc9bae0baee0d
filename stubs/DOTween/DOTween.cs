// Stand-in for DOTween: move, scale and fade tweens that read their start value at their first
// update, ease out (quadratic) over scaled time and end at their end value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        private static List<Tween> running = new List<Tween>();

        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Func<Vector4> read;
        private readonly Action<Vector4> write;
        private readonly Vector4 end;
        private Vector4 start;
        private bool begun;
        private float elapsed;

        internal Tween(UnityEngine.Object target, float duration, Func<Vector4> read, Action<Vector4> write, Vector4 end)
        {
            this.target = target;
            this.duration = duration;
            this.read = read;
            this.write = write;
            this.end = end;
            if (duration <= 0f) write(end);
            else running.Add(this);
        }

        internal bool Active => running.Contains(this);

        public CustomYieldInstruction WaitForCompletion() => new Completion(this);

        internal static void KillAll() => running = new List<Tween>();

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.target == null)
                {
                    running.Remove(t);
                    continue;
                }
                if (!t.begun)
                {
                    t.start = t.read();
                    t.begun = true;
                }
                t.elapsed += deltaTime;
                float k = Mathf.Clamp01(t.elapsed / t.duration);
                float eased = 1f - (1f - k) * (1f - k);
                t.write(t.start + (t.end - t.start) * eased);
                if (k >= 1f) running.Remove(t);
            }
        }

        private sealed class Completion : CustomYieldInstruction
        {
            private readonly Tween tween;
            public Completion(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.Active;
        }
    }

    /// <summary>Four floats that a tween moves together: a position, a scale or an alpha.</summary>
    internal struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Vector4 operator +(Vector4 a, Vector4 b) => new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
        public static Vector4 operator -(Vector4 a, Vector4 b) => new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
        public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0f);
        public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            new Tween(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
            new Tween(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tween DOFade(this Graphic target, float endValue, float duration) =>
            new Tween(target, duration, () => new Vector4(target.color.a, 0f, 0f, 0f),
                v => { Color c = target.color; c.a = v.x; target.color = c; }, new Vector4(endValue, 0f, 0f, 0f));
    }
}
