// Stand-in for the Unity engine's player loop: the registries of live objects, the messages found by
// name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, ...), Instantiate's copy, Invoke,
// coroutines, end-of-frame Destroy, and EngineHost, which does for the host what Unity's player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due; }

        internal static bool loading;
        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider2D col) Physics2D.colliders.Add(col);
            if (c is Rigidbody2D rb) Physics2D.bodies.Add(rb);
        }

        /// Turns a GameObject's Transform into a RectTransform, as adding a UI component does in Unity.
        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            RectTransform rt = new RectTransform { owner = go, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentTransform = old.parentTransform;
            if (rt.parentTransform != null) rt.parentTransform.children[rt.parentTransform.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform child in old.children) child.parentTransform = rt;
            go.components[0] = rt;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject go in Tree(child.gameObject)) yield return go;
        }

        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (type.IsInstanceOfType(c)) yield return c;
        }

        /// Finds a message by name, public or private, on the script's class or its bases, as Unity does.
        static MethodInfo Find(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
            return methods[(type, name, argCount)] = found;
        }

        internal static bool Send(MonoBehaviour target, string message, object arg = null, bool withArg = false)
        {
            MethodInfo m = Find(target.GetType(), message, withArg ? 1 : 0) ?? (withArg ? Find(target.GetType(), message, 0) : null);
            if (m == null || target.destroyed) return false;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        /// Sends a message to every script on the object, as SendMessage does.
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Send(mb, message, arg, true);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isEnabled && !mb.enableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void WakeTree(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                foreach (Component c in go.components.ToArray()) Wake(c);
        }

        internal static void SetEnabled(MonoBehaviour mb, bool value)
        {
            if (value) Wake(mb);
            else Disable(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loading) return;
            if (nowActive)
            {
                WakeTree(go);
                return;
            }
            foreach (GameObject g in Tree(go))
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        coroutines.RemoveAll(r => r.owner == (object)mb);
                    }
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            else
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (root.activeInHierarchy && !loading) WakeTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, active = source.active };
            if (source.transform is RectTransform) MakeRect(go);
            map[source] = go;
            for (int i = 0; i < source.components.Count; i++)
            {
                Component c = source.components[i];
                Component copy = i == 0 ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (i > 0) Attach(go, copy);
                map[c] = copy;
            }
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
            foreach (Transform child in from.children)
            {
                Transform childCopy = CopyTree(child.gameObject, map).transform;
                childCopy.parentTransform = to;
                to.children.Add(childCopy);
            }
            return go;
        }

        /// Scripts take their public and [SerializeField] fields; the engine's own components all their settings.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    object value = Map(f.GetValue(source), f.FieldType, map, out bool keep);
                    if (keep) f.SetValue(target, value);
                }
            }
            if (source is Behaviour b) ((Behaviour)target).isEnabled = b.isEnabled;
        }

        static object Map(object value, Type type, Dictionary<Object, Object> map, out bool keep)
        {
            keep = true;
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            // A UnityEvent comes out empty, without the listeners set up on the original, whereas
            // Unity's Instantiate copies its persistent listeners.
            if (value is Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Map(array.GetValue(i), array.GetType().GetElementType(), map, out _), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Map(item, type.GetGenericArguments()[0], map, out _));
                return list;
            }
            if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !type.Namespace.StartsWith("System"))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            keep = false;
            return null;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            // The delay is ignored and the object is marked destroyed at once, unlike Unity, which
            // waits out the delay.
            if (obj is ScriptableObject) { obj.destroyed = true; return; }
            destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void ProcessDestroys()
        {
            foreach ((Object obj, float due) in destroyQueue.ToArray())
            {
                if (due > Time.time) continue;
                destroyQueue.Remove((obj, due));
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyGameObject(go);
                else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy) ActivationChanged(go, false);
            List<GameObject> tree = new List<GameObject>(Tree(go));
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                gameObjects.Remove(g);
            }
            go.transform.parentTransform?.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
                coroutines.RemoveAll(r => r.owner == (object)mb);
            }
            if (c is Collider2D col) Physics2D.colliders.Remove(col);
            if (c is Rigidbody2D rb) Physics2D.bodies.Remove(rb);
            if (!(c is Transform)) c.owner.components.Remove(c);
            c.destroyed = true;
        }

        /// Runs a coroutine until its next yield.
        internal static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                // Anything yielded that is neither an IEnumerator nor WaitForSeconds, such as
                // WaitForEndOfFrame or WaitForFixedUpdate, just resumes on the next frame's pass
                // after Update, where Unity resumes at the end of the frame or after the fixed
                // step.
                c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message);
        }

        internal static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && mb.isEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = any = true;
                        Send(mb, "Start");
                    }
            }
        }

        internal static void RunInvokesAndCoroutines()
        {
            Invocation[] due = invokes.FindAll(i => i.due <= Time.time).ToArray();
            Array.Sort(due, (a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
                if (invokes.Remove(i)) Send(i.target, i.method);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.resumeAt <= Time.time && coroutines.Contains(c)) Step(c);
        }

        internal static void Reset()
        {
            foreach (GameObject go in gameObjects) go.destroyed = true;
            foreach (MonoBehaviour mb in behaviours) mb.destroyed = true;
            gameObjects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Physics2D.Reset();
        }
    }

    /// What Unity's player does for the host: load a scene built in code, run frames, feed input, quit.
    public static class EngineHost
    {
        static float fixedAccumulator;
        static bool fingerDown, fingerBegan, fingerReleased;
        static Vector2 fingerPosition, fingerDelta;
        static MonoBehaviour pressedHandler;

        /// Builds the scene with every Awake held back, then wakes the active objects.
        public static void LoadScene(Action build)
        {
            Engine.loading = true;
            try { build(); }
            finally { Engine.loading = false; }
            foreach (GameObject go in Engine.gameObjects.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Engine.WakeTree(go);
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = 1f / 60f;
            // Unlike Unity, every frame advances game time by exactly 1/60 s times timeScale,
            // whatever time really passed; with the default 0.02 s fixed step, the accumulator
            // below gives 50 fixed steps every 60 frames, so one frame in six has none.
            Time.frameDeltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            Engine.RunStarts();
            fixedAccumulator += Time.frameDeltaTime;
            Time.inFixedStep = true;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Engine.Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.inFixedStep = false;
            DispatchPointer();
            Engine.Broadcast("Update");
            Engine.RunInvokesAndCoroutines();
            Engine.Broadcast("LateUpdate");
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                if (cam.enabled)
                {
                    Engine.SendToObject(cam.gameObject, "OnPreRender", null);
                    Engine.SendToObject(cam.gameObject, "OnPostRender", null);
                }
            GUI.labels.Clear();
            // OnGUI is sent once per frame, whereas Unity sends it several times per frame, once
            // for each GUI event such as layout and repaint.
            Engine.Broadcast("OnGUI");
            Engine.ProcessDestroys();
            fingerDelta = Vector2.zero;
            if (fingerReleased) { fingerReleased = false; Input.touches.Clear(); }
            else if (fingerDown) Input.touches[0] = new Touch { position = fingerPosition, phase = TouchPhase.Stationary };
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds * 60f); frames > 0; frames--) Frame();
        }

        public static void SetAxis(string axis, float value) => Input.axes[axis] = Mathf.Clamp(value, -1f, 1f);

        /// Puts finger 0 down at the screen point, or moves it there.
        public static void Touch(Vector2 screenPoint)
        {
            fingerBegan |= !fingerDown;
            fingerDelta += fingerDown ? screenPoint - fingerPosition : Vector2.zero;
            fingerDown = true;
            fingerPosition = screenPoint;
            Input.touches.Clear();
            Input.touches.Add(new Touch { position = screenPoint, deltaPosition = fingerDelta, phase = fingerBegan ? TouchPhase.Began : TouchPhase.Moved });
        }

        public static void Release()
        {
            if (!fingerDown) return;
            fingerDown = false;
            fingerReleased = true;
            Input.touches[0] = new Touch { position = fingerPosition, phase = TouchPhase.Ended };
        }

        /// The event system's part: pointer down, drag and up to the UI handler under the finger.
        static void DispatchPointer()
        {
            PointerEventData data = new PointerEventData { position = fingerPosition, delta = fingerDelta };
            if (fingerBegan)
            {
                fingerBegan = false;
                pressedHandler = null;
                foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                    if (mb is IPointerDownHandler && mb.isActiveAndEnabled && mb.transform is RectTransform rt && rt.Contains(fingerPosition))
                        pressedHandler = mb;
                (pressedHandler as IPointerDownHandler)?.OnPointerDown(data);
            }
            else if (fingerDown && fingerDelta != Vector2.zero && pressedHandler) (pressedHandler as IDragHandler)?.OnDrag(data);
            if (fingerReleased && pressedHandler)
            {
                (pressedHandler as IPointerUpHandler)?.OnPointerUp(data);
                pressedHandler = null;
            }
        }

        /// Presses the active, interactable button of that name; where several share it, the one at index.
        public static bool Click(string name, int index = 0)
        {
            foreach (Button b in Object.FindObjectsOfType<Button>())
                if (b.name == name && b.enabled && b.interactable && index-- == 0)
                {
                    b.onClick.Invoke();
                    return true;
                }
            return false;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (mb.gameObject.activeInHierarchy) Engine.Send(mb, "OnApplicationQuit");
        }

        /// Drops the whole scene and resets time, input and engine state, so the next load starts fresh.
        public static void Unload()
        {
            Engine.Reset();
            Time.time = Time.frameDeltaTime = 0;
            Time.timeScale = 1;
            fixedAccumulator = 0;
            Input.axes.Clear();
            Input.touches.Clear();
            fingerDown = fingerBegan = fingerReleased = false;
            fingerDelta = Vector2.zero;
            pressedHandler = null;
            GL.wireframe = false;
            GUI.labels.Clear();
            Random.generator = new System.Random(0);
            SocialPlatforms.Local.Reset();
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;
        /// <summary>
        /// Inside FixedUpdate this still reads the frame's time, where Unity returns the fixed-step
        /// time.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static List<Touch> touches = new List<Touch>();
        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws for an axis that is not set up in
        /// its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    /// A portrait phone.
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
