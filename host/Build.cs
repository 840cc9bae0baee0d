/*
 * Builds scene content in code. Obj makes a named object under an optional parent at a local
 * position, and the extension methods hang components on it and return them, so level builders can
 * chain Add, Sprite, Box and Set in one expression. Set writes a field it finds by name through
 * Utils.Copy.GetAllFields, then returns its target for the next call.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What Unity's editor does for a scene file: makes objects and their components, sets their
    /// serialized fields, and makes blank placeholder sprites and clips.
    /// </summary>
    internal static class Build
    {
        /// <summary>
        /// SetParent with false keeps local values, so x and y are relative to the parent; with no
        /// parent they are world coordinates. Either way z is 0.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, bool rect = false)
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        public static GameObject Prefab(string name, bool rect = false) => Engine.Prefab(Obj(name, rect: rect));

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>Sets a serialized field, private ones too, as a scene file would.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            // The first non-static field with exactly this name wins; a name with no match throws
            // before anything is written.
            FieldInfo info = Utils.Copy.GetAllFields(target.GetType()).FirstOrDefault(f => f.Name == field && !f.IsStatic)
                ?? throw new ArgumentException($"{target.GetType().Name} has no field {field}");
            info.SetValue(target, value);
            return target;
        }

        /// <summary>
        /// Texture and rect use 100 pixels per unit, matching the 100 passed last: a 3 by 1.5
        /// sprite gets a 300 by 150 texture, pivoted at its centre.
        /// </summary>
        public static UnityEngine.Sprite Blank(float width, float height) =>
            UnityEngine.Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0f, 0f, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100f);

        /// <summary>
        /// Mono at 44100 samples a second: 120 seconds gives 5,292,000 samples and 0.5 seconds
        /// gives 22,050.
        /// </summary>
        public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        public static SpriteRenderer Sprite(this GameObject go, float width, float height, Color color)
        {
            var renderer = go.Add<SpriteRenderer>();
            renderer.sprite = Blank(width, height);
            renderer.color = color;
            return renderer;
        }

        public static BoxCollider2D Box(this GameObject go, float width, float height)
        {
            var box = go.Add<BoxCollider2D>();
            box.size = new Vector2(width, height);
            return box;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text, float x = 0f, float y = 0f)
        {
            var label = Obj(name, parent, x, y, true).Add<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, float x, float y, UnityAction onClick = null)
        {
            var button = Obj(name, parent, x, y, true).Add<Button>();
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }
    }
}
