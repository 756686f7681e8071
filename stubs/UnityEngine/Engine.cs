// A stand-in for the Unity engine, not Unity itself: the host's side of it, for the example and
// the tests: scenes, the frame, the keys held, the GUI button clicked and the resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> dying = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
        internal static bool building;
        internal static int? sceneToLoad;

        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static string Click;
        public static readonly List<string> Gui = new List<string>();
        public static bool QuitRequested;
        public static string Scene = "";

        public static IEnumerable<GameObject> Roots => objects.Where(g => g.transform.parent == null && g.activeSelf);

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void AddResource(string name, Object resource) => resources[name] = resource;

        // One frame of 0.02 s: keys, Start, physics, Update, due Invokes, OnGUI, destroys, scene load.
        public static void Step()
        {
            // Game time moves by a fixed 0.02 per frame times timeScale, unlike Unity, where
            // deltaTime follows the real frame time. At timeScale 0 time stops, so no Invoke comes
            // due.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(Keys);
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
                Start(b);
            Physics2D.Step();
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                if (Running(b))
                    Call(b, "Update");
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target != null)
                    Call(invoke.target, invoke.method);
            }
            Gui.Clear();
            foreach (MonoBehaviour b in Behaviours())
                Call(b, "OnGUI");
            Click = null;
            while (dying.Count > 0)
            {
                Kill(dying[0]);
                dying.RemoveAt(0);
            }
            if (sceneToLoad is int index)
                LoadScene(index);
        }

        static void Start(MonoBehaviour b)
        {
            b.started = true;
            Call(b, "Start");
        }

        static bool Running(MonoBehaviour b) => b != null && b.enabled && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();

        static void LoadScene(int index)
        {
            sceneToLoad = null;
            Gui.Clear();
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                Kill(g);
            building = true;
            Scene = scenes[index].name;
            scenes[index].build();
            building = false;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList())
                Wake(g);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            foreach (Transform child in g.transform.children.ToList())
                Kill(child.gameObject);
            foreach (Component c in g.components.Where(c => c.awoken))
                Call(c, "OnDestroy");
            g.destroyed = true;
            objects.Remove(g);
        }

        // Awake, once, for each component that is now active in the hierarchy.
        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy)
                return;
            foreach (Component c in g.components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            foreach (Transform child in g.transform.children.ToList())
                Wake(child.gameObject);
        }

        // Calls a method by name, private ones too, with one argument or none; false if there is none.
        internal static bool Call(Component c, string method, object value = null)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
                return false;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0)
                m.Invoke(c, null);
            else
                m.Invoke(c, new[] { ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) });
            return true;
        }
    }
}
