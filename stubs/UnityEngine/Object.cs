// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject. The engine's bookkeeping for an object lives outside its fields, as Unity keeps
// it on its native side, so copying a component's fields by reflection copies only its own state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class Native
    {
        public string name = "";
        public bool destroyed;
        public GameObject gameObject;
        public bool enabled = true;
        public bool awake, started, enableSent;
    }

    public class Object
    {
        private static readonly ConditionalWeakTable<Object, Native> natives = new ConditionalWeakTable<Object, Native>();

        internal Native N => natives.GetValue(this, _ => new Native());

        public string name
        {
            get => this is Component c ? c.gameObject.name : N.name;
            set { if (this is Component c) c.gameObject.name = value; else N.name = value; }
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.N.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Engine.Instantiate(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Engine.Instantiate(original, parent, true, position, rotation);

        /// <summary>
        /// Only live components are searched. Asking for GameObject or a ScriptableObject type
        /// gives null here, and an empty array from FindObjectsOfType, while Unity finds those
        /// objects too.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => Engine.Alive<Component>().OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Alive<Component>().OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal Engine.SceneData sceneData;
        internal bool prefab;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = rect ? new RectTransform() : new Transform();
            transform.N.gameObject = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
            }
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(Engine.RootOf(this).sceneData);

        /// <summary>
        /// The string is compared as given. Unity reports an error for a tag that is not defined,
        /// but this stub just returns false.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.N.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t && !c.N.destroyed) result.Add(t);
            foreach (Transform child in go.transform)
                Collect(child.gameObject, includeInactive, result);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject => N.gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled
        {
            get => N.enabled;
            set
            {
                if (N.enabled == value) return;
                N.enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs, so no Awake or OnEnable is called. Unity's CreateInstance
        /// calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
