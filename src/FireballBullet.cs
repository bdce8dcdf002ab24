/*
 * Homing shot that hits the player, with a procedurally built line-wireframe mesh that spins as
 * the bullet moves. Start builds the mesh and OnDestroy frees it, so each bullet owns exactly one
 * mesh.
 */
using UnityEngine;

public class FireballBullet : SimpleBullet
{
    public float rotationSpeed = 0.1f;
    Vector3 rotation;
    Mesh mesh;
    void Start()
    {
        // Overrides the inherited target tag, so this bullet damages the player rather than mines.
        tagToHit = "Player";
        rotation = new Vector3(1, 0, 2).normalized * rotationSpeed;
        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        CreateMesh();
    }

    // The mesh made for this bullet goes with it.
    void OnDestroy()
    {
        Destroy(mesh);
    }

    /// <summary>
    /// Builds five vertices: the origin, a top point, and three points 120 degrees apart around the
    /// y axis, each normalized. For i = 1 the point (-0.5, -0.707, 0.866) normalizes to about
    /// (-0.41, -0.58, 0.71). The indices draw four lines from vertex 0 to vertices 1 to 4.
    /// </summary>
    void CreateMesh()
    {
        Vector3[] vertices = new Vector3[5];
        int[] indices = new int[2 * 4];

        vertices[0] = new Vector3(0, 0, 0);
        vertices[1] = new Vector3(0, 1, 0);
        for (int i = 0; i < 3; i++)
        {
            float a = i * Mathf.PI * 2 / 3;
            float x = Mathf.Cos(a);
            float y = Mathf.Sin(-Mathf.PI / 4);
            float z = Mathf.Sin(a);
            
            Vector3 p = new Vector3(x, y, z).normalized;
            vertices[i + 2] = p;
        }

        for (int i = 0; i < 4; i++)
        {
            int j = i * 2;
            indices[j] = 0;
            indices[j + 1] = i + 1;
        }

        mesh.vertices = vertices;
        mesh.SetIndices(indices, MeshTopology.Lines, 0);
    }

    protected override void Update()
    {
        // Movement from the base class runs first, then the spin is applied for the frame.
        base.Update();
        this.transform.Rotate(rotation * Time.deltaTime);
    }
}
