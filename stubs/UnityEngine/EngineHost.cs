// Stand-in for the Unity engine: no part of the game. The host's side: the scene and its frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frame;
        static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        // One frame: Start, trigger messages, Update, coroutines, then the objects destroyed in it go.
        public static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.BeginFrame();
            var components = ActiveObjects().SelectMany(g => g.components).ToList();
            var scripts = components.OfType<MonoBehaviour>().ToList();
            foreach (var s in scripts)
                if (Runs(s) && !s.started)
                {
                    s.started = true;
                    s.Send("Start");
                }
            // Triggers are checked once per frame, between Start and Update, rather than in a
            // separate physics step as in Unity.
            Triggers(components.OfType<Collider>().ToList());
            foreach (var s in scripts)
                if (Runs(s) && s.started)
                    s.Send("Update");
            foreach (var s in scripts)
                if (s.gameObject.activeInHierarchy)
                    s.RunCoroutines();
            while (destroyQueue.Count > 0)
            {
                Remove(destroyQueue[0]);
                destroyQueue.RemoveAt(0);
            }
        }

        static bool Runs(MonoBehaviour s) => s.enabled && s.gameObject.activeInHierarchy;

        // Every two colliders whose bounds begin to overlap hear OnTriggerEnter, the newer one first;
        // when they part, OnTriggerExit.
        static void Triggers(List<Collider> colliders)
        {
            // Any two overlapping colliders exchange trigger messages here, with no Rigidbody or
            // trigger flag needed, unlike Unity.
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            var bounds = colliders.Select(c => c.bounds).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (bounds[i].Intersects(bounds[j]))
                    {
                        var (a, b) = colliders[i].id < colliders[j].id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]);
                        now[(a.id, b.id)] = (a, b);
                    }
            foreach (var (key, (a, b)) in now)
                if (!touching.ContainsKey(key))
                {
                    Tell(b, a, "OnTriggerEnter");
                    Tell(a, b, "OnTriggerEnter");
                }
            foreach (var (key, (a, b)) in touching)
                if (!now.ContainsKey(key) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Tell(b, a, "OnTriggerExit");
                    Tell(a, b, "OnTriggerExit");
                }
            touching = now;
        }

        static void Tell(Collider to, Collider other, string message)
        {
            foreach (var s in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (to.gameObject.activeInHierarchy)
                    s.Send(message, other);
        }

        static void Remove(Object o)
        {
            if (o.destroyed)
                return;
            if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                    c.OnActiveChanged(false);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (o is GameObject g)
            {
                if (g.activeInHierarchy)
                    g.Activate(false);
                (g.transform.parent?.children ?? roots).Remove(g.transform);
                MarkDestroyed(g);
            }
            else
                o.destroyed = true;
        }

        // Scripts that woke are told OnDestroy.
        static void MarkDestroyed(GameObject g)
        {
            foreach (var s in g.components.OfType<MonoBehaviour>().Where(s => s.awake).ToList())
                s.Send("OnDestroy");
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            g.transform.children.ForEach(t => MarkDestroyed(t.gameObject));
        }

        // Active objects in hierarchy order, parents first.
        internal static IEnumerable<GameObject> ActiveObjects() => ActiveObjects(roots);

        static IEnumerable<GameObject> ActiveObjects(List<Transform> level) =>
            level.Where(t => t.gameObject.activeSelf && !t.destroyed)
                .SelectMany(t => ActiveObjects(t.children).Prepend(t.gameObject));

        // A fresh scene: every object goes, and time, input and the random generator start again.
        public static void Clear()
        {
            roots.ForEach(t => MarkDestroyed(t.gameObject));
            roots.Clear();
            destroyQueue.Clear();
            touching.Clear();
            Time.time = 0;
            Random.Reset();
            Input.Reset();
            Application.quitRequested = false;
            AudioListener.volume = 1;
        }
    }
}
