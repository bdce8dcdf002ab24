/*
 * In edit mode, ticking doConversion builds a child named Wireframe holding a line mesh of only
 * the sharp edges of this object's mesh, then hides the original renderer. Vertices at nearly the
 * same position count as one, so edges split for hard normals still find their neighbour; an edge
 * is drawn when the averaged normals of its two triangles differ by more than sharpEdgeAngle
 * degrees.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SharpEdgeLineModel : MonoBehaviour
{
    public bool doConversion;
    public float splitVertexDistance = 0.001f;
    public float sharpEdgeAngle = 30;

    void Update()
    {
        // A Wireframe child means conversion already ran, so nothing more is done.
        if (transform.Find("Wireframe")) return;
        var mesh = transform.GetComponent<MeshFilter>().sharedMesh;
        if (mesh != null)
        {
            if (doConversion)
            {
                ConvertMesh(mesh);
                // Cleared so the inspector flag acts as a one-shot button.
                doConversion = false;
            }
        }
        else
        {
            Debug.LogError("Can't find mesh of  " + transform.name);
        }
    }

    void ConvertMesh(Mesh mesh)
    {
        // Each entry lists every vertex, itself included, within the split distance of that
        // vertex.
        List<int>[] splitVertices = new List<int>[mesh.vertexCount];

        for (int i = 0; i < mesh.vertexCount; i++)
        {
            Vector3 position = mesh.vertices[i];
            splitVertices[i] = FindSplitVertex(mesh, position, i + 1);
        }

        var list = new List<int>();

        for (int i = 0; i < mesh.triangles.Length - 3; i += 3)
        {
            for (int j = 0; j < 3; j++)
            {
                int index0 = i + j;
                int index1 = i + (j + 1) % 3;
                int vert0 = mesh.triangles[index0];
                int vert1 = mesh.triangles[index1];

                var lookfor0 = new List<int>();
                var lookfor1 = new List<int>();
                lookfor0.Add(vert0);
                if (splitVertices[vert0] != null)
                    lookfor0.AddRange(splitVertices[vert0]);
                lookfor1.Add(vert1);
                if (splitVertices[vert1] != null)
                    lookfor1.AddRange(splitVertices[vert1]);

                // Only triangles after this one are searched; if none shares the edge the result
                // is -1 and the edge is left out.
                int connectedTri = FindConnectedTriangle(mesh, i + 3, lookfor0.ToArray(), lookfor1.ToArray());
                bool shouldDraw = false;
                if (connectedTri > -1)
                {
                    int[] tris = { i, connectedTri };
                    var angle = AngleBetweenTriangles(mesh, tris);
                    // The angle is in degrees: faces at a right angle give 90 and are drawn with
                    // the default 30, while coplanar faces give 0 and are not.
                    shouldDraw = angle > sharpEdgeAngle;
                }

                if (shouldDraw)
                {
                    list.Add(vert0);
                    list.Add(vert1);
                }
            }
        }

        var vertices = new List<Vector3>();
        mesh.GetVertices(vertices);

        GameObject model = new GameObject("Wireframe")
        {
            transform =
            {
                position = transform.position,
                rotation = transform.rotation,
                localScale = Vector3.one
            }
        };
        Mesh wireframeMesh = model.AddComponent<MeshFilter>().mesh;
        wireframeMesh.SetVertices(vertices);
        // Index pairs from list become line segments over the unchanged vertex array.
        wireframeMesh.SetIndices(list, MeshTopology.Lines, 0, true);
        var meshRenderer = model.AddComponent<MeshRenderer>();
        var origMeshRenderer = transform.GetComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = origMeshRenderer.sharedMaterial;
        origMeshRenderer.enabled = false;
        // SetParent keeps the world pose already copied, and the new child makes the Wireframe
        // check in Update block later conversions.
        model.transform.SetParent(transform);
    }

    List<int> FindSplitVertex(Mesh mesh, Vector3 position, int startIndex)
    {
        var result = new List<int>();
        for (int i = 0; i < mesh.vertexCount; i++)
        {
            var v = mesh.vertices[i] - position;
            // This is squared distance: points 0.03 apart give 0.0009, under the default 0.001, so
            // they count as one position.
            float distance = Vector3.Dot(v, v);
            if (distance < splitVertexDistance)
            {
                result.Add(i);
            }
        }
        return result;
    }

    int FindConnectedTriangle(Mesh mesh, int startIndex, int[] edgeVerticesA, int[] edgeVerticesB)
    {
        for (int i = startIndex; i < mesh.triangles.Length; i += 3)
        {
            var tri = new int[3];
            for (int j = 0; j < 3; j++)
            {
                tri[j] = mesh.triangles[i + j];
            }
            for (int j = 0; j < 3; j++)
            {
                int triVert0 = tri[j];
                int triVert1 = tri[(j + 1) % 3];

                for (int vertsA = 0; vertsA < edgeVerticesA.Length; vertsA++)
                {
                    for (int vertsB = 0; vertsB < edgeVerticesB.Length; vertsB++)
                    {
                        int vert0 = edgeVerticesA[vertsA];
                        int vert1 = edgeVerticesB[vertsB];
                        if ((triVert0 == vert0 && triVert1 == vert1)
                            || (triVert0 == vert1 && triVert1 == vert0))
                        {
                            // Returns the start index of the first matching triangle; the edge
                            // matches in either direction.
                            return i;
                        }
                    }
                }
            }
        }
        return -1;
    }

    float AngleBetweenTriangles(Mesh mesh, int[] triangles)
    {
        var vectors = new Vector3[2];

        for (int i = 0; i < 2; i++)
        {
            vectors[i] = Vector3.zero;
            for (int j = 0; j < 3; j++)
            {
                int index = mesh.triangles[triangles[i] + j];
                vectors[i] += mesh.normals[index];
            }
            // Dividing by 3 does not change the angle; only the direction of the summed normals
            // matters.
            vectors[i] /= 3;
        }
        return Vector3.Angle(vectors[0], vectors[1]);
    }
}
