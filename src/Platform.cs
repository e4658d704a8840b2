/*
 * Builds a level platform of a given width from prefab end pieces and 1x, 2x and 4x middle pieces
 * laid out along local x, and gives it a collider. The collider is a box when all four corner
 * offsets are zero, otherwise a convex mesh with shifted corners. GetSaveData derives the width
 * from the x scale. SetData restores the saved values, builds the collider, resets scale to one
 * and spawns the pieces. GenerateCompositeCollision later gathers every platform's mesh collider,
 * destroys them and merges them into one world-space mesh, dropping end faces where two platforms
 * meet.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Platform : LevelSaveable
	{
	public const string idWidth = "width", idAmount4x = "a4x", idAmount2x = "a2x", idAmount1x = "a1x";
	public const string idtopLeftOffset = "tLo", idtopRightOffset = "tRo", idbottomLeftOffset = "bLo", idbottomRightOffset = "bRo";
	public const string idCastShadows = "shadow";

	const int staticPlatformLayer = 13;
	/// <summary>
	/// Largest z shift FillPlatform applies, reached when the right axis points opposite world
	/// right.
	/// </summary>
	const float _maxZOffset = 0.75f;

	public float height=1;
	public bool castShadows=true;

	public GameObject segment1x;
	public GameObject segment2x;
	public GameObject segment4x;
	public GameObject endSegmentL;
	public GameObject endSegmentR;

	int width, _amount4x, _amount2x, _amount1x;
	/// <summary>
	/// Corner offsets in whole units along x; all four zero gives a box collider, any other mix
	/// gives a mesh with slanted ends.
	/// </summary>
	[HideInInspector]
	[SerializeField]int _topLeftOffset;
	[SerializeField][HideInInspector] int _topRightOffset;
	[SerializeField][HideInInspector] int _bottomLeftOffset;
	[SerializeField][HideInInspector] int _bottomRightOffset;

	/// <summary>
	/// Setters clamp to -1..1; SetData writes the backing fields directly, taking loaded values as
	/// stored.
	/// </summary>
	public int topLeftOffset { get { return _topLeftOffset; } set { _topLeftOffset = Mathf.Clamp(value, -1, 1); } }
	public int topRightOffset { get { return _topRightOffset; } set { _topRightOffset = Mathf.Clamp(value, -1, 1); } }
	public int bottomLeftOffset { get { return _bottomLeftOffset; } set { _bottomLeftOffset = Mathf.Clamp(value, -1, 1); } }
	public int bottomRightOffset { get { return _bottomRightOffset; } set { _bottomRightOffset = Mathf.Clamp(value, -1, 1); } }
	
	/// <summary>
	/// Scratch state for one merge, recreated by GenerateCompositeCollision before AddVertex reads
	/// it.
	/// </summary>
	static List<Vector3> compositeVerts;
	static List<int> compositeTris;
	static Dictionary<string, int> compositeVertIndices;
	static Dictionary<string, Quad> compositeEndTriangles;
	static List<int> removedTriangles;


	/// <summary>
	/// Start positions in compositeTris of an end face's two triangles, three entries apart.
	/// </summary>
	struct Quad
		{
		public int triOne;
		public int triTwo;
		public Quad(int t1, int t2)
			{
			triOne = t1;
			triTwo = t2;
			}
		}

	public static void GenerateCompositeCollision()
		{
		Object[] objs = FindObjectsOfType(typeof(Platform));

		List<MeshCollider> allColliders = new List<MeshCollider>();

		//remove them and store
		for (int i = 0; i < objs.Length; i++)
			{
			Platform platform = objs[i] as Platform;
			MeshCollider collider = platform.GetComponent<MeshCollider>();
			if (collider)
				{
				allColliders.Add(collider);
				// Destroy takes effect after the frame's update, so the stored colliders can still
				// be read below.
				Destroy(collider);
				}
			}

		if (allColliders.Count == 0)
			return;

		compositeVerts = new List<Vector3>();
		compositeTris = new List<int>();
		compositeVertIndices = new Dictionary<string, int>();
		compositeEndTriangles = new Dictionary<string, Quad>();

		removedTriangles = new List<int>();

		//iterate over the colliders
		foreach (MeshCollider collider in allColliders)
			{
			Mesh colliderMesh = collider.sharedMesh;
			Transform transform = collider.transform;

			Vector3 v1, v2, v3, v4;
			
			//check the end triangles
			v1 = transform.TransformPoint(colliderMesh.vertices[2]);
			v2 = transform.TransformPoint(colliderMesh.vertices[3]);
			v3 = transform.TransformPoint(colliderMesh.vertices[6]);
			v4 = transform.TransformPoint(colliderMesh.vertices[7]);

			// skipFirst true means this face is kept; when another platform already recorded a
			// face at the same centre, both go: the earlier one through removedTriangles, this one
			// by skipping its triangles below.
			bool skipFirst = true;
			string key = VectorUtils.Round((v1 + v2 + v3 + v4) / 4, 2).ToString();
			if (!compositeEndTriangles.ContainsKey(key))
				compositeEndTriangles.Add(key, new Quad(compositeTris.Count, compositeTris.Count + 3));
			else
				{
				Quad quad = compositeEndTriangles[key];
				removedTriangles.Add(quad.triOne);
				removedTriangles.Add(quad.triTwo);
				skipFirst = false;
				}

			v1 = transform.TransformPoint(colliderMesh.vertices[0]);
			v2 = transform.TransformPoint(colliderMesh.vertices[1]);
			v3 = transform.TransformPoint(colliderMesh.vertices[4]);
			v4 = transform.TransformPoint(colliderMesh.vertices[5]);

			bool skipSecond = true;
			key = VectorUtils.Round((v1 + v2 + v3 + v4) / 4, 2).ToString();
			if (!compositeEndTriangles.ContainsKey(key))
				{
				// A kept +x face takes the first six indices, so with Count 36 the -x face starts
				// at 42 and 45, otherwise at 36 and 39.
				if (skipFirst)
					compositeEndTriangles.Add(key, new Quad(compositeTris.Count + 6, compositeTris.Count + 9));
				else
					compositeEndTriangles.Add(key, new Quad(compositeTris.Count, compositeTris.Count + 3));
				}
			else
				{
				Quad quad = compositeEndTriangles[key];
				removedTriangles.Add(quad.triOne);
				removedTriangles.Add(quad.triTwo);
				skipSecond = false;
				}


			//iterate over the triangles
			for (int i = 0; i < colliderMesh.triangles.Length / 3; i++)
				{
				if (i < 2 && !skipFirst)
					continue;
				if (i < 4 && i >= 2 && !skipSecond)
					continue;

				v1 = colliderMesh.vertices[colliderMesh.triangles[i * 3]];
				v2 = colliderMesh.vertices[colliderMesh.triangles[i * 3 + 1]];
				v3 = colliderMesh.vertices[colliderMesh.triangles[i * 3 + 2]];

				v1 = transform.TransformPoint(v1);
				v2 = transform.TransformPoint(v2);
				v3 = transform.TransformPoint(v3);

				int i1 = AddVertex(v1);
				int i2 = AddVertex(v2);
				int i3 = AddVertex(v3);

				compositeTris.Add(i1);
				compositeTris.Add(i2);
				compositeTris.Add(i3);
				}

			}

		// Each removal shifts later triangles left by three, so the i-th sorted start is reduced
		// by 3*i: starts 6, 9 and 30 are removed at 6, 6 and 24.
		removedTriangles.Sort();
		for (int i = 0; i < removedTriangles.Count; i++)
			{
			int removeIndex = removedTriangles[i] - i * 3;
			compositeTris.RemoveRange(removeIndex, 3);
			}

		Mesh mesh = new Mesh();
		mesh.vertices = compositeVerts.ToArray();
		mesh.triangles = compositeTris.ToArray();
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		GameObject collision = new GameObject("_compositeCollision");
		MeshCollider meshCollider = collision.AddComponent<MeshCollider>();
		meshCollider.sharedMesh = mesh;
		meshCollider.smoothSphereCollisions = true;
		collision.layer = staticPlatformLayer;
		}

	/// <summary>
	/// Returns the index of a vertex already stored under v rounded to two decimals, or appends v
	/// unrounded; both collections grow together, so count minus one is the new index.
	/// </summary>
	static int AddVertex(Vector3 v, out bool isNew)
		{
		string key = VectorUtils.Round(v, 2).ToString();
		if (compositeVertIndices.ContainsKey(key))
			{
			isNew = false;
			return compositeVertIndices[key];
			}

		compositeVerts.Add(v);
		compositeVertIndices.Add(key, compositeVerts.Count - 1);
		isNew = true;
		return compositeVertIndices.Count - 1;
		}

	static int AddVertex(Vector3 v)
		{
		string key = VectorUtils.Round(v, 2).ToString();
		if (compositeVertIndices.ContainsKey(key))
			return compositeVertIndices[key];

		compositeVerts.Add(v);
		compositeVertIndices.Add(key, compositeVerts.Count - 1);
		return compositeVertIndices.Count - 1;
		}

	/// <summary>
	/// Two triangles per box face over CreateCollisionMesh's eight vertices; the first four are the
	/// +x and -x end faces that GenerateCompositeCollision looks for.
	/// </summary>
	static int[] triangles = new int[] 
		{
		2, 3, 6, 
		6, 3, 7,
		4, 1, 0,
		5, 1, 4,
		0, 2, 4,
		4, 2, 6,
		3, 1, 7,
		7, 1, 5,
		1, 3, 0,
		0, 3, 2,
		4, 6, 5,
		5, 6, 7
		};

	void Awake()
		{
		}

	/// <summary>
	/// Two units go to the end pieces; the rest is filled greedily with 4x, then 2x, then 1x, each
	/// only if its prefab is set: width 9 leaves 7, giving one of each. A remainder no set prefab
	/// can take stays empty.
	/// </summary>
	void DetermineSegments()
		{
		int evenOnly = width - 2;

		_amount4x = 0;
		_amount2x = 0;
		_amount1x = 0;
		if (segment4x)
			{
			_amount4x = Mathf.FloorToInt(evenOnly / 4);
			evenOnly -= _amount4x * 4;
			}
		if (segment2x)
			{
			_amount2x = Mathf.FloorToInt(evenOnly / 2);
			evenOnly -= _amount2x * 2;
			}
		if (segment1x)
			_amount1x = evenOnly;
		}

	void FillPlatform()
		{
		// 0 when facing world right, 0.375 at 90 degrees, 0.75 when opposite.
		float noisyZ = _maxZOffset * (Vector3.Angle(Vector3.right, transform.right) / 180.0f);

		Vector3 pos;
		// pos holds piece centres from the left edge; each step adds half the last piece and half
		// the next, and the corrections apply even to empty groups. Width 9 with one of each gives
		// -4, -3, -1.5, 1.5 and 4.
		pos = new Vector3(-width * 0.5f, 0.0f, noisyZ);
		pos.x += 0.5f;
		
		GameObject segment;
		Transform t;
		
		segment = Instantiate(endSegmentL) as GameObject;
		t = segment.transform;
		t.parent = transform;
		t.localPosition = pos;
		t.localRotation = Quaternion.identity;
		segment.layer = staticPlatformLayer;
		
		for (int i = 0; i < _amount1x; i++)
			{
			pos.x += 1;
			segment = Instantiate(segment1x) as GameObject;
			t = segment.transform;
			t.parent = transform;
			t.localPosition = pos;
			t.localRotation = Quaternion.identity;
			segment.layer = staticPlatformLayer;
			}
		pos.x -= 0.5f;

		for (int i = 0; i < _amount2x; i++)
			{
			pos.x += 2;
			segment = Instantiate(segment2x) as GameObject;
			t = segment.transform;
			t.parent = transform;
			t.localPosition = pos;
			t.localRotation = Quaternion.identity;
			segment.layer = staticPlatformLayer;
			}
		pos.x -= 1;

		for (int i = 0; i < _amount4x; i++)
			{
			pos.x += 4;
			segment = Instantiate(segment4x) as GameObject;
			t = segment.transform;
			t.parent = transform;
			t.localPosition = pos;
			t.localRotation = Quaternion.identity;
			segment.layer = staticPlatformLayer;
			}
		pos.x += 2.5f;
		
		segment = Instantiate(endSegmentR) as GameObject;
		t = segment.transform;
		t.parent = transform;
		t.localPosition = pos;
		t.localRotation = Quaternion.identity;
		segment.layer = staticPlatformLayer;
		}


	public override System.Collections.Generic.Dictionary<string, object> GetSaveData()
		{
		Dictionary<string, object> h = base.GetSaveData();
		// Width is the floored x scale; segment counts are recomputed from it on every save.
		width = Mathf.FloorToInt(transform.localScale.x);
		DetermineSegments();
		h.Add(idWidth, width);
		h.Add(idAmount4x, _amount4x);
		h.Add(idAmount2x, _amount2x);
		h.Add(idAmount1x, _amount1x);

		h.Add(idtopLeftOffset, _topLeftOffset);
		h.Add(idtopRightOffset, _topRightOffset);
		h.Add(idbottomLeftOffset, _bottomLeftOffset);
		h.Add(idbottomRightOffset, _bottomRightOffset);

		h.Add(idCastShadows, castShadows ? 1 : 0);

		return h;
		}

	public override void SetData(Dictionary<string, object> h)
		{
		base.SetData(h);
		width = GetInt(h, idWidth);

		_amount4x = GetInt(h, idAmount4x);
		_amount2x = GetInt(h, idAmount2x);
		_amount1x = GetInt(h, idAmount1x);

		_topLeftOffset = GetInt(h, idtopLeftOffset);
		_topRightOffset = GetInt(h, idtopRightOffset);
		_bottomLeftOffset = GetInt(h, idbottomLeftOffset);
		_bottomRightOffset = GetInt(h, idbottomRightOffset);

		if (h.ContainsKey(idCastShadows))
			castShadows = GetBool(h, idCastShadows);

		// Resetting scale afterwards keeps the width-sized collider and the pieces from being
		// stretched again by the old x scale.
		SetupCollision();

		transform.localScale = Vector3.one;
		FillPlatform();
		}

	void SetupCollision()
		{
		BoxCollider bc = GetComponent<BoxCollider>();

		if (_topLeftOffset == 0 
			&& _topRightOffset == 0
			&& _bottomLeftOffset == 0
			&& _bottomRightOffset == 0)
			{
			if (!bc)
				bc = gameObject.AddComponent<BoxCollider>();
			
			bc.size = new Vector3(width, height, 4);
			}
		else
			{
			// These mesh colliders are what GenerateCompositeCollision later merges.
			if (bc)
				Destroy(bc);

			Mesh mesh = CreateCollisionMesh(new Vector3(width, height, 4));
			MeshCollider mc = gameObject.AddComponent<MeshCollider>();
			mc.sharedMesh = mesh;
			mc.convex = true;
			mc.smoothSphereCollisions = true;
			}
		}

	Mesh CreateCollisionMesh(Vector3 size)	
		{
		Mesh mesh = new Mesh();

		// Halved to corner coordinates; each corner then moves along x by its offset, so width 6
		// with topLeftOffset 1 puts the top-left edge at -2, not -3. Indices 0-3 are the top and
		// 4-7 the bottom, even ones at -z.
		size *= 0.5f;

		Vector3[] verts = new Vector3[8] 
		{
		new Vector3(-size.x + topLeftOffset, size.y, -size.z), 
		new Vector3(-size.x + topLeftOffset, size.y, size.z), 
		new Vector3(size.x + topRightOffset, size.y, -size.z), 
		new Vector3(size.x + topRightOffset, size.y, size.z),
		new Vector3(-size.x + bottomLeftOffset, -size.y, -size.z), 
		new Vector3(-size.x + bottomLeftOffset,  -size.y, size.z),
		new Vector3(size.x + bottomRightOffset,  -size.y, -size.z),
		new Vector3(size.x + bottomRightOffset,  -size.y, size.z)
		};
		mesh.vertices = verts;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		return mesh;
		}


	}
