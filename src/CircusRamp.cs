/*
 * Builds a curved ramp from a saved list of control points. The path through them is sampled with
 * iTween.PointOnPath at _tesselation steps per span, and those samples feed three meshes. SetData
 * restores the points from the flat per-axis keys that GetSaveData writes. It then builds the
 * render mesh, which is a front face plus a top surface with a hanging lip combined as two
 * submeshes, and a MeshCollider mesh. The points must therefore be loaded before either generator
 * runs. All meshes are built in local space with no transform applied.
 */
using UnityEngine;
using System.Collections.Generic;

//! Handles circus ramps, which can be shaped in a curve.
public class CircusRamp : LevelSaveable
{
    // Tesselation used to generate the ramp mesh
    const int _tesselation = 4;

    // Dimensions
    const float _depth = 1.25f;
    const float _lipDepth = 0.75f;

    // Saving Data
    protected const string idPointsLength = "pL";
    protected const string idPointBase = "p";
    /// <summary>
    /// Returns the live array rather than a copy, so a caller that changes its elements changes
    /// what the mesh generators sample.
    /// </summary>
    public Vector3[] points { get { return _points; } }

    // Saving Array
    [HideInInspector]
    [SerializeField]
    Vector3[] _points = new Vector3[] 
    {
        new Vector3(-5, 5),
        new Vector3(-2.5f, 5),
        new Vector3(0, 5),
        new Vector3(2.5f, 5),
        new Vector3(5, 5)
    };

    // Save Data handling
    public override Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> h = base.GetSaveData();

        // Keys are the base, then the index, then the axis: point 2 is stored as "p2x", "p2y" and
        // "p2z". The saved count lets SetData size the array.
        h.Add(idPointsLength, _points.Length);
        for (int i = 0; i < _points.Length; i++)
        {
            h.Add(idPointBase + i + "x", _points[i].x);
            h.Add(idPointBase + i + "y", _points[i].y);
            h.Add(idPointBase + i + "z", _points[i].z);
        }

