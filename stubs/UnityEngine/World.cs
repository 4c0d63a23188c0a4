// Stand-in for the Unity engine (not Unity itself): the one world in static state. It sends the
// scripts their messages, runs frames, coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        public const float FrameTime = 1f / 60f, FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static readonly List<string> errors = new List<string>();
        internal static readonly List<AudioClip> clipsAtPoint = new List<AudioClip>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        internal static double time, unscaledTime, fixedAccumulator;
        internal static int frame, scene = -1, pendingLoad = -1;
        internal static bool quitRequested;

        internal static void Reset()
        {
            foreach (GameObject go in objects.Concat(pending).ToList()) MarkDestroyed(go);
            objects.Clear(); pending.Clear(); scripts.Clear(); coroutines.Clear(); destroys.Clear();
            scenes.Clear(); errors.Clear(); clipsAtPoint.Clear();
            time = unscaledTime = fixedAccumulator = 0;
            frame = 0; scene = -1; pendingLoad = -1; quitRequested = false;
            Time.timeScale = 1f;
            Screen.fullScreen = Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Input.Reset();
            Physics2D.Reset();
            EventSystems.EventSystem.Reset();
        }

        // ---- objects and their lives ----

        internal static void Created(GameObject go)
        {
            objects.Add(go);
            if (!cloning) pending.Add(go);
        }

        /// <summary>Objects the host builds sleep until the world next runs, then wake together as a scene does.</summary>
        internal static void WakePending()
        {
            if (pending.Count == 0) return;
            var wake = pending.Where(g => !g.prefab && !g.destroyed).ToList();
            pending.Clear();
            foreach (GameObject go in wake)
            {
                go.live = true;
                foreach (Component c in go.components) Deserialized(c);
            }
            foreach (GameObject go in wake)
                if (go.activeInHierarchy) ActivateComponents(go);
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            pending.Remove(go);
            foreach (Transform c in go.tr.children) MarkPrefab(c.go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) scripts.Add(mb);
            if (c.go.live && c.go.activeInHierarchy) ActivateComponent(c);
        }

        static void ActivateComponents(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (go.activeInHierarchy && !c.destroyed) ActivateComponent(c);
        }

        static void ActivateComponent(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabledFlag && !b.notified && b.go.activeInHierarchy && !b.destroyed) { b.notified = true; Send(b, "OnEnable"); }
        }

        static void DeactivateComponents(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b && b.notified) { b.notified = false; Send(b, "OnDisable"); }
            StopCoroutines(go);
        }

        internal static Dictionary<GameObject, bool> ActiveStates(GameObject root)
        {
            var states = new Dictionary<GameObject, bool>();
            foreach (GameObject g in Subtree(root)) states[g] = g.activeInHierarchy;
            return states;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform c in root.tr.children.ToList())
                foreach (GameObject g in Subtree(c.go)) yield return g;
        }

        internal static void ActivationChanged(GameObject root, Dictionary<GameObject, bool> before)
        {
            if (!root.live) return;
            foreach (GameObject g in Subtree(root))
            {
                bool now = g.activeInHierarchy;
                if (!before.TryGetValue(g, out bool was) || was == now || g.destroyed) continue;
                if (now) ActivateComponents(g); else DeactivateComponents(g);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.live || !b.go.activeInHierarchy || !b.awoken || b.destroyed) return;
            if (b.enabledFlag && !b.notified) { b.notified = true; Send(b, "OnEnable"); }
            else if (!b.enabledFlag && b.notified) { b.notified = false; Send(b, "OnDisable"); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add((obj, time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.live && go.activeInHierarchy)
                    foreach (GameObject g in Subtree(go)) DeactivateComponents(g);
                Physics2D.Leave(go);
                go.tr.SetParent(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.notified) { b.notified = false; Send(b, "OnDisable"); }
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (GameObject g in Subtree(go).ToList())
            {
                StopCoroutines(g);
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        // ---- cloning ----

        static bool cloning;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            cloning = true;
            GameObject clone;
            try { clone = CloneTree(src, null, map); }
            finally { cloning = false; }
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                    Deserialized((Component)pair.Value);
                }
            clone.name = src.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            foreach (GameObject g in Subtree(clone)) g.live = true;
            foreach (GameObject g in Subtree(clone))
                if (g.activeInHierarchy) ActivateComponents(g);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = src.tag; copy.layer = src.layer; copy.activeFlag = src.activeFlag;
            Transform t = copy.transform, s = src.transform;
            t.localPos = s.localPos; t.localScl = s.localScl; t.rot = s.rot;
            t.SetParent(parent);
            map[src] = copy; map[s] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                if (cc is MonoBehaviour mb) scripts.Add(mb);
                map[c] = cc;
            }
            foreach (Transform child in s.children) CloneTree(child.gameObject, t, map);
            return copy;
        }

        /// <summary>Copies what Unity serialises: every field of the engine's own components, the public
        /// ones of scripts; references inside the copied hierarchy point at the copy's own parts.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(World).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private script fields marked SerializeField are skipped in this stub, so a
                    // clone keeps their initial values, unlike Unity's Instantiate, which copies
                    // them.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly && !engine || (!engine && !f.IsPublic)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>A script of a scene or prefab comes with its serialised arrays and strings never null,
        /// as the inspector leaves them.</summary>
        static void Deserialized(Component c)
        {
            if (c.GetType().Assembly == typeof(World).Assembly) return;
            // Only public fields are filled in this stub; Unity also fills private fields marked
            // SerializeField and gives a null serialised List<T> field an empty list.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(c) == null && !f.IsDefined(typeof(NonSerializedAttribute)))
                {
                    if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType == typeof(string)) f.SetValue(c, "");
                }
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            // Lists and other non-array references are not copied in this stub: the clone shares
            // the original's instance, whereas Unity's Instantiate gives the clone its own copy of
            // a serialised List<T> or serialisable class.
            if (v is Object o) return o != null && map.TryGetValue(o, out Object m) ? m : v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
                return copy;
            }
            return v;
        }

        // ---- messages ----

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return methods[(type, name)] = list.ToArray();
        }

        internal static bool Send(Component target, string name) => Send(target, name, null, false);

        /// <summary>Calls the message on one component, whatever its access; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Send(Component target, string name, object arg, bool hasArg)
        {
            MethodInfo[] ms = Methods(target.GetType(), name);
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && hasArg &&
                               (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                           ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Error(target, name, e.InnerException); }
            return true;
        }

        /// <summary>Logs a script's exception and goes on with the next script, as the engine does.</summary>
        internal static void Error(Component target, string name, Exception e)
        {
            string text = $"{e.GetType().Name} in {target.GetType().Name}.{name} on '{target.go?.name}': {e.Message}";
            errors.Add(text + "\n" + e.StackTrace);
            Console.Error.WriteLine(text);
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) Send(c, name, arg, hasArg);
        }

        /// <summary>Physics messages reach the scripts of an active object, enabled or not.</summary>
        internal static void SendToObject(GameObject go, string name, object arg)
        {
            if (ReferenceEquals(go, null) || go.destroyed || !go.live || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && !c.destroyed && go.activeInHierarchy) Send(c, name, arg, true);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy || owner.destroyed)
            {
                Error(owner, "StartCoroutine", new InvalidOperationException("Coroutine couldn't be started because the game object is inactive!"));
                return null;
            }
            var co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Error(co.owner, "coroutine", e); more = false; }
            if (!more) { co.done = true; return; }
            // In this stub only WaitForSeconds waits on time, and any other yielded value, a
            // nested Coroutine included, resumes on the next frame; Unity holds the caller until
            // the nested coroutine ends.
            if (co.routine.Current is WaitForSeconds w) { co.resumeAt = time + w.seconds; co.resumeFrame = 0; }
            else { co.resumeAt = 0; co.resumeFrame = frame + 1; }
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (Coroutine co in coroutines) if (co.owner.go == go) co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == owner) co.done = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                bool ready = co.resumeFrame > 0 ? frame >= co.resumeFrame : time + 1e-6 >= co.resumeAt;
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- frames ----

        static List<MonoBehaviour> Running() =>
            scripts.Where(s => s.isActiveAndEnabled && s.awoken).ToList();

        internal static void Frame()
        {
            frame++;
            Input.BeginFrame();
            WakePending();
            scripts.RemoveAll(s => s.destroyed);
            foreach (MonoBehaviour s in Running())
                if (!s.started && s.isActiveAndEnabled) { s.started = true; Send(s, "Start"); }
            fixedAccumulator += FrameTime * Time.timeScale;
            while (fixedAccumulator >= FixedStep - 1e-6)
            {
                fixedAccumulator -= FixedStep;
                foreach (MonoBehaviour s in Running()) if (s.started && s.isActiveAndEnabled) Send(s, "FixedUpdate");
                Physics2D.Step(FixedStep);
            }
            time += Time.deltaTime;
            unscaledTime += FrameTime;
            foreach (MonoBehaviour s in Running()) if (s.started && s.isActiveAndEnabled) Send(s, "Update");
            RunCoroutines();
            foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            if (pendingLoad >= 0) { int index = pendingLoad; pendingLoad = -1; LoadNow(index); }
            Input.EndFrame();
        }

        internal static void RequestLoad(int index)
        {
            if (!scenes.ContainsKey(index)) throw new ArgumentException($"Scene {index} is not in the build");
            pendingLoad = index;
        }

        internal static int SceneIndex(string name) => scenes.First(s => s.Value.name == name).Key;

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene, wakes it and
        /// sends OnLevelWasLoaded to every active script.</summary>
        internal static void LoadNow(int index)
        {
            foreach (GameObject go in objects.Where(g => g.tr.parentT == null && !g.keep && !g.prefab).ToList())
                DestroyNow(go);
            destroys.RemoveAll(d => d.obj == null);
            scene = index;
            scenes[index].build();
            WakePending();
            foreach (MonoBehaviour s in scripts.Where(s => s.go.live && s.go.activeInHierarchy && s.awoken && !s.destroyed).ToList())
                Send(s, "OnLevelWasLoaded", index, true);
        }
    }
}
