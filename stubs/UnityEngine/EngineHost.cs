// Stand-in for the Unity engine's player loop and scene loading (not Unity's code). A host
// registers scenes with SceneManager.AddScene, loads one, and calls EngineHost.RunFrame once a
// frame; EngineHost.Collide delivers a collision, since there is no physics solver here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int steppedFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class EngineHost
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTimeOwed;
        internal static bool inFrame;

        /// <summary>What the last OnGUI pass drew, a line an element.</summary>
        public static IReadOnlyList<string> LastGui { get; private set; } = new List<string>();

        /// <summary>Exceptions thrown by scripts; as in Unity, each is logged and the frame goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Every object of the loaded scene, inactive ones too.</summary>
        public static IEnumerable<GameObject> SceneObjects { get { return SceneManager.objects; } }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, OnPreRender, OnGUI.</summary>
        public static void RunFrame()
        {
            inFrame = true;
            Time.BeginFrame();
            StartNewComponents();
            for (fixedTimeOwed += Time.deltaTime; fixedTimeOwed >= Time.fixedDeltaTime - 1e-6; fixedTimeOwed -= Time.fixedDeltaTime)
                Broadcast("FixedUpdate");
            Broadcast("Update");
            StepCoroutines();
            Broadcast("LateUpdate");
            foreach (Camera cam in Live().OfType<Camera>().Where(c => c.enabled).ToList())
                foreach (MonoBehaviour m in cam.gameObject.components.OfType<MonoBehaviour>().Where(Runs).ToList())
                    Send(m, "OnPreRender");
            GUI.BeginPass();
            Broadcast("OnGUI");
            LastGui = GUI.EndPass();
            inFrame = false;
            Input.EndFrame();
            SceneManager.LoadPending();
        }

        /// <summary>Delivers OnCollisionEnter to the components of both objects, each seeing the other.</summary>
        public static void Collide(GameObject a, GameObject b, float speed)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            if (ca == null || cb == null)
            {
                Debug.LogError("Collide: " + (ca == null ? a.name : b.name) + " has no Collider");
                return;
            }
            Vector3 dir = (b.transform.position - a.transform.position).normalized;
            if (dir == Vector3.zero) dir = Vector3.forward;
            SendCollision(a, new Collision(b, ca, cb, dir * speed));
            SendCollision(b, new Collision(a, cb, ca, -dir * speed));
        }

        static void SendCollision(GameObject target, Collision collision)
        {
            // Unity sends collision messages to disabled scripts as well.
            foreach (MonoBehaviour m in target.components.OfType<MonoBehaviour>().ToList())
                Send(m, "OnCollisionEnter", collision);
        }

        internal static void Reset()
        {
            coroutines.Clear();
            fixedTimeOwed = 0;
        }

        static IEnumerable<Component> Live()
        {
            return SceneManager.objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).ToList();
        }

        static bool Runs(MonoBehaviour m) { return m.enabled && m.started; }

        static void StartNewComponents()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live().OfType<MonoBehaviour>().Where(m => m.enabled && !m.started).ToList()).Count > 0)
                foreach (MonoBehaviour m in pending)
                {
                    m.started = true;
                    Send(m, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in Live().OfType<MonoBehaviour>().Where(Runs).ToList())
                if (m.gameObject.activeInHierarchy) Send(m, message);
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                // Only a method whose parameters match the argument types is found. In this stub
                // an OnCollisionEnter declared without a parameter is therefore never called,
                // unlike Unity, which accepts that form.
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, args.Select(a => a.GetType()).ToArray(), null);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)target, routine);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.steppedFrame != Time.frameCount && Time.timeAsDouble >= c.resumeAt - 1e-6) Step(c);
            }
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds the scaled time given.
        static void Step(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Errors.Add(e);
                Debug.LogError(e.ToString());
                more = false;
            }
            // Any yielded value other than WaitForSeconds waits one frame in this stub, so a
            // yielded nested coroutine is not waited for, as Unity would wait.
            if (!more) coroutines.Remove(c);
            else c.resumeAt = Time.timeAsDouble + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }
        public Vector3 relativeVelocity { get; }
        public Vector3 impactForceSum { get { return Vector3.zero; } }

        internal Collision(GameObject other, Collider self, Collider otherCollider, Vector3 velocity)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint(self, otherCollider) };
            relativeVelocity = velocity;
        }
    }

    public struct ContactPoint
    {
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        internal ContactPoint(Collider self, Collider other) { thisCollider = self; otherCollider = other; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are built in code by the host, each registered under its name.</summary>
    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static string pending;
        internal static string loadedName = string.Empty;
        internal static int loadedIndex = -1;

        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Replaces the scene at the end of the current frame, or at once between frames.</summary>
        public static void LoadScene(string name)
        {
            pending = name;
            // Between frames this stub builds the scene at once, whereas Unity loads it in the
            // next frame.
            if (!EngineHost.inFrame) LoadPending();
        }

        public static void LoadScene(int index)
        {
            if (index >= 0 && index < scenes.Count) LoadScene(scenes[index].Key);
            else Debug.LogError("Scene with build index " + index + " couldn't be loaded");
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            // Old objects are only marked destroyed here. No OnDisable or OnDestroy is sent,
            // unlike Unity, which calls both on the scripts of the scene it unloads.
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
            }
            objects.Clear();
            EngineHost.Reset();
            loadedName = name;
            loadedIndex = index;
            Time.LevelLoaded();
            scenes[index].Value();
        }
    }
}
