// Stands in for the Unity engine's player loop: the frame loop that the start drives (Host.Step/Run),
// the messages sent by reflection (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationFocus/Pause/Quit; private and inherited ones too), coroutines,
// Invoke timers, delayed Destroy, scene loading through the builders the start registers, and Time.
//
// One Step: pending scene load; Time advances; Start of new behaviours; FixedUpdate steps (each
// followed by Physics.cs's step, then WaitForFixedUpdate); Update; Invokes; coroutines waiting on
// null/frames/WaitForSeconds/WWW; LateUpdate; WaitForEndOfFrame; delayed destroys. A scene builder
// runs like Unity's scene loading: objects it makes do not wake while it runs; afterwards null
// serialized fields are filled with placeholders (Serialization.cs) and the active objects get Awake
// and OnEnable. Exceptions thrown by messages and coroutines are printed as error lines and do not
// stop the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        sealed class Timer { public MonoBehaviour b; public string name; public float time, rate; public bool dead; }
        static readonly List<Timer> s_Invokes = new List<Timer>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int s_SceneIndex = -1;
        internal static string s_SceneName = "";
        internal static object s_PendingScene;
        internal static int s_Building, s_FillDepth, s_FixedCount;
        static int s_Phase; // 0 outside a frame, 1 fixed, 2 update, 3 late update, 4 end of frame

        /// <summary>Set once Application.Quit was called (OnApplicationQuit has been sent).</summary>
        public static bool QuitRequested { get; private set; }

        public static void RegisterScene(int index, string name, Action build) { s_Scenes[index] = new KeyValuePair<string, Action>(name, build); }

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Step(float dt = 1f / 30f)
        {
            if (s_PendingScene == null && s_SceneIndex < 0 && s_Scenes.ContainsKey(0)) s_PendingScene = 0;
            if (s_PendingScene != null) LoadPending();
            Time.Advance(dt);
            s_Phase = 1;
            RunStarts();
            while (Time.fixedDeltaTime > 0 && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                Send("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.s_InFixed = false;
                s_FixedCount++;
                foreach (var c in s_Routines.ToArray())
                    if (c.m_Wait is WaitForFixedUpdate && !c.m_Stopped && c.m_Frame < s_FixedCount) Advance(c);
            }
            s_Phase = 2;
            RunStarts();
            Send("Update");
            RunInvokes();
            foreach (var c in s_Routines.ToArray())
            {
                if (c.m_Stopped || c.m_Done) continue;
                var w = c.m_Wait;
                if (w is Coroutine || w is WaitForEndOfFrame || w is WaitForFixedUpdate) continue;
                if (w is WWW www ? www.WaitDone() : w is WaitForSeconds ? Time.frameCount > c.m_Frame && Time.s_Time >= c.m_Until : Time.frameCount > c.m_Frame)
                    Advance(c);
            }
            s_Phase = 3;
            RunStarts();
            Send("LateUpdate");
            s_Phase = 4;
            foreach (var c in s_Routines.ToArray())
                if (c.m_Wait is WaitForEndOfFrame && !c.m_Stopped && Time.frameCount >= c.m_Frame) Advance(c);
            var due = s_Destroys.FindAll(d => d.Value <= Time.s_Time);
            s_Destroys.RemoveAll(d => d.Value <= Time.s_Time);
            foreach (var d in due) DestroyNow(d.Key);
            Compact();
            s_Phase = 0;
        }

        /// <summary>Steps frames of dt until that many (unscaled) seconds have passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - dt * 0.001f; t += dt) Step(dt);
        }

        /// <summary>Destroys every object and clears scenes, time, input, resources and coroutines.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Routines.Clear(); s_Destroys.Clear(); s_Invokes.Clear(); s_Scenes.Clear();
            s_SceneIndex = -1; s_SceneName = ""; s_PendingScene = null; s_Building = s_FillDepth = s_FixedCount = s_Phase = 0;
            QuitRequested = false;
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            TouchScreenKeyboard.s_Open = null;
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        /// <summary>A finger press on the object in one frame and its release in the next (two Steps).</summary>
        public static void Tap(GameObject go, float dt = 1f / 30f)
        {
            Input.Press(go);
            Step(dt);
            Input.Release();
            Step(dt);
            Input.Clear();
        }

        /// <summary>A finger press on the object, a move of (dx, dy) pixels over five frames and a release (seven Steps).</summary>
        public static void Drag(GameObject go, float dx, float dy, float dt = 1f / 30f)
        {
            Input.Press(go);
            Step(dt);
            for (int i = 0; i < 5; i++)
            {
                Input.Move(new Vector3(dx, dy, 0) / 5);
                Step(dt);
            }
            Input.Release();
            Step(dt);
            Input.Clear();
        }

        /// <summary>A finger pressed at screen x (mid height), held still while that many seconds of frames run, and lifted (one more Step).</summary>
        public static void Hold(float x, float seconds, float dt = 1f / 30f)
        {
            Input.Press(null, x);
            Step(dt);
            Input.Move(Vector2.zero);
            Run(seconds - dt, dt);
            Input.Release();
            Step(dt);
            Input.Clear();
        }

        /// <summary>The phone tilts sideways: Input.acceleration.x is x until the next tilt.</summary>
        public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0f, 0f); }

        /// <summary>Typing on the open keyboard: it takes the text and closes. False if none is open.</summary>
        public static bool Type(string text)
        {
            var k = TouchScreenKeyboard.s_Open;
            if (k == null || !k.active) return false;
            k.text = text;
            k.active = false;
            return true;
        }

        /// <summary>The key goes down in one frame and up in the next (two Steps).</summary>
        public static void PressKey(KeyCode key, float dt = 1f / 30f)
        {
            Input.s_KeysDown.Add(key); Input.s_KeysHeld.Add(key);
            Step(dt);
            Input.s_KeysDown.Clear(); Input.s_KeysHeld.Remove(key); Input.s_KeysUp.Add(key);
            Step(dt);
            Input.s_KeysUp.Clear();
        }

        public static void ApplicationQuit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            SendLive("OnApplicationQuit", null);
        }

        /// <summary>The app goes to the background (focus lost, then paused) or comes back (resumed, then focused).</summary>
        public static void ApplicationPause(bool pause)
        {
            if (pause) SendLive("OnApplicationFocus", false);
            SendLive("OnApplicationPause", pause);
            if (!pause) SendLive("OnApplicationFocus", true);
        }

        // ---- object registry and messages ----

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<Object> LiveComponents(Type type)
        {
            // Callers collect the results before running any game code, so indexing the live lists is safe.
            for (int i = 0; i < s_Objects.Count; i++)
            {
                var go = s_Objects[i];
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                for (int k = 0; k < go.m_Components.Count; k++)
                    if (!go.m_Components[k].m_Destroyed && type.IsInstanceOfType(go.m_Components[k])) yield return go.m_Components[k];
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            b.m_FillDepth = s_FillDepth;
            bool asset = c.m_GameObject.m_Asset;
            if (!asset) s_Behaviours.Add(b);
            if (s_Building > 0 && !asset) return;
            Serialization.Fill(b);
            if (!asset && c.m_GameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.m_Awoken || b.m_Destroyed) return;
            if (!b.m_Filled) Serialization.Fill(b);
            b.m_Awoken = true;
            Call(b, "Awake", null);
            if (b.m_Enabled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }

        /// <summary>Wakes a cloned hierarchy's behaviours (the clone's fields were copied, not filled).</summary>
        internal static void Added(List<MonoBehaviour> clones)
        {
            foreach (var b in clones) { b.m_Filled = true; s_Behaviours.Add(b); }
            if (s_Building > 0) return;
            foreach (var b in clones) if (b.m_GameObject.activeInHierarchy) Wake(b);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || go.m_Asset || (now && s_Building > 0)) return;
            if (now) Activate(go.m_Transform); else Deactivate(go.m_Transform);
        }
        static void Activate(Transform t)
        {
            foreach (var c in t.m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed || !t.m_GameObject.activeInHierarchy) continue;
                if (!b.m_Awoken) Wake(b);
                else if (b.m_Enabled) Call(b, "OnEnable", null);
            }
            foreach (var ch in t.m_Children.ToArray()) if (ch.m_GameObject.m_Active) Activate(ch);
        }
        static void Deactivate(Transform t)
        {
            foreach (var c in t.m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
                StopCoroutines(b, r => true);
                if (b.m_Awoken && b.m_Enabled) Call(b, "OnDisable", null);
            }
            foreach (var ch in t.m_Children.ToArray()) if (ch.m_GameObject.m_Active) Deactivate(ch);
        }

        internal static void EnabledChanged(Behaviour bh)
        {
            if (bh is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
                Call(b, b.m_Enabled ? "OnEnable" : "OnDisable", null);
        }

        static bool Live(MonoBehaviour b) { return !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy; }

        static void RunStarts()
        {
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_Awoken || !Live(b)) continue;
                b.m_Started = true;
                if (Call(b, "Start", null) is IEnumerator e) StartCoroutine(b, e, "Start");
            }
        }

        static void Send(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && Live(b)) Call(b, message, null);
        }

        static void SendLive(string message, object arg)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Awoken && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
                    Call(b, message, arg == null ? null : new[] { arg });
        }

        /// <summary>The method a message of that name and argument count reaches (own code, any access, inherited).</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
            return s_Methods[key] = found;
        }

        static object Call(MonoBehaviour b, string name, object[] args)
        {
            var m = FindMethod(b.GetType(), name, args == null ? 0 : args.Length);
            return m == null ? null : Invoke(m, b, args);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>SendMessage/BroadcastMessage: calls the named method on each behaviour; false if none has it.</summary>
        internal static bool SendToAll(List<Component> targets, string name, object arg)
        {
            bool any = false;
            foreach (var c in targets)
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                // The one-parameter form is tried first and gets arg even when it is null, as from
                // BroadcastMessage(name); Unity instead reports that the function requires a
                // parameter when none was sent.
                var m = FindMethod(c.GetType(), name, 1);
                if (m != null) { any = true; Invoke(m, c, new[] { arg }); continue; }
                m = FindMethod(c.GetType(), name, 0);
                if (m != null) { any = true; Invoke(m, c, null); }
            }
            return any;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
            if (b.m_Destroyed || b.m_GameObject.m_Asset || !b.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = b, m_Name = name };
            c.m_Stack.Push(routine);
            s_Routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.m_Wait = null;
            while (!c.m_Stopped)
            {
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Stopped = true; return; }
                if (c.m_Stopped) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count > 0) continue;
                    c.m_Done = true;
                    foreach (var w in c.m_Waiters.ToArray()) if (!w.m_Stopped && w.m_Wait == c) Advance(w);
                    c.m_Waiters.Clear();
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                if (y is Coroutine other)
                {
                    if (other.m_Done) continue;
                    c.m_Wait = other;
                    other.m_Waiters.Add(c);
                    return;
                }
                c.m_Wait = y;
                c.m_Frame = Time.frameCount;
                if (y is WaitForSeconds s) c.m_Until = Time.s_Time + s.m_Seconds;
                else if (y is WaitForEndOfFrame && (s_Phase == 0 || s_Phase == 4)) c.m_Frame++;
                else if (y is WaitForFixedUpdate) c.m_Frame = s_FixedCount;
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            foreach (var c in s_Routines) if (c.m_Owner == (object)b && !c.m_Done && which(c)) c.m_Stopped = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
        {
            s_Invokes.Add(new Timer { b = b, name = name, time = Time.s_Time + time, rate = rate });
        }
        static void RunInvokes()
        {
            foreach (var t in s_Invokes.ToArray())
            {
                if (t.dead || t.b.m_Destroyed) { t.dead = true; continue; }
                if (Time.s_Time < t.time) continue;
                if (t.rate < 0) t.dead = true; else t.time += t.rate;
                var m = FindMethod(t.b.GetType(), t.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.b.GetType().Name + "." + t.name + " couldn't be called.");
                else Invoke(m, t.b, null);
            }
            s_Invokes.RemoveAll(t => t.dead);
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object o, float t) { s_Destroys.Add(new KeyValuePair<Object, float>(o, Time.s_Time + t)); }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy && !go.m_Asset) Deactivate(go.m_Transform);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                Destroyed(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, r => true);
                    if (b.m_Awoken && Live(b)) Call(b, "OnDisable", null);
                    if (b.m_Awoken) Call(b, "OnDestroy", null);
                }
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }
        static void Destroyed(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed) { StopCoroutines(b, r => true); Call(b, "OnDestroy", null); }
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Destroyed(ch.m_GameObject);
        }

        static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Routines.RemoveAll(c => c.m_Done || c.m_Stopped);
        }

        // ---- scenes ----

        internal static void RequestLoad(object scene) { s_PendingScene = scene; }

        static void LoadPending()
        {
            var key = s_PendingScene;
            s_PendingScene = null;
            int index = -1;
            foreach (var s in s_Scenes)
                if (key is int i ? s.Key == i : s.Value.Key == (string)key) index = s.Key;
            if (index < 0) { Debug.LogError("Scene '" + key + "' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            Compact();
            s_SceneIndex = index;
            s_SceneName = s_Scenes[index].Key;
            s_Building++;
            try { s_Scenes[index].Value?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                for (int i = 0; i < s_Behaviours.Count; i++) if (!s_Behaviours[i].m_Filled && !s_Behaviours[i].m_Destroyed) Serialization.Fill(s_Behaviours[i]);
                s_Building--;
            }
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Awoken && !b.m_Destroyed && b.m_GameObject.activeInHierarchy) Wake(b);
        }
    }

    /// <summary>Time as the Host's frame loop advances it (realtimeSinceStartup is the sum of the unscaled frame times).</summary>
    public static class Time
    {
        internal static float s_Time, s_Delta, s_Unscaled, s_UnscaledDelta, s_FixedTime;
        internal static bool s_InFixed;
        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        /// <summary>
        /// Advances only when Step runs, by the dt passed in, so it stays still within a frame;
        /// Unity's follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Unscaled; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        internal static void Advance(float dt)
        {
            frameCount++;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Time += s_Delta;
        }
        internal static void Reset()
        {
            s_Time = s_Delta = s_Unscaled = s_UnscaledDelta = s_FixedTime = 0;
            s_InFixed = false;
            frameCount = 0;
            timeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f;
        }
    }
}