        return h;
    }

    // Load Data handling
    // Loads before the start!
    public override void SetData(Dictionary<string, object> h)
    {
        base.SetData(h);

        // The array is reallocated to the saved count before reading, so a loaded ramp can have a
        // different number of points than the default five.
        _points = new Vector3[GetInt(h, idPointsLength)];

        for (int i = 0; i < _points.Length; i++)
        {
            Vector3 v;

            v.x = GetFloat(h, idPointBase + i + "x");
            v.y = GetFloat(h, idPointBase + i + "y");
            v.z = GetFloat(h, idPointBase + i + "z");

            _points[i] = v;
        }

        // Both meshes are rebuilt only after every point has been read. GenerateCollisionMesh adds
        // a new MeshCollider on each call.
        GenerateMesh();
        GenerateCollisionMesh();
    }

    void GenerateMesh()
    {
        MeshFilter mf = GetComponent<MeshFilter>();

        // Build Simultaneous Meshes
        CombineInstance frontMesh = new CombineInstance();
        CombineInstance topMesh = new CombineInstance();

        frontMesh.mesh = GenerateFrontMesh();
        frontMesh.transform = Matrix4x4.identity;
        frontMesh.subMeshIndex = 0;

        topMesh.mesh = GenerateTopMesh();
        topMesh.transform = Matrix4x4.identity;
        topMesh.subMeshIndex = 0;

        // Combine the meshes
        CombineInstance[] combine = new CombineInstance[2];
        combine[0] = frontMesh;
        combine[1] = topMesh;

        Mesh mesh = new Mesh();
        // With mergeSubMeshes false, the front and top stay separate submeshes with the front
        // first. With useMatrices false, the identity transforms set above are ignored.
        mesh.CombineMeshes(combine, false, false);

        mf.sharedMesh = mesh;
    }

    Mesh GenerateFrontMesh()
    {
        // Calculate points with subdivivision
        int size = ((_points.Length - 1) * _tesselation) + 1;

        // Two rows of vertices. Indices 0 to size-1 run along the curve, and size to 2*size-1 sit
        // directly below them at y = 0, so the face hangs from the curve down to the ground.
        Vector3[] vertices = new Vector3[size * 2];
        Vector2[] UVs = new Vector2[vertices.Length];
        int[] triangles = new int[(size - 1) * 6];

        float sizeIncrement = 1 / (float)(size - 1);

        for (int i = 0; i < size; i++)
        {
            Vector3 v = iTween.PointOnPath(points, sizeIncrement * i);
            // The top edge sits 0.1 below the path and at z = -_depth, the front of the ramp.
            v.y -= 0.1f;

            v.z = -_depth;

            vertices[i] = v;
            vertices[i + size] = new Vector3(v.x, 0, v.z);
            // The UVs are the vertex x and y, so the texture repeats once per world unit instead
            // of stretching with the ramp.
            UVs[i] = new Vector2(v.x, v.y);
            UVs[i + size] = new Vector2(v.x, 0);
        }

        // Stitch the triangles
        for (int i = 0; i < size - 1; i++)
        {
            // Each step makes one quad of two triangles from samples i and i+1 and the two ground
            // vertices under them. For 17 samples that is 16 steps and 96 indices.
            int counter = i * 6;

            triangles[counter++] = i;
            triangles[counter++] = i + 1;
            triangles[counter++] = i + size;

            triangles[counter++] = i + 1;
            triangles[counter++] = i + size + 1;
            triangles[counter++] = i + size;
        }

        Mesh mesh = new Mesh();

        mesh.vertices = vertices;
        mesh.triangles = triangles;

        mesh.uv = UVs;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }

    Mesh GenerateTopMesh()
    {
        // Calculate points with subdivivision
        int size = ((_points.Length - 1) * _tesselation) + 1;

        // Three rows of vertices: the back edge of the top at z = _depth, the front edge at z =
        // -1.3, and the lower edge of the lip hanging below the front edge.
        Vector3[] vertices = new Vector3[size * 3];
        Vector2[] UVs = new Vector2[vertices.Length];
        int[] triangles = new int[(size - 1) * 12];

        float sizeIncrement = 1 / (float)(size - 1);

        for (int i = 0; i < size; i++)
        {
            Vector3 v = iTween.PointOnPath(points, sizeIncrement * i);
            
            // Mesh 1
            v.z = _depth;

            vertices[i] = v;
            vertices[i + size] = new Vector3(v.x, v.y, -1.3f);

            // The two end samples drop their lip straight down by _lipDepth instead of using a
            // neighbouring segment.
            if (i == 0 || i == size - 1)
            {
                vertices[i + (size * 2)] = new Vector3(v.x, v.y - _lipDepth, -1.3f);
            }
            else
            {
                // Generate a lip that's perpendicular to the incline
                Vector3 line = (vertices[i] - vertices[i - 1]).normalized;
                // Turns the direction from the previous sample a quarter turn clockwise. A level
                // segment (1, 0) gives (0, -1), straight down. A rising segment (0.6, 0.8) gives
                // (0.8, -0.6), so the lip tilts down and to the right.
                Vector3 normal = new Vector3(line.y, -line.x, 0);

                vertices[i + (size * 2)] = vertices[i + size] + normal * _lipDepth;
            }

            // Both top rows use v = 1 and the lip bottom uses v = 0. The lip therefore spans the
            // full texture height, while the flat top samples only the v = 1 edge.
            UVs[i] = new Vector2(v.x, 1);
            UVs[i + size] = new Vector2(v.x, 1);
            UVs[i + (size * 2)] = new Vector2(v.x, 0);
        }

        // Stitch the triangles
        for (int i = 0; i < size - 1; i++)
        {
            // Twelve indices per step. The first quad covers the flat top between rows 0 and 1,
            // and the second covers the lip between rows 1 and 2.
            int counter = i * 12;

            triangles[counter++] = i;
            triangles[counter++] = i + 1;
            triangles[counter++] = i + size;

            triangles[counter++] = i + 1;
            triangles[counter++] = i + size + 1;
            triangles[counter++] = i + size;

            triangles[counter++] = i + size;
            triangles[counter++] = i + size + 1;
            triangles[counter++] = i + (2 * size);

            triangles[counter++] = i + size + 1;
            triangles[counter++] = i + (2 * size) + 1;
            triangles[counter++] = i + (2 * size);
        }

        Mesh mesh = new Mesh();

        mesh.vertices = vertices;
        mesh.triangles = triangles;

        mesh.uv = UVs;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }

    void GenerateCollisionMesh()
    {
        int size = ((_points.Length - 1) * _tesselation) + 1;
        // Each plane holds size curve samples followed by one ground vertex per control point.
        // With five points that is 17 + 5 = 22 per plane and 44 in all. The front plane comes
        // first at z = -_depth and the back plane follows at z = _depth.
        int planeSize = size + _points.Length;

        Vector3[] vertices = new Vector3[(planeSize * 2)];
        // Two triangles per curve step for the top strip, plus four triangles for the two end
        // caps. For five points that is (16 * 2 + 4) * 3 = 108 indices.
        int[] triangles = new int[((size - 1) * 2 + 4) * 3];

        float sizeIncrement = 1 / (float)(size - 1);

        // Create vertices with points (front and back plane)
        for (int i = 0; i < vertices.Length; i++)
        {
            int counter = i % planeSize;

            if (counter < size)
            {
                Vector3 v;

                if (counter < size - 1)
                {
                    v = iTween.PointOnPath(points, sizeIncrement * counter);
                }
                else
                {
                    // The final sample uses the last control point directly, so the far end of the
                    // collider lands exactly on it.
                    v = _points[_points.Length - 1];
                }

                v.z = i < planeSize ? -_depth : _depth;

                vertices[i] = v;
            }
            else
            {
                // Ground vertex at y = 0 under control point counter - size.
                Vector3 v = _points[counter - size];
                float z = i < planeSize ? -_depth : _depth;

                vertices[i] = new Vector3(v.x, 0, z);
            }
        }

        int startCounter = 0, iter = size - 1;

        // Stitch plane triangles
        for (int i = 0; i < iter; i++)
        {
            // The top strip joins front sample i to back sample i (index i + planeSize) and to
            // their next neighbours.
            int counter = startCounter + (i * 6);

            triangles[counter] = i;
            triangles[counter + 1] = i + planeSize;
            triangles[counter + 2] = i + planeSize + 1;

            triangles[counter + 3] = i;
            triangles[counter + 4] = i + planeSize + 1;
            triangles[counter + 5] = i + 1;
        }

        // Stitch bottom plane
        startCounter += iter * 6;

        // This quad joins the first curve vertex and the first ground vertex on both planes,
        // closing the ramp at its starting end. The next six indices do the same at the far end,
        // using the last curve vertex (size - 1) and the last ground vertex (planeSize - 1) of
        // each plane.
        triangles[startCounter] = planeSize;
        triangles[startCounter + 1] = 0;
        triangles[startCounter + 2] = planeSize + size;

        triangles[startCounter + 3] = planeSize + size;
        triangles[startCounter + 4] = 0;
        triangles[startCounter + 5] = size;

        // Stitch side plane
        triangles[startCounter + 6] = size - 1;
        triangles[startCounter + 7] = vertices.Length - 1;
        triangles[startCounter + 8] = planeSize - 1;

        triangles[startCounter + 9] = vertices.Length - 1;
        triangles[startCounter + 10] = size - 1;
        triangles[startCounter + 11] = size + planeSize - 1;

        // Generate the mesh
        Mesh mesh = new Mesh();

        mesh.vertices = vertices;
        mesh.triangles = triangles;

        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        // Normals and bounds are computed before the mesh is assigned. A new MeshCollider is added
        // on every call.
        MeshCollider mc = gameObject.AddComponent<MeshCollider>();
        mc.sharedMesh = mesh;
    }
}
