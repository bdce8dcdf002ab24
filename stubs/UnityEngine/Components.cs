// Stand-in for the Unity engine: no part of the game. The built-in components that the scripts use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A box of the given size around the transform, scaled with it.
    public class Collider : Component
    {
        /// <summary>
        /// Unity's Collider has no size; here every collider is a box, as a BoxCollider would be.
        /// </summary>
        public Vector3 size = Vector3.one;
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material own;

        // The renderer's own copy of its shared material, made on first use.
        public Material material
        {
            get
            {
                if ((object)own != sharedMaterial)
                    own = sharedMaterial = new Material(sharedMaterial);
                return own;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            name = source.name;
        }

        public Color color { get => colors.GetValueOrDefault("_Color", Color.white); set => SetColor("_Color", value); }
        public void SetColor(string property, Color value) => colors[property] = value;
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.GetValueOrDefault(property);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
    }

    public enum MeshTopology { Lines }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        int[] indices = new int[0];

        public int[] triangles { get => indices; set => indices = value; }
        public int vertexCount => vertices.Length;
        public int[] GetIndices(int submesh) => indices;
        public void GetVertices(List<Vector3> list) => list.AddRange(vertices);
        public void SetVertices(List<Vector3> list) => vertices = list.ToArray();
        public void SetIndices(int[] list, MeshTopology topology, int submesh, bool calculateBounds = true) => indices = list.ToArray();
        public void SetIndices(List<int> list, MeshTopology topology, int submesh, bool calculateBounds = true) => indices = list.ToArray();
    }

    // Plays for duration seconds when told, or whenever its object becomes active if playOnAwake.
    public class ParticleSystem : Component
    {
        public float duration = 1;
        /// <summary>
        /// Off unless set, whereas a new Unity particle system plays on awake.
        /// </summary>
        public bool playOnAwake;
        Color startColor = Color.white;
        float startSpeedMultiplier = 1, rateOverTimeMultiplier = 1, playedAt = float.NegativeInfinity;

        public void Play() => playedAt = Time.time;
        /// <summary>
        /// Alive only for duration seconds after Play, with no particles simulated; Unity's IsAlive
        /// stays true while particles remain.
        /// </summary>
        public bool IsAlive() => Time.time - playedAt < duration;
        internal override void OnActiveChanged(bool active)
        {
            if (active && playOnAwake)
                Play();
        }

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        // Handles: a value set through a copy changes the system.
        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
            public float startSpeedMultiplier { get => system.startSpeedMultiplier; set => system.startSpeedMultiplier = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTimeMultiplier { get => system.rateOverTimeMultiplier; set => system.rateOverTimeMultiplier = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Stays playing until Stop, with no clip; in Unity, isPlaying turns false when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
