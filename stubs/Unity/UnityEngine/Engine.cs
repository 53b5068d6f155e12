// Stand-in for the Unity player loop. Engine is stand-in-only API: the start program and tests drive
// frames and physics contacts through it. Time is Unity's clock, advanced by Engine.Frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<GameObject, GameObject>> s_Stays = new List<KeyValuePair<GameObject, GameObject>>();
        private static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        #region Stand-in API
        /// <summary>The scene's root GameObjects (prefab templates from Resources are not in the scene).</summary>
        public static IReadOnlyList<GameObject> Roots { get { return s_Roots; } }

        /// <summary>What the next Physics2D.Raycast hits (then cleared); null: nothing.</summary>
        public static GameObject RaycastTarget { get; set; }

        /// <summary>Raised once a frame after Update and the coroutines (tweens, touch input, web answers use it).</summary>
        public static event Action Updating;

        /// <summary>Raised by Application.OpenURL with the URL.</summary>
        public static event Action<string> UrlOpened;

        /// <summary>Queues work onto the frame loop, from any thread; it runs at the start of the next frame.</summary>
        public static void Post(Action action) { s_Posted.Enqueue(action); }

        /// <summary>Runs one frame: time, posted work, contacts, Start, Update, coroutines, Updating, LateUpdate, end of frame, destroys.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out Action action); n--) Safe(action);
            var stays = s_Stays.ToArray();
            // A pair gets Stay only on the one frame after Collide; Unity sends OnCollisionStay2D
            // for as long as the bodies touch and then OnCollisionExit2D, which this stub never
            // sends.
            s_Stays.Clear();
            foreach (var pair in stays)
            {
                Contact(pair.Key, pair.Value, "Stay");
                Contact(pair.Value, pair.Key, "Stay");
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            MonoBehaviour[] list = s_Behaviours.ToArray();
            // No FixedUpdate is sent in this loop; Unity calls FixedUpdate on a fixed time step,
            // before its physics callbacks.
            foreach (MonoBehaviour b in list)
            {
                if (b.m_Live && !b.m_Started)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in list)
            {
                if (b.m_Live && b.m_Started) Send(b, "Update");
            }
            RunCoroutines(false);
            Action updating = Updating;
            if (updating != null)
            {
                foreach (Action a in updating.GetInvocationList()) Safe(a);
            }
            foreach (MonoBehaviour b in list)
            {
                if (b.m_Live && b.m_Started) Send(b, "LateUpdate");
            }
            RunCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                s_Destroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        /// <summary>The contact physics would report: OnCollisionEnter2D to both now, OnCollisionStay2D to both next frame
        /// (OnTriggerEnter2D instead when either collider is a trigger).</summary>
        public static void Collide(GameObject a, GameObject b)
        {
            Contact(a, b, "Enter");
            Contact(b, a, "Enter");
            s_Stays.Add(new KeyValuePair<GameObject, GameObject>(a, b));
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, as the player does on exit.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Live) Send(b, "OnApplicationQuit");
            }
        }
        #endregion

        internal static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            UrlOpened?.Invoke(url);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>();
            for (int i = s_Roots.Count - 1; i >= 0; i--) stack.Push(s_Roots[i].transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        private static void Contact(GameObject self, GameObject other, string phase)
        {
            if (!self.activeInHierarchy || !other.activeInHierarchy) return;
            Collider2D mine = self.GetComponent<Collider2D>(), theirs = other.GetComponent<Collider2D>();
            bool trigger = (mine != null && mine.isTrigger) || (theirs != null && theirs.isTrigger);
            // Triggers get only OnTriggerEnter2D here; Unity also sends OnTriggerStay2D and
            // OnTriggerExit2D.
            if (trigger && phase != "Enter") return;
            object arg = trigger ? (object)theirs : new Collision2D(other);
            foreach (MonoBehaviour b in self.GetComponents<MonoBehaviour>())
            {
                if (b.m_Awoken) Send(b, trigger ? "OnTriggerEnter2D" : "OnCollision" + phase + "2D", arg);
            }
        }

        #region Life cycle
        // Calls a life-cycle method by name (private ones too, the most derived declaration); an IEnumerator result runs as a coroutine.
        internal static void Send(Component c, string method, object arg = null)
        {
            Type type = c.GetType();
            if (!s_Methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(Behaviour) && t != null; t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = mi.GetParameters().Length;
                        if (mi.Name == method && (n == 0 || (n == 1 && arg != null)) && !mi.ContainsGenericParameters) m = mi;
                    }
                }
                s_Methods[(type, method)] = m;
            }
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Awake once (when first active in the hierarchy), then OnEnable if enabled.
        internal static void Awaken(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.m_Live && Object.IsAlive(c) && c.gameObject.activeInHierarchy)
            {
                b.m_Live = true;
                Send(c, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_GameObject == null) return;
            if (b.enabled)
            {
                if (b.gameObject.activeInHierarchy) Awaken(b);
            }
            else if (b.m_Live)
            {
                b.m_Live = false;
                Send(b, "OnDisable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
            foreach (Transform child in go.transform)
            {
                if (go.activeInHierarchy && child.gameObject.m_ActiveSelf) Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) Disable(c);
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
            }
        }

        private static void Disable(Component c)
        {
            if (c is Behaviour b && b.m_Live)
            {
                b.m_Live = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) StopCoroutine(co);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (Object.IsAlive(obj)) s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                go.transform.Detach();
                DestroyTree(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                Disable(c);
                if (c.m_Awoken) Send(c, "OnDestroy");
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour && c.m_Awoken) Send(c, "OnDestroy");
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Owner.m_Coroutines.Remove(c);
            s_Coroutines.Remove(c);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && Ready(c, endOfFrame)) Step(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= c.m_YieldFrame) return false;
            if (c.m_Wait is WaitForSeconds) return Time.time >= c.m_WakeAt;
            if (c.m_Wait is Coroutine other) return other.m_Done;
            return true;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested, and its end resumes the outer one.
        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) StopCoroutine(c);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.m_WakeAt = Time.time + w.m_Seconds;
                return;
            }
        }
        #endregion
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime is the whole step times timeScale here; Unity also caps it at
            // Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
