using UnityEngine;
using System.Collections.Generic;

/* 
 * Manages pooling of destructible cubes.
 * 
 * THIS MUST BE ON A STARTING GAME SCENE
 */
public class DestructionManager : MonoBehaviour {
    public int maxActiveCubes;
    /// <summary>
    /// Index triples into defaultVerts, two triangles per face; each face uses its own four
    /// vertices so faces can carry separate UVs.
    /// </summary>
    private static int[] triangles = { 0, 6, 4, 0, 2, 6, 10, 15, 14, 10, 11, 15, 3, 5, 7, 3, 1, 5, 9, 12, 13, 9, 8, 12, 17, 18, 16, 17, 19, 18, 23, 20, 22, 23, 21, 20 };
    /// <summary>
    /// Unit cube centred on the origin with 24 vertices, four per face, so each face can be
    /// textured independently.
    /// </summary>
    private static Vector3[] defaultVerts = new Vector3[24] { 
        new Vector3(-0.5f,0.5f,-0.5f), new Vector3(-0.5f,0.5f,0.5f), // top 
        new Vector3(0.5f,0.5f,-0.5f), new Vector3(0.5f,0.5f,0.5f), // top 
        new Vector3(-0.5f,-0.5f,-0.5f), new Vector3(-0.5f,-0.5f,0.5f), // bottom 
        new Vector3(0.5f,-0.5f,-0.5f), new Vector3(0.5f,-0.5f,0.5f), // bottom
        new Vector3(-0.5f,0.5f,-0.5f), new Vector3(-0.5f,0.5f,0.5f), // left
        new Vector3(0.5f,0.5f,-0.5f), new Vector3(0.5f,0.5f,0.5f), // right
        new Vector3(-0.5f,-0.5f,-0.5f), new Vector3(-0.5f,-0.5f,0.5f), // left
        new Vector3(0.5f,-0.5f,-0.5f), new Vector3(0.5f,-0.5f,0.5f), // right
        new Vector3(-0.5f,0.5f,-0.5f), new Vector3(-0.5f,0.5f,0.5f), // front
        new Vector3(0.5f,0.5f,-0.5f), new Vector3(0.5f,0.5f,0.5f), // back
        new Vector3(-0.5f,-0.5f,-0.5f), new Vector3(-0.5f,-0.5f,0.5f), // front
        new Vector3(0.5f,-0.5f,-0.5f), new Vector3(0.5f,-0.5f,0.5f) // back
    };

    // defines a linked list of active blocks (active to the player). 
    private static LinkedList<DestructibleCube> activeCubes;
    // defines a linked list of recycled blocks that can be used for calls to CreateBlock
    private static LinkedList<DestructibleCube> inactiveCubes;
    
    
    /// <summary>
    /// Both lists are static, so the most recent Awake replaces any pool built by an earlier
    /// manager.
    /// </summary>
    private void Awake() {
        // initialize the linked lists
        activeCubes = new LinkedList<DestructibleCube>();
        inactiveCubes = new LinkedList<DestructibleCube>();

        // for the total number of active blocks, create the blocks, but deactivate (recycle) them.   
        // recycling loads up the inactive blocks list for recall later.
        for (int i = 0; i < maxActiveCubes; i++) {
            GameObject c = new GameObject("DestructibleCube_" + i);
            DestructibleCube b = c.AddComponent<DestructibleCube>();
            // The cube's own managerNode is inserted, so the node moves between lists instead of
            // being reallocated on each create or recycle.
            inactiveCubes.AddFirst(b.managerNode);
            c.layer = 11;
            // Pooled cubes start inactive; callers are expected to activate them when they
            // initialise them.
            c.SetActive(false);
        }
    }

    /// <summary>
    /// Summons a destructible cube.
    /// </summary>
    /// <returns>The cube.</returns>
    public static DestructibleCube CreateCube() {
        // With no inactive cube left, the oldest active cube is reused, so at most maxActiveCubes
        // ever exist. If maxActiveCubes is zero, both lists are empty and activeCubes.Last is
        // null.
        DestructibleCube cube;
        // checks to see if there are any recycled blocks available
        if (inactiveCubes.First == null) {
            // if none are available, grab the oldest active destructible cube
            cube = activeCubes.Last.Value;
            // get the oldest destructible cube node
            LinkedListNode<DestructibleCube> node = activeCubes.Last;
            // remove the blocks from the oldest position
            activeCubes.RemoveLast();
            // add the blocks and it's node to the top of the active blocks list
            activeCubes.AddFirst(node);
        }
        else {
            // otherwise grab an inactive cube from the recycled blocks
            cube = inactiveCubes.First.Value;
            // get the recycled cubes node
            LinkedListNode<DestructibleCube> node = inactiveCubes.First;
            // remove the recycled block from the call list
            inactiveCubes.RemoveFirst();
            // add the object to the active blocks list
            activeCubes.AddFirst(node);
        }

        return cube;
    }
    
    /// <summary>
    /// Overload of the CreateCube function. Create a block and assign a material and texturing at the time of creation.
    /// </summary>
    /// <returns>The cube.</returns>
    /// <param name="topLeft">Top left.</param>
    /// <param name="topRight">Top right.</param>
    /// <param name="bottomLeft">Bottom left.</param>
    /// <param name="bottomRight">Bottom right.</param>
    /// <param name="depth">Depth.</param>
    /// <param name="mat">Mat.</param>
    /// <param name="creator">Creator.</param>
    public static DestructibleCube CreateCube(Vector2 topLeft, Vector2 topRight, Vector2 bottomLeft, Vector2 bottomRight, float depth, Material mat, Transform creator) {
        DestructibleCube cube = CreateCube();
        // The zero argument is passed through to Initialize as is.
        cube.Initialize(topLeft, topRight, bottomLeft, bottomRight, depth, mat, 0, creator);
        return cube;
    }

    /// <summary>
    /// A node whose List is null belongs to neither list and goes straight to inactive. Otherwise
    /// it is removed from activeCubes first, because a LinkedListNode can belong to only one list
    /// at a time.
    /// </summary>
    public static void RecycleCube(DestructibleCube c) {
        if (c.managerNode.List == null) {
            inactiveCubes.AddLast(c.managerNode);
        }
        else {
            activeCubes.Remove(c.managerNode);
            inactiveCubes.AddLast(c.managerNode);
        }
        c.gameObject.SetActive(false);
    }

    /// <summary>
    /// Vertices are copied so each mesh can be edited without changing the shared template. UVs
    /// stay all zero until the caller sets them.
    /// </summary>
    public static Mesh CreateDefaultMesh() {
        Mesh m = new Mesh();
        Vector3[] verts = new Vector3[defaultVerts.Length];
        Vector2[] uvs = new Vector2[defaultVerts.Length];
        System.Array.Copy(defaultVerts, verts, defaultVerts.Length);
        m.vertices = verts;
        m.triangles = triangles;
        m.uv = uvs;
        return m;
    }
}
