/*
 * Enlarges each shared mesh's bounds once by scaling its extents by growFactor. A static set of
 * processed meshes stops other objects that share the mesh from growing it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrowMeshBounds : MonoBehaviour
{
    public float growFactor = 5f;

    static HashSet<Mesh> grownMeshes = new HashSet<Mesh>();

    void Awake()
    {
        var mesh = GetComponent<MeshFilter>().sharedMesh;
        if (!grownMeshes.Contains(mesh))
        {
            mesh.RecalculateBounds();
            mesh.bounds = new Bounds(mesh.bounds.center, mesh.bounds.extents * growFactor);
            grownMeshes.Add(mesh);
        }
        else
        {
            Debug.Log(mesh.name + " allready grown.");
        }
    }
}
