// Stand-in for the Unity engine: no part of the game. Game objects and their transform hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag is not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            transform.Attach(null);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Activate(!was);
        }

        // Awake and OnEnable, or OnDisable, down the hierarchy, as its objects become active or inactive.
        internal void Activate(bool active)
        {
            foreach (var c in components.ToArray())
                c.OnActiveChanged(active);
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Activate(active);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = Attach(new T());
            if (activeInHierarchy)
                c.OnActiveChanged(true);
            return c;
        }

        // The engine's serializer gives every public UnityEvent field an event.
        T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(UnityEvent) && f.GetValue(c) == null)
                    f.SetValue(c, new UnityEvent());
            return c;
        }

        /// <summary>
        /// Gives an empty array for an unknown tag, where Unity throws; as in Unity, only active
        /// objects are found.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.ActiveObjects().Where(g => g.tag == tag).ToArray();

        internal GameObject Clone(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.Attach(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var c in components)
                if (c is not Transform)
                    map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in transform.children)
                child.gameObject.Clone(map, copy.transform);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        internal Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;

        Vector3 TransformPoint(Vector3 p)
        {
            p = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent ? parent.TransformPoint(p) : p;
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent)
                p = parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            // A zero scale (a mine that is still popping in) gives 0 rather than infinity.
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parent ? local * parent.localToWorldMatrix : local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.Find(c => c.name == part)) == null)
                    return null;
            return t;
        }

        // Keeps the world position and rotation.
        public void SetParent(Transform p)
        {
            // World scale is not kept here, while Unity's SetParent also adjusts localScale to
            // hold it.
            var (pos, rot, was) = (position, rotation, gameObject.activeInHierarchy);
            Attach(p);
            position = pos;
            rotation = rot;
            if (was != gameObject.activeInHierarchy)
                gameObject.Activate(!was);
        }

        internal void Attach(Transform p)
        {
            (parent?.children ?? EngineHost.roots).Remove(this);
            parent = p;
            (p?.children ?? EngineHost.roots).Add(this);
        }
    }
}
