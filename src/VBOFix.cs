/*
 * On Awake, creates one new GameObject per listed material, each holding a single-triangle mesh
 * drawn with that material.
 */
using UnityEngine;

public class VBOFix : MonoBehaviour 
{
    public Material[] batchMaterials;
    
    /// <summary>
    /// These arrays are static and shared by every mesh. All three vertices sit at the origin, so
    /// each triangle has zero area and draws nothing visible.
    /// </summary>
    private static Vector3[] verts = new Vector3[] {Vector3.zero, Vector3.zero, Vector3.zero};
    private static int[] tris = new int[] {0, 1, 2};
    private static Vector2[] uvs = new Vector2[] {Vector2.zero, Vector2.zero, Vector2.zero};
    
    private void Awake() 
    {
        for(int i = 0; i < batchMaterials.Length; i++)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = verts;
            mesh.uv = uvs;
            mesh.triangles = tris;
            
            GameObject batchHelper = new GameObject("_batchTriangle" + i);
            MeshFilter filter = batchHelper.AddComponent<MeshFilter>();
            filter.sharedMesh = mesh;
            MeshRenderer renderer = batchHelper.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = batchMaterials[i];
        }
    }
}
