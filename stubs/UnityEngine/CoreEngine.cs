// Stand-in for the Unity engine core: the frame loop (lifecycle messages by name, coroutines, Invoke,
// trigger overlaps), cloning, and the host-side calls that the example and the tests use to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static bool loading;
        internal static bool inEndOfFrame;

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float repeat;
        }

        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                    if (m.Name == name && (found == null || m.GetParameters().Length < found.GetParameters().Length))
                        found = m;
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// Sends a message by name; an exception is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Host.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (!loading && c.go.activeInHierarchy)
                    Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledField && !mb.destroyed && mb.go.activeInHierarchy)
                Send(mb, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && !loading && mb.go.activeInHierarchy)
                Send(mb, mb.enabledField ? "OnEnable" : "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (loading)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed)
                    continue;
                if (nowActive)
                    Wake(mb);
                else
                {
                    if (mb.enabledField && mb.awoken)
                        Send(mb, "OnDisable");
                    StopCoroutines(co => co.owner == mb);
                    invokes.RemoveAll(i => i.owner == mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeField)
                    HierarchyActiveChanged(child.go, nowActive);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabledField && mb.go.activeInHierarchy)
                    Send(mb, "OnDisable");
                if (mb.awoken)
                    Send(mb, "OnDestroy");
                StopCoroutines(co => co.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyObject(child.go);
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform))
                    DestroyComponent(c);
            go.transform.parent?.children.Remove(go.transform);
            go.transform.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        // Cloning ////////////////////////////////////////////////////////////////////////////////

        internal static Object Instantiate(Object original)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            loading = wasLoading;
            if (!loading && copy.activeInHierarchy)
                HierarchyActiveChanged(copy, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeField = source.activeField;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = copy.AddComponent(c.GetType());
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.go, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static readonly FieldInfo[] engineFields =
        {
            typeof(Object).GetField("destroyed", BindingFlags.Instance | BindingFlags.NonPublic),
            typeof(Object).GetField("objectName", BindingFlags.Instance | BindingFlags.NonPublic),
            typeof(Component).GetField("go", BindingFlags.Instance | BindingFlags.NonPublic),
            typeof(MonoBehaviour).GetField("awoken", BindingFlags.Instance | BindingFlags.NonPublic),
            typeof(MonoBehaviour).GetField("started", BindingFlags.Instance | BindingFlags.NonPublic),
        };

        /// <summary>
        /// Copies what the inspector would have serialised: public and [SerializeField] fields of game
        /// scripts, every field of the engine's own components; references into the copied tree are
        /// pointed at the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (Array.IndexOf(engineFields, f) >= 0 || f.IsInitOnly)
                        continue;
                    // Any public field is copied, whatever its type and even with [NonSerialized].
                    // Unity's Instantiate copies only fields it can serialise, so on a Unity clone
                    // the other fields keep their initial values.
                    bool serialised = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t == typeof(Behaviour);
                    if (!engineType && !serialised)
                        continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object element)
                            copy.SetValue(Remap(element, map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        newList.Add(Remap(item, map));
                    return newList;
                default:
                    // Any other object, such as an instance of a plain [Serializable] class or a
                    // non-engine element inside a copied array, is shared between the original and
                    // the clone. Unity's Instantiate gives the clone its own copy.
                    return value;
            }
        }

        // Coroutines and Invoke ////////////////////////////////////////////////////////////////

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.go.activeInHierarchy)
            {
                Host.LogException(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (match(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Host.LogException(e);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.endOfFrame = false;
            co.waitingFor = null;
            co.resumeTime = 0;
            co.resumeFrame = Time.frameCount + 1;
            switch (co.routine.Current)
            {
                case WaitForSeconds wait:
                    co.resumeTime = Time.timeAsDouble + wait.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    co.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    break;
                case Coroutine inner:
                    co.waitingFor = inner;
                    break;
                case IEnumerator nested:
                    co.waitingFor = StartCoroutine(co.owner, nested, null);
                    break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || co.resumeFrame > Time.frameCount)
                    continue;
                if (co.waitingFor != null && !co.waitingFor.done)
                    continue;
                if (co.resumeTime > Time.timeAsDouble + 1e-6)
                    continue;
                Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, methodName = methodName, due = Time.timeAsDouble + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.timeAsDouble + 1e-6)
                    continue;
                if (i.repeat < 0f)
                    invokes.Remove(i);
                else
                    i.due += Math.Max(i.repeat, 1e-4f);
                Send(i.owner, i.methodName);
            }
        }

        // The frame ////////////////////////////////////////////////////////////////////////////

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabledField && mb.go.activeInHierarchy;

        /// <summary>
        /// No FixedUpdate is sent, and time advances by the step given here. In Unity, deltaTime
        /// varies from frame to frame.
        /// </summary>
        internal static void Frame(float step)
        {
            Time.Advance(step);
            Input.Advance();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.awoken && !mb.started)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine)
                        StartCoroutine(mb, routine, null);
                }

            // Triggers are checked once per frame, before Update. Unity runs physics on its fixed
            // time step, which may happen zero or several times in one frame.
            RunTriggers();

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.started)
                    Send(mb, "Update");

            RunInvokes();
            RunCoroutines(false);

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.started)
                    Send(mb, "LateUpdate");

            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
        }

        static void RunTriggers()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.enabled)
                            live.Add(col);

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> begun = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.go == b.go || !Overlap(a, b))
                        continue;
                    now.Add((a, b));
                    // Only entering is reported: no OnTriggerStay or OnTriggerExit is sent, and no
                    // Rigidbody or isTrigger flag is needed. Unity reports trigger contact only
                    // when one collider is a trigger and one side has a Rigidbody.
                    if (!touching.Contains((a, b)) && !Physics.GetIgnoreLayerCollision(a.go.layer, b.go.layer))
                        begun.Add((a, b));
                }
            touching = now;

            foreach ((Collider a, Collider b) in begun)
            {
                SendTrigger(a.go, b);
                SendTrigger(b.go, a);
            }
        }

        static void SendTrigger(GameObject target, Collider other)
        {
            if (!target.activeInHierarchy || !other.go.activeInHierarchy)
                return;
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Send(mb, "OnTriggerEnter", other);
        }

        /// <summary>
        /// Each collider is treated as an axis-aligned box built from its center and size, with
        /// rotation and scale ignored. Unity uses the collider's real shape and transform.
        /// </summary>
        static bool Overlap(Collider a, Collider b)
        {
            Vector3 d = (a.transform.position + a.center) - (b.transform.position + b.center);
            Vector3 s = (a.size + b.size) * 0.5f;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeInHierarchy)
                    Send(mb, message, args);
        }
    }

    /// <summary>
    /// Host side, for the example and the tests only: build a scene, run frames, feed the finger,
    /// click UI objects the way the event system would, quit and unload.
    /// </summary>
    public static class Host
    {
        public const float FrameStep = 1f / 60f;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static System.IO.TextWriter Log = Console.Out;

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            string[] lines = e.ToString().Split('\n');
            Console.Error.WriteLine(lines[0].Trim() + (lines.Length > 1 ? " " + lines[1].Trim() : ""));
        }

        /// <summary>
        /// Objects and components made until EndScene wait, as a scene being loaded does.
        /// </summary>
        public static void BeginScene() => Engine.loading = true;

        /// <summary>
        /// Awake and OnEnable for every active object, in the order they were made.
        /// </summary>
        public static void EndScene()
        {
            Engine.loading = false;
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && go.activeInHierarchy)
                        {
                            mb.awoken = true;
                            Engine.Send(mb, "Awake");
                            if (mb.enabledField && !mb.destroyed && go.activeInHierarchy)
                                Engine.Send(mb, "OnEnable");
                        }
        }

        /// <summary>
        /// Takes an object and its children out of the scene: an asset that Instantiate copies.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform child in go.transform.children)
                MakePrefab(child.gameObject);
            return go;
        }

        public static void DefineLayer(int index, string name) => LayerMask.names[index] = name;

        public static void Step() => Engine.Frame(FrameStep);

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// <summary>
        /// The finger (and the mouse with it): down at a screen point, or lifted.
        /// </summary>
        public static void SetFinger(bool down, Vector2 screenPoint)
        {
            Input.fingerDown = down;
            Input.fingerPoint = screenPoint;
        }

        public static IEnumerable<GameObject> Objects => Engine.objects.ToArray();

        /// <summary>
        /// A tap on the object called name. Returns null when delivered, else why it was refused.
        /// </summary>
        public static string Click(string name)
        {
            string firstRefusal = null;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.name != name || go.isPrefab)
                    continue;
                string refusal = Click(go);
                if (refusal == null)
                    return null;
                firstRefusal = firstRefusal ?? refusal;
            }
            return firstRefusal ?? "no object called " + name;
        }

        public static string Click(GameObject go)
        {
            string refusal = Refusal(go);
            if (refusal != null)
                return refusal;
            // A non-UI object gets only OnMouseUpAsButton, with no OnMouseDown or OnMouseUp and no
            // check of where the finger is. Unity sends it only after a press and release over the
            // same collider.
            if (!(go.transform is RectTransform))
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    Engine.Send(mb, "OnMouseUpAsButton");
                return null;
            }
            foreach (EventSystems.EventTrigger trigger in go.GetComponents<EventSystems.EventTrigger>())
                foreach (EventSystems.EventTriggerType type in new[] { EventSystems.EventTriggerType.PointerDown, EventSystems.EventTriggerType.PointerUp, EventSystems.EventTriggerType.PointerClick })
                    foreach (EventSystems.EventTrigger.Entry entry in trigger.triggers.ToArray())
                        if (trigger.isActiveAndEnabled && entry.eventID == type)
                            entry.callback.Invoke(new EventSystems.PointerEventData(null));
            UI.Button button = go.GetComponent<UI.Button>();
            if (button != null && button.isActiveAndEnabled && button.interactable)
                button.onClick.Invoke();
            return null;
        }

        /// <summary>
        /// Why a tap on the object would not reach it, or null when it would.
        /// </summary>
        public static string Refusal(GameObject go)
        {
            if (!go.activeInHierarchy)
                return go.name + " is not active";
            if (!(go.transform is RectTransform))
                return go.GetComponent<Collider>() == null ? go.name + " has no collider" : null;
            bool eventSystem = false;
            foreach (GameObject other in Engine.objects)
                if (other.activeInHierarchy && other.GetComponent<EventSystems.EventSystem>() is EventSystems.EventSystem es && es.enabled)
                    eventSystem = true;
            if (!eventSystem)
                return "no active EventSystem: UI input is off";
            // The tap's screen position and whether other UI covers the object are never checked,
            // though Unity's raycast decides both. CanvasGroup.ignoreParentGroups is not checked
            // either, so every ancestor group counts.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && (!group.interactable || !group.blocksRaycasts))
                        return "canvas group " + t.name + " is not interactable";
                UI.GraphicRaycaster raycaster = t.gameObject.GetComponent<UI.GraphicRaycaster>();
                if (raycaster != null && !raycaster.enabled)
                    return "the raycaster on " + t.name + " is disabled";
            }
            UI.Graphic graphic = go.GetComponent<UI.Graphic>();
            if (graphic != null && !graphic.raycastTarget)
                return go.name + " is not a raycast target";
            UI.Button button = go.GetComponent<UI.Button>();
            bool trigger = false;
            foreach (EventSystems.EventTrigger t in go.GetComponents<EventSystems.EventTrigger>())
                trigger |= t.isActiveAndEnabled && t.triggers.Count > 0;
            if (button != null && button.isActiveAndEnabled && !button.interactable && !trigger)
                return go.name + " is not interactable";
            if (!trigger && (button == null || !button.isActiveAndEnabled))
                return go.name + " has no click handler";
            return null;
        }

        /// <summary>
        /// The application quits: OnApplicationQuit runs and the prefs are written.
        /// </summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent here. Unity then also disables and destroys the
            // scene's objects, so OnDisable and OnDestroy would follow there.
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Destroys every object and returns the clock, input and prefs to a fresh start, with prefs
        /// read from the given folder.
        /// </summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent == null)
                    Engine.DestroyObject(go);
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.touching.Clear();
            Engine.loading = false;
            Exceptions.Clear();
            Time.Reset();
            Input.fingerDown = false;
            Input.Advance();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Reload();
        }
    }
}
