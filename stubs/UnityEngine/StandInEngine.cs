// The stand-in engine's heart (no Unity counterpart as a type): the scene's objects, the frame loop that
// runs the lifecycle messages, coroutines and end-of-frame destruction, and Instantiate's copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class StandInEngine
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<Component> ComponentList = new List<Component>();
        private static readonly List<(Object obj, float time)> PendingDestroy = new List<(Object, float)>();

        /// Seconds one frame advances the clock.
        public static float FrameTime = 1f / 30f;

        /// While true, new GameObjects are assets (prefabs): they never run their scripts nor are found in the scene.
        public static bool BuildingAssets;

        /// Run once a frame: BeforeLateUpdate after the scripts' Update and before coroutines resume (DOTween,
        /// constraints), AfterLateUpdate after LateUpdate (Cinemachine).
        public static event Action BeforeLateUpdate;
        public static event Action AfterLateUpdate;
        public static event Action BeforeUpdate;

        public static IReadOnlyList<GameObject> RootObjects => Roots.Where(r => !r.destroyed && !r.IsAsset).ToList();

        internal static void Register(GameObject g)
        {
            if (BuildingAssets) g.IsAsset = true;
            Objects.Add(g);
            if (!g.IsAsset) Roots.Add(g);
        }

        internal static void RegisterComponent(Component c)
        {
            if (!c.gameObject.IsAsset) ComponentList.Add(c);
        }

        internal static void SetRoot(GameObject g, bool isRoot)
        {
            Roots.Remove(g);
            if (isRoot && !g.IsAsset) Roots.Add(g);
        }

        internal static IEnumerable<Component> AllComponents() =>
            ComponentList.Where(c => !c.destroyed && !c.gameObject.IsAsset).ToList();

        public static GameObject Find(string path)
        {
            path = path.TrimStart('/');
            var first = path.Split('/')[0];
            foreach (var root in RootObjects.Where(r => r.name == first))
            {
                var t = root.transform;
                foreach (var part in path.Split('/').Skip(1)) t = t == null ? null : Child(t, part);
                // Unlike Unity's GameObject.Find, which returns only active objects, this stub
                // also returns an inactive object when the path contains a slash. Only a bare root
                // name is held to being active in the hierarchy.
                if (t != null && (t.gameObject.activeInHierarchy || path.Contains('/'))) return t.gameObject;
            }
            return null;
        }

        // "Name#N": the N-th child of that name (from 1), for siblings sharing a name.
        private static Transform Child(Transform t, string part)
        {
            var hash = part.LastIndexOf('#');
            // The "#N" index is this stub's own syntax. Unity's Transform.Find has no such index
            // and would look for a child whose name literally ends in "#N".
            if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out var n)) return t.Find(part);
            for (var i = 0; i < t.childCount; i++)
                if (t.GetChild(i).name == part.Substring(0, hash) && --n == 0) return t.GetChild(i);
            return null;
        }

        /// The path of an object in the hierarchy, as the player names objects.
        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        // ---- lifecycle ----

        /// Activates a scene's roots at once, as loading a scene does: every object is active before the first Awake.
        public static void ActivateTogether(IEnumerable<GameObject> roots)
        {
            var list = roots.ToList();
            foreach (var r in list) { r.constructing = true; r.SetActive(true); r.constructing = false; }
            foreach (var r in list) HierarchyActiveChanged(r, true);
        }

        internal static void HierarchyActiveChanged(GameObject g, bool becameActive)
        {
            if (g.IsAsset) return;
            var behaviours = new List<Behaviour>();
            CollectBehaviours(g, behaviours);
            foreach (var b in behaviours)
            {
                if (becameActive) { if (b.gameObject.activeInHierarchy) Activate(b); }
                else if (!b.gameObject.activeInHierarchy) Deactivate(b);
            }
        }

        private static void CollectBehaviours(GameObject g, List<Behaviour> list)
        {
            list.AddRange(g.Components.OfType<Behaviour>());
            foreach (var child in g.transform.Children.ToList()) CollectBehaviours(child.gameObject, list);
        }

        internal static void Activate(Behaviour b)
        {
            if (b.destroyed || b.gameObject.IsAsset) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enabledCalled = true;
                Messages.Call(b, "OnEnable");
            }
        }

        private static void Deactivate(Behaviour b)
        {
            if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Messages.Call(b, "OnDisable");
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b.enabled) Activate(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Messages.Call(b, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => PendingDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject g:
                    foreach (var child in g.transform.Children.ToList()) DestroyNow(child.gameObject);
                    foreach (var c in g.Components.Reverse().ToList()) DestroyComponent(c);
                    g.transform.parent?.Children.Remove(g.transform);
                    g.destroyed = true;
                    g.transform.destroyed = true;
                    Roots.Remove(g);
                    Objects.Remove(g);
                    break;
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.RemoveComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            if (c is Behaviour b && !b.gameObject.IsAsset)
            {
                Deactivate(b);
                if (b.awoken) Messages.Call(b, "OnDestroy");
            }
            c.destroyed = true;
            ComponentList.Remove(c);
        }

        // ---- the frame loop ----

        public static int FrameCount { get; private set; }

        /// Unity runs async continuations (await Task.Yield()) on the main thread, in the next frame.
        private sealed class MainThreadContext : SynchronizationContext
        {
            public readonly Queue<(SendOrPostCallback, object)> Posted = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (Posted) Posted.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state) => d(state);
        }

        private static readonly MainThreadContext Context = new MainThreadContext();

        /// Called by the player on its main thread before the first frame.
        public static void UseMainThreadContext() => SynchronizationContext.SetSynchronizationContext(Context);

        private static void RunPosted()
        {
            while (true)
            {
                (SendOrPostCallback d, object state) item;
                lock (Context.Posted)
                {
                    if (Context.Posted.Count == 0) return;
                    item = Context.Posted.Dequeue();
                }
                try { item.d(item.state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            FrameCount++;
            Input.BeginFrame();
            var behaviours = ComponentList.OfType<MonoBehaviour>().ToList();
            // FixedUpdate runs exactly once per frame here, with no fixed timestep. Unity calls it
            // zero or more times a frame at Time.fixedDeltaTime intervals. Because Each skips
            // scripts that have not started, a new script gets its first FixedUpdate only in the
            // frame after its Start.
            Each(behaviours, "FixedUpdate");
            Physics.Step();
            BeforeUpdate?.Invoke();
            foreach (var b in behaviours)
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
            Each(behaviours, "Update");
            RunPosted();
            BeforeLateUpdate?.Invoke();
            Coroutines.Step(false);
            Each(behaviours, "LateUpdate");
            AfterLateUpdate?.Invoke();
            Coroutines.Step(true);
            Input.EndFrame();
            foreach (var (obj, time) in PendingDestroy.ToList())
            {
                if (time > Time.time + 1e-4f) continue;
                PendingDestroy.Remove((obj, time));
                DestroyNow(obj);
            }
        }

        private static void Each(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled && Messages.Has(b, message)) Messages.Call(b, message);
        }

        /// Sends a message (OnApplicationQuit, ...) to every live script.
        public static void Broadcast(string message)
        {
            foreach (var b in ComponentList.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed) Messages.Call(b, message);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? at)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var clone = CloneTree(srcGo, map, pairs);
            clone.name = srcGo.name + "(Clone)";
            foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (at.HasValue) { t.position = at.Value.Item1; t.rotation = at.Value.Item2; }
            var all = new List<GameObject>();
            Flatten(clone, all);
            foreach (var g in all) g.constructing = false;
            if (clone.activeInHierarchy) HierarchyActiveChanged(clone, true);
            return original is Component ? (Object)map[original] : clone;
        }

        private static void Flatten(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var c in g.transform.Children) Flatten(c.gameObject, all);
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, src.transform is RectTransform, src.activeSelf) { layer = src.layer, tag = src.tag };
            map[src] = g;
            map[src.transform] = g.transform;
            pairs.Add((src.transform, g.transform));
            foreach (var c in src.Components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.AttachComponent(copy);
                if (c is Behaviour sb) ((Behaviour)copy).SetEnabledSilently(sb.enabled);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.Children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.SetParent(g.transform, false);
            }
            return g;
        }

        private static readonly HashSet<Type> EngineBases = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject) };

        private static bool IsEngineType(Type t) => t.Assembly == typeof(StandInEngine).Assembly;

        private static IEnumerable<FieldInfo> SerializedFields(Type type, bool all)
        {
            for (var t = type; t != null && !EngineBases.Contains(t); t = t.BaseType)
            {
                var engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Transform) && f.Name.Contains("children") || f.Name.Contains("_parent")) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (all || engine || f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(SerializeReference)))
                        yield return f;
                }
            }
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType(), false)) f.SetValue(dst, MapValue(f.GetValue(src), map));
        }

        private static object MapValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list when v.GetType().IsGenericType:
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(MapValue(item, map));
                    return copy;
                }
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType && IsEngineType(type)) return v;
            if (type.IsDefined(typeof(SerializableAttribute)) && !(v is Delegate) && !type.IsGenericType || type.IsValueType)
            {
                if (map.TryGetValue(v, out var done)) return done;
                var copy = type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[v] = copy;
                foreach (var f in SerializedFields(type, IsEngineType(type))) f.SetValue(copy, MapValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            // Time.time advances by the unscaled step while deltaTime is scaled. In Unity,
            // Time.time is scaled by timeScale as well. So here, with a timeScale of 0,
            // WaitForSeconds and delayed Destroy still count down and fire.
            time += dt;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal Func<bool> Waiting;
        internal bool EndOfFrame;
        internal bool Done;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner };
            c.Stack.Push(routine);
            Running.Add(c);
            Run(c);
            return c;
        }

        public static void Stop(Coroutine c)
        {
            if (c == null) return;
            c.Done = true;
            Running.Remove(c);
        }

        public static void StopAll(MonoBehaviour owner) =>
            Running.Where(c => ReferenceEquals(c.Owner, owner)).ToList().ForEach(Stop);

        public static void Step(bool endOfFrame)
        {
            foreach (var c in Running.ToList())
            {
                if (c.Done) continue;
                if (c.Owner.destroyed || !c.Owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                if (c.EndOfFrame != endOfFrame) continue;
                if (c.Waiting != null && c.Waiting()) continue;
                Run(c);
            }
        }

        private static void Run(Coroutine c)
        {
            c.Waiting = null;
            c.EndOfFrame = false;
            while (c.Stack.Count > 0 && !c.Done)
            {
                var top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (!more) { c.Stack.Pop(); continue; }
                switch (top.Current)
                {
                    case null:
                        return;
                    case WaitForSeconds w:
                        var until = Time.time + w.Seconds - 1e-4f;
                        c.Waiting = () => Time.time < until;
                        return;
                    case WaitForEndOfFrame _:
                        c.EndOfFrame = true;
                        return;
                    case Coroutine other:
                        c.Waiting = () => !other.Done && Running.Contains(other);
                        return;
                    case AsyncOperation op:
                        c.Waiting = () => !op.isDone;
                        return;
                    case CustomYieldInstruction y:
                        if (!y.keepWaiting) continue;
                        c.Waiting = () => y.keepWaiting;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
            c.Done = true;
            Running.Remove(c);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            progress = 1;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
