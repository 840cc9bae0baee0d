// Stand-in for the Unity engine's player loop: the part of Unity that has no script API. It runs the
// frames, sends the messages, keeps the scenes, coroutines, Invokes and destruction, and holds what
// the host and the tests need (Frame, Reset, AddScene, Prefab, SetMouse, Mixer, AnimationEvent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex = -1;
            public bool loaded = true;
            public readonly List<GameObject> roots = new List<GameObject>();
        }

        private sealed class SceneEntry
        {
            public string name;
            public Action build;
        }

        private sealed class SceneOperation
        {
            public SceneEntry load;
            public LoadSceneMode mode;
            public SceneData unload;
            public AsyncOperation operation;
        }

        private sealed class Timed
        {
            public GameObject owner;
            public MonoBehaviour behaviour;
            public string method;
            public Action callback;
            public double due;
            public float repeat;
        }

        private static List<Component> components = new List<Component>();
        private static readonly List<SceneEntry> registry = new List<SceneEntry>();
        private static readonly List<SceneData> loadedScenes = new List<SceneData>();
        private static SceneData activeScene, building;
        private static SceneData dontDestroy;
        private static readonly List<SceneOperation> sceneOperations = new List<SceneOperation>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timed> timed = new List<Timed>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Animator, string), List<(float delay, Action callback)>> animationEvents =
            new Dictionary<(Animator, string), List<(float, Action)>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int hold;
        private static bool destroyedSome;
        private static double fixedTimeLeft;

        internal static int frameCount;
        internal static double time, unscaledTime;
        internal static float deltaTime, unscaledDeltaTime;
        internal static bool inFixedStep;
        internal static Vector2 mousePosition;
        internal static bool mousePressed, mouseWasPressed;
        private static GameObject mouseTarget;

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every object, scene, time and input state; PlayerPrefs move to the given file.</summary>
        public static void Reset(string playerPrefsFile = "playerprefs.txt")
        {
            foreach (Component c in components) { c.N.destroyed = true; c.gameObject.N.destroyed = true; }
            components = new List<Component>();
            registry.Clear();
            loadedScenes.Clear();
            activeScene = building = null;
            dontDestroy = null;
            sceneOperations.Clear();
            coroutines = new List<Coroutine>();
            timed.Clear();
            pendingDestroy.Clear();
            animationEvents.Clear();
            hold = 0;
            fixedTimeLeft = 0;
            frameCount = 0;
            time = unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            Time.timeScale = 1f;
            mousePosition = Vector2.zero;
            mousePressed = mouseWasPressed = false;
            mouseTarget = null;
            QuitRequested = false;
            PlayerPrefs.Open(playerPrefsFile);
            DG.Tweening.Tween.KillAll();
            Physics2D.Reset();
        }

        /// <summary>Registers a scene for the build; its build index is the order of registration.</summary>
        public static void AddScene(string name, Action build) => registry.Add(new SceneEntry { name = name, build = build });

        /// <summary>Makes the object an asset: out of every scene, with no messages, as a prefab is.</summary>
        public static GameObject Prefab(GameObject go)
        {
            RootOf(go).sceneData?.roots.Remove(go);
            go.sceneData = null;
            go.prefab = true;
            return go;
        }

        /// <summary>Sets the mouse's screen position and whether its left button is held.</summary>
        public static void SetMouse(Vector2 screenPosition, bool pressed)
        {
            mousePosition = screenPosition;
            mousePressed = pressed;
        }

        /// <summary>An audio mixer asset that exposes the given parameters.</summary>
        public static AudioMixer Mixer(params string[] exposedParameters) => new AudioMixer(exposedParameters);

        /// <summary>Runs the callback some seconds after the animator gets the trigger, as a clip's animation event would.</summary>
        public static void AnimationEvent(Animator animator, string trigger, float delay, Action callback)
        {
            if (!animationEvents.TryGetValue((animator, trigger), out var list))
                animationEvents[(animator, trigger)] = list = new List<(float, Action)>();
            list.Add((delay, callback));
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            // Each frame advances by exactly the seconds given, with no upper limit. Unity caps a
            // frame's Time.deltaTime at Time.maximumDeltaTime, which also bounds how many
            // FixedUpdate steps one frame runs.
            unscaledDeltaTime = seconds;
            deltaTime = seconds * Time.timeScale;
            time += deltaTime;
            unscaledTime += seconds;

            RunSceneOperations();

            foreach (MonoBehaviour mb in Running(false))
            {
                if (mb.N.started || !Runs(mb)) continue;
                mb.N.started = true;
                Send(mb, "Start", null);
            }

            fixedTimeLeft += deltaTime;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-9)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                inFixedStep = true;
                foreach (MonoBehaviour mb in Running(true))
                    if (Runs(mb)) Send(mb, "FixedUpdate", null);
                Physics2D.Step();
                inFixedStep = false;
            }

            MouseMessages();

            // This loop sends no LateUpdate, while Unity sends LateUpdate after Update and the
            // resumed coroutines, so LateUpdate methods are not called from here.
            foreach (MonoBehaviour mb in Running(true))
                if (Runs(mb)) Send(mb, "Update", null);

            ResumeCoroutines();
            RunTimed();
            DG.Tweening.Tween.UpdateAll(deltaTime);
            Renderer.UpdateVisibility();
            DestroyPending();
            mouseWasPressed = mousePressed;
        }

        internal static bool MouseDown => mousePressed && !mouseWasPressed;
        internal static bool MouseUp => !mousePressed && mouseWasPressed;

        // ---- objects ----

        internal static IEnumerable<T> Alive<T>() where T : Component
        {
            foreach (Component c in components.ToArray())
                if (c is T t && !c.N.destroyed && c.gameObject.activeInHierarchy && Live(c.gameObject)) yield return t;
        }

        internal static GameObject RootOf(GameObject go)
        {
            Transform t = go.transform;
            while (t.parentValue != null) t = t.parentValue;
            return t.gameObject;
        }

        /// <summary>In a loaded scene, not destroyed and not an asset.</summary>
        internal static bool Live(GameObject go) => !go.N.destroyed && RootOf(go).sceneData is SceneData s && s.loaded;

        internal static void Register(GameObject go)
        {
            SceneData scene = building ?? activeScene;
            if (scene == null)
            {
                scene = new SceneData { name = "Untitled" };
                loadedScenes.Add(scene);
                activeScene = scene;
            }
            go.sceneData = scene;
            scene.roots.Add(go);
            components.Add(go.transform);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.N.gameObject = go;
            go.components.Add(component);
            components.Add(component);
            if (hold == 0 && Live(go) && go.activeInHierarchy) Wake(component);
        }

        private static void Wake(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb.N.destroyed) return;
            if (!mb.N.awake)
            {
                mb.N.awake = true;
                Send(mb, "Awake", null);
            }
            if (mb.N.enabled && !mb.N.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (mb.N.enableSent) return;
            mb.N.enableSent = true;
            Send(mb, "OnEnable", null);
        }

        private static void Disable(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.N.enableSent) return;
            mb.N.enableSent = false;
            Send(mb, "OnDisable", null);
        }

        private static void WakeTree(GameObject go)
        {
            if (go.N.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in new List<Component>(go.components)) Wake(c);
            foreach (Transform child in go.transform) WakeTree(child.gameObject);
        }

        private static void SleepTree(GameObject go)
        {
            foreach (Component c in new List<Component>(go.components)) Disable(c);
            coroutines.ForEach(co => { if (co.owner.gameObject == go) co.done = true; });
            timed.RemoveAll(t => ReferenceEquals(t.owner, go));
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) SleepTree(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (hold > 0 || !Live(go)) return;
            if (go.activeInHierarchy) WakeTree(go);
            else SleepTree(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mb) || !mb.N.awake || !mb.gameObject.activeInHierarchy || !Live(mb.gameObject)) return;
            if (mb.N.enabled) Enable(mb);
            else Disable(mb);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject || obj is Component) pendingDestroy.Add(obj);
            else if (!ReferenceEquals(obj, null)) obj.N.destroyed = true;
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !(c is Transform)) DestroyNow(c);
            }
            if (destroyedSome) components.RemoveAll(c => c.N.destroyed);
            destroyedSome = false;
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.N.destroyed) return;
            // Destroying sends OnDisable through SleepTree and marks the tree destroyed, but sends
            // no OnDestroy. Unity calls OnDestroy on each awakened script of a destroyed object,
            // including when its scene unloads.
            if (go.activeInHierarchy && Live(go)) SleepTree(go);
            if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            else go.sceneData?.roots.Remove(go);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            destroyedSome = true;
            go.N.destroyed = true;
            foreach (Component c in go.components) c.N.destroyed = true;
            coroutines.ForEach(co => { if (co.owner.gameObject == go || co.owner.N.destroyed) co.done = true; });
            timed.RemoveAll(t => ReferenceEquals(t.owner, go));
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        private static void DestroyNow(Component c)
        {
            if (c.N.destroyed) return;
            Disable(c);
            c.gameObject.components.Remove(c);
            c.N.destroyed = true;
            destroyedSome = true;
            coroutines.ForEach(co => { if (ReferenceEquals(co.owner, c)) co.done = true; });
            timed.RemoveAll(t => ReferenceEquals(t.behaviour, c));
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            GameObject root = RootOf(go);
            if (root.sceneData == null) return;
            if (dontDestroy == null) dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            root.sceneData.roots.Remove(root);
            root.sceneData = dontDestroy;
            dontDestroy.roots.Add(root);
        }

        // ---- instantiation: the hierarchy is copied, then the serialized fields, as Unity serializes them ----

        internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            hold++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (placed) clone.transform.SetPositionAndRotation(position, rotation);
                foreach (var pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform))
                        CopyFields(from, pair.Value, from.GetType(), map);
                }
            }
            finally
            {
                hold--;
            }
            if (hold == 0 && Live(clone)) WakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var rect = source.transform as RectTransform;
            var go = rect != null ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            if (rect != null) ((RectTransform)go.transform).sizeDelta = rect.sizeDelta;
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPositionValue = source.transform.localPositionValue;
            go.transform.localRotationValue = source.transform.localRotationValue;
            go.transform.localScaleValue = source.transform.localScaleValue;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.N.enabled = c.N.enabled;
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !Serializable(field.FieldType))
                        continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
                return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    // A null field stays null in the clone. Unity does the same for object
                    // references, but gives a null field of a plain serializable class a new
                    // instance.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object copy) ? copy : o;
                case Events.UnityEventBase e:
                    // Each UnityEvent field of the clone gets a new empty event, so listeners set
                    // on the original are not carried over. Unity copies an event's persistent,
                    // inspector-set listeners to the clone.
                    return Activator.CreateInstance(e.GetType());
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine") return value;
            object result = Activator.CreateInstance(type, true);
            CopyFields(value, result, type, map);
            return result;
        }

        // ---- messages ----

        private static List<MonoBehaviour> Running(bool started)
        {
            var result = new List<MonoBehaviour>();
            foreach (Component c in components)
                if (c is MonoBehaviour mb && (!started || mb.N.started)) result.Add(mb);
            return result;
        }

        private static bool Runs(MonoBehaviour mb) =>
            !mb.N.destroyed && mb.N.awake && mb.N.enabled && mb.gameObject.activeInHierarchy && Live(mb.gameObject);

        private static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static void Send(MonoBehaviour mb, string name, object argument)
        {
            MethodInfo method = Method(mb.GetType(), name);
            if (method == null) return;
            try
            {
                object result = method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every MonoBehaviour of a live, active object.</summary>
        internal static void SendToObject(GameObject go, string name, object argument)
        {
            foreach (Component c in new List<Component>(go.components))
            {
                if (go.N.destroyed || !go.activeInHierarchy || !Live(go)) return;
                if (c is MonoBehaviour mb && !mb.N.destroyed) Send(mb, name, argument);
            }
        }

        private static void MouseMessages()
        {
            if (MouseDown)
            {
                Camera camera = Camera.main;
                // Mouse targets come only from a 2D hit under the main camera; Unity's mouse
                // messages also reach objects with 3D colliders.
                mouseTarget = camera == null ? null : Physics2D.TopmostAt(camera.ScreenToWorldPoint(mousePosition))?.gameObject;
                if (mouseTarget != null) SendToObject(mouseTarget, "OnMouseDown", null);
            }
            else if (mouseTarget != null && mousePressed)
            {
                SendToObject(mouseTarget, "OnMouseDrag", null);
            }
            else if (mouseTarget != null && MouseUp)
            {
                GameObject target = mouseTarget;
                mouseTarget = null;
                SendToObject(target, "OnMouseUp", null);
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) throw new NullReferenceException("routine is null");
            co.done = true;
        }

        private static void Step(Coroutine co)
        {
            try
            {
                if (co.done || !co.routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            co.yieldFrame = frameCount;
            co.wait = co.routine.Current;
            if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
            co.until = co.wait is WaitForSeconds w ? time + w.seconds
                : co.wait is WaitForSecondsRealtime r ? unscaledTime + r.seconds : 0;
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiting in coroutines.ToArray())
                if (!waiting.done && ReferenceEquals(waiting.wait, co) && Ready(waiting)) Step(waiting);
        }

        private static bool Ready(Coroutine co)
        {
            if (co.done || co.yieldFrame >= frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time + 1e-9 >= co.until;
                case WaitForSecondsRealtime _: return unscaledTime + 1e-9 >= co.until;
                case Coroutine inner: return inner.done;
                case AsyncOperation operation: return operation.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return true;
            }
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (Ready(co)) Step(co);
            coroutines.RemoveAll(co => co.done);
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay, float repeat) =>
            timed.Add(new Timed { owner = mb.gameObject, behaviour = mb, method = method, due = time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            timed.RemoveAll(t => ReferenceEquals(t.behaviour, mb) && t.method == method);

        internal static void TriggerFired(Animator animator, string trigger)
        {
            if (!animationEvents.TryGetValue((animator, trigger), out var list)) return;
            foreach (var (delay, callback) in list)
                timed.Add(new Timed { owner = animator.gameObject, callback = callback, due = time + delay, repeat = -1f });
        }

        private static void RunTimed()
        {
            foreach (Timed t in timed.ToArray())
            {
                if (t.due > time + 1e-9 || !timed.Contains(t)) continue;
                if (t.repeat > 0f) t.due += t.repeat;
                else timed.Remove(t);
                if (t.owner.N.destroyed || !t.owner.activeInHierarchy) continue;
                try
                {
                    if (t.callback != null) t.callback();
                    else Method(t.behaviour.GetType(), t.method)?.Invoke(t.behaviour, null);
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException ti ? ti.InnerException : e);
                }
            }
        }

        // ---- scenes ----

        internal static AsyncOperation QueueLoad(int buildIndex, string name, LoadSceneMode mode)
        {
            SceneEntry entry = name == null
                ? (buildIndex >= 0 && buildIndex < registry.Count ? registry[buildIndex] : null)
                : registry.Find(e => e.name == name);
            if (entry == null)
            {
                Debug.LogError($"Scene '{name ?? buildIndex.ToString()}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var operation = new AsyncOperation();
            sceneOperations.Add(new SceneOperation { load = entry, mode = mode, operation = operation });
            return operation;
        }

        internal static AsyncOperation QueueUnload(SceneData scene)
        {
            if (scene == null || !scene.loaded || !loadedScenes.Contains(scene)) return null;
            var operation = new AsyncOperation();
            sceneOperations.Add(new SceneOperation { unload = scene, operation = operation });
            return operation;
        }

        private static void RunSceneOperations()
        {
            var operations = new List<SceneOperation>(sceneOperations);
            sceneOperations.Clear();
            foreach (SceneOperation op in operations)
            {
                // All queued loads and unloads finish together at the start of the next frame, and
                // AsyncOperation has no progress or allowSceneActivation. In Unity an asynchronous
                // load can span several frames and can be held back before activation.
                if (op.load != null) Load(op.load, op.mode);
                else Unload(op.unload);
                op.operation.isDone = true;
            }
        }

        private static void Load(SceneEntry entry, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData loaded in loadedScenes.ToArray()) Unload(loaded);
            var scene = new SceneData { name = entry.name, buildIndex = registry.IndexOf(entry) };
            loadedScenes.Add(scene);
            if (activeScene == null) activeScene = scene;
            building = scene;
            hold++;
            try
            {
                entry.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                hold--;
                building = null;
            }
            foreach (GameObject root in scene.roots.ToArray()) WakeTree(root);
        }

        private static void Unload(SceneData scene)
        {
            if (!scene.loaded) return;
            foreach (GameObject root in scene.roots.ToArray()) DestroyNow(root);
            scene.loaded = false;
            loadedScenes.Remove(scene);
            if (activeScene == scene) activeScene = loadedScenes.Count > 0 ? loadedScenes[0] : null;
        }

        internal static IReadOnlyList<SceneData> LoadedScenes => loadedScenes;
        internal static int RegisteredScenes => registry.Count;
        internal static SceneData ActiveScene => activeScene;
    }
}
