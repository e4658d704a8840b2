/// <summary>
/// Stores a color, an end point and an x scale in the level save record. After deserialization it
/// builds an eight-vertex strip mesh running from the local origin to the end point. The object
/// destroys itself one frame after Start.
/// </summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshFilter))]
public class DirectionalMesh : LevelSaveable
{
    public UnityEngine.Color color = UnityEngine.Color.red;
    public const string idColor = "c", idEndPointBase = "ep", idXScale = "xScale";
    public UnityEngine.Vector3 endPoint = new UnityEngine.Vector3();

    public override System.Collections.Generic.Dictionary<string, object> GetSaveData()
    {
        System.Collections.Generic.Dictionary<string, object> jSon = base.GetSaveData();
        jSon.Add(idColor, SerializeColor(color));

        jSon.Add(idEndPointBase + "x", endPoint.x);
        jSon.Add(idEndPointBase + "y", endPoint.y);
        jSon.Add(idEndPointBase + "z", endPoint.z);

        jSon.Add(idXScale, transform.localScale.x);

        return jSon;
    }

    public override void SetData(System.Collections.Generic.Dictionary<string, object> h)
    {
        base.SetData(h);
        // A value that is not a string reaches DeserializeColor as null here.
        color = DeserializeColor(h[idColor] as System.String);
        endPoint.x = GetFloat(h, idEndPointBase + "x");
        endPoint.y = GetFloat(h, idEndPointBase + "y");
        endPoint.z = GetFloat(h, idEndPointBase + "z");

        float scale = GetFloat(h, idXScale);
        // Only the x scale is persisted, so y and z are always reset to 1.
        transform.localScale = new UnityEngine.Vector3(scale, 1, 1);
    }

    /// <summary>
    /// Six triangles join the bottom row (vertices 0–3) to the top row (4–7), making three
    /// side-by-side quads: 0-1-5-4, 1-2-6-5 and 2-3-7-6.
    /// </summary>
    static int[] tris = new int[] { 0, 1, 4, 4, 1, 5, 1, 2, 5, 5, 2, 6, 2, 3, 6, 6, 3, 7 };
    static UnityEngine.Vector2[] uvs = new UnityEngine.Vector2[] { new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0), new UnityEngine.Vector2(0, 0) };
    /// <summary>
    /// The outer columns (vertices 0, 3, 4, 7) are transparent black and the inner ones are opaque
    /// white, so the strip fades out toward both side edges.
    /// </summary>
    static UnityEngine.Color[] colors = new UnityEngine.Color[] { new UnityEngine.Color(0, 0, 0, 0), new UnityEngine.Color(1, 1, 1, 1), new UnityEngine.Color(1, 1, 1, 1), new UnityEngine.Color(0, 0, 0, 0), new UnityEngine.Color(0, 0, 0, 0), new UnityEngine.Color(1, 1, 1, 1), new UnityEngine.Color(1, 1, 1, 1), new UnityEngine.Color(0, 0, 0, 0) };
    private const float _distance = 25f;

    public override void OnDeserialized()
    {
        base.OnDeserialized();

        UnityEngine.MeshFilter mF = GetComponent<UnityEngine.MeshFilter>();

        // The bottom row sits at x = -1, -0.5, 0.5 and 1 at the origin, and the top row uses the
        // same offsets around endPoint. For example, endPoint (3, 10) gives top x = 2, 2.5, 3.5
        // and 4 at y = 10. The z value is always 0, so endPoint.z does not affect the shape.
        UnityEngine.Vector3[] verts = new UnityEngine.Vector3[] { new UnityEngine.Vector3(-1, 0, 0), new UnityEngine.Vector3(-.5f, 0, 0), new UnityEngine.Vector3(.5f, 0, 0), new UnityEngine.Vector3(1, 0, 0), new UnityEngine.Vector3(endPoint.x - 1, endPoint.y, 0), new UnityEngine.Vector3(endPoint.x - .5f, endPoint.y, 0), new UnityEngine.Vector3(endPoint.x + .5f, endPoint.y, 0), new UnityEngine.Vector3(endPoint.x + 1, endPoint.y, 0) };

        UnityEngine.Mesh mesh = new UnityEngine.Mesh();

        mesh.vertices = verts;
        mesh.triangles = tris;
        mesh.uv = uvs;
        mesh.colors = colors;

        // Bounds are recalculated from the new vertices so that culling matches the built strip.
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        mF.sharedMesh = mesh;
    }

    protected virtual System.Collections.IEnumerator Start()
    {
        // Because Start is a coroutine, yielding once lets the object live for one frame before it
        // is destroyed.
        yield return 0;
        UnityEngine.Object.Destroy(gameObject);
    }
}
