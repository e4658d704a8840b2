/*
 * Holds a ramp profile as control points in the XY plane, saves and restores them through the
 * level save dictionary, and turns them into a rendered mesh and a collision mesh. SetData
 * rebuilds _points from the count key and the per-axis keys that GetSaveData writes, and then
 * generates both meshes. Both generators sample the path through the points with
 * iTween.PointOnPath and overwrite z, so the profile is extruded from -_depth to +_depth. Each
 * generated mesh is added to this object on a new component.
 */
using System.Collections.Generic;

using UnityEngine;

public class SnowRamp : LevelSaveable {
	#region Constants
	/// <summary>
	/// The count is stored under this key, and each coordinate under "p" plus the index plus the
	/// axis, so point 2's y goes under "p2y".
	/// </summary>
	protected const string idPointsLength = "pL";
	protected const string idPointBase = "p";
	#endregion

	#region Member Variables
	/// <summary>
	/// Each control point adds this many path samples to a row, and every row holds points*3+2
	/// vertices.
	/// </summary>
	private const int _tesselation = 3;
	private const float _depth = 1.25f;
	private const float _lipDepth = 0.75f;

	/// <summary>
	/// These are the defaults when no save data is applied: five points along y=5 from x=-5 to x=5.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private Vector3[] _points = new Vector3[] {
		new Vector3(-5, 5, 0),
		new Vector3(-2.5f, 5, 0),
		new Vector3(0, 5, 0),
		new Vector3(2.5f, 5, 0),
		new Vector3(5f, 5, 0)
	};

	public Material material;
	public Color color1;
	public Color color2;
	#endregion

	#region Interface

	/// <summary>
	/// Returns the array itself, so writing to its elements changes _points directly.
	/// </summary>
	public Vector3[] points {
		get {
			return _points;
		}
	}
	#endregion

	#region Serilization API
	public override Dictionary<string, object> GetSaveData () {
		Dictionary<string, object> save = base.GetSaveData();

		// SetData reads the count back first and uses it to size the array before it reads the
		// per-point keys.
		save.Add(idPointsLength, _points.Length);
		for(int i = 0; i < _points.Length; ++i) {
			save.Add(idPointBase + i + "x", _points[i].x);
			save.Add(idPointBase + i + "y", _points[i].y);
			save.Add(idPointBase + i + "z", _points[i].z);
		}

		return save;
	}

	public override void SetData (Dictionary<string, object> h) {
		base.SetData(h);

		_points = new Vector3[GetInt(h, idPointsLength)];
		for(int i = 0; i < _points.Length; ++i) {
			Vector3 point;
			point.x = GetFloat(h, idPointBase + i + "x");
			point.y = GetFloat(h, idPointBase + i + "y");
			point.z = GetFloat(h, idPointBase + i + "z");
			_points[i] = point;
		}
		
		// Both generators read _points, so they run only after every point has been restored.
		GenerateDisplayMesh();
		GenerateCollisionMesh();
	}
	#endregion

	#region Mesh Generation
	private void GenerateDisplayMesh() {
		// With five points each row holds 17 vertices. There are four rows: front top, lip, floor
		// at y=0 and back top, which gives 68 vertices in all.
		int oneStepCount = (_points.Length*_tesselation)+2;
		int twoStepCount = oneStepCount*2;
		int vertexCount = twoStepCount+oneStepCount;
		Vector3[] vertices = new Vector3[vertexCount+oneStepCount]; // Very top and very bottom row count twice
		Vector2[] uvs = new Vector2[vertices.Length];
		Color[] colors = new Color[vertices.Length];

		int segmentsOnLength = 8;
		int segmentsOnHeight = _points.Length-1;
		// With five points this is 8*4 + 32*2 + 16*2 = 128 triangles, or 384 indices.
		int triangleCount = (segmentsOnLength*segmentsOnHeight)
			+ ((twoStepCount-2)*2) // Each end requires cap portion, but they share a point with edges
			+ ((oneStepCount-1)*2); // The back and front of the ramp

		int[] triangles = new int[triangleCount*3];

		// Setup Vertices
		float step = 1f/oneStepCount;
		// Rows are filled in order because the lip row reads the top row and the floor row reads
		// the lip row.
		for(int i = 0, max = vertices.Length; i < max; ++i) {
			// groupIndex is the position within a row group, so the extra fourth row reuses the
			// top-row branch with the back depth.
			int groupIndex = i%vertexCount;

			// In a top row the samples sit at step*groupIndex, which is 0, 1/17, and so on up to
			// 15/17 for five points. The last column is set exactly to the last control point.
			// Rows from vertexCount onward get +_depth in z, and the front row gets -_depth.
			if(groupIndex < oneStepCount) {
				Vector3 core;
				if(groupIndex < (oneStepCount-1)) {
					core = iTween.PointOnPath(points, step*groupIndex);
				} else {
					core = _points[_points.Length-1];
				}
				core.z = i >= vertexCount ? _depth : -_depth;
				vertices[i] = core;
			} else if(groupIndex < twoStepCount) {
				// Here index is the same column in the front top row. The two end columns are
				// pushed straight down by _lipDepth, so index+1 never reaches into the lip row.
				// Interior columns are offset by _lipDepth along the negated, normalised PerpXY of
				// the direction to the next top vertex.
				int index = groupIndex-oneStepCount;
				Vector3 outside = vertices[index];
				if(groupIndex == oneStepCount || groupIndex == twoStepCount-1) {
					outside.y -= _lipDepth;
					vertices[i] = outside;
				} else {
					Vector3 lipDirection = -VectorUtils.PerpXY(vertices[index+1]-outside).normalized;
					vertices[i] = outside+(lipDirection*_lipDepth);
				}
			} else {
				// Here index lands in the lip row. The floor vertex keeps that lip vertex's x and
				// z and only drops to y=0.
				int index = groupIndex-oneStepCount;
				Vector3 bottom = vertices[index];
				bottom.y = 0;
				vertices[i] = bottom;
			}
		}

		// Setup Triangles
		int count = oneStepCount-1;
		// Each iteration writes two triangles, joining top columns i and i+1 to the lip row below
		// them.
		for(int i = 0; i < count; ++i) {
			int triangleBase = i*6;

			// Top surface triangles
			triangles[triangleBase] = i;
			triangles[triangleBase+1] = i+oneStepCount+1;
			triangles[triangleBase+2] = i+oneStepCount;

			triangles[triangleBase+3] = i;
			triangles[triangleBase+4] = i+1;
			triangles[triangleBase+5] = i+oneStepCount+1;

		}

		int tempBase = count*6;
		// Joins the lip row to the floor row column by column, in the same two-triangle pattern.
		for(int i = 0; i < count; ++i) {
			int triangleBase = tempBase+(i*6);

			// Outer Bottom surface triangles
			triangles[triangleBase] = i+oneStepCount;
			triangles[triangleBase+1] = i+twoStepCount+1;
			triangles[triangleBase+2] = i+twoStepCount;

			triangles[triangleBase+3] = i+oneStepCount;
			triangles[triangleBase+4] = i+oneStepCount+1;
			triangles[triangleBase+5] = i+twoStepCount+1;
			

		}

		// Surface Triangles, after the bottom ones
		tempBase += count*6;
		// Spans the ramp's width by joining the front top row to the back top row.
		for(int i = 0; i < count; ++i) {
			int triangleBase = tempBase+(i*6);

			// Top surface triangles
			triangles[triangleBase] = i;
			triangles[triangleBase+1] = i+vertexCount;
			triangles[triangleBase+2] = i+vertexCount+1;

			triangles[triangleBase+3] = i;
			triangles[triangleBase+4] = i+vertexCount+1;
			triangles[triangleBase+5] = i+1;

		}

		// Setup UVs and Vertex Colors
		int uvDivider = 1;
		// The u coordinate equals the column within the row because uvDivider is 1, and v is fixed
		// per row. The floor row gets color2 and the other rows get color1.
		for(int i = 0; i < uvs.Length; ++i) {
			if(i < oneStepCount) { // Outer top
				uvs[i] = new Vector2(i*uvDivider, 0.95f);
				colors[i] = color1;
			} else if(i < twoStepCount) { // Outer Lip
				int index = i-oneStepCount;
				uvs[i] = new Vector2(index*uvDivider, 0.1f);
				colors[i] = color1;
			} else if(i < vertexCount) { // Inner Top
				int index = i-twoStepCount;
				uvs[i] = new Vector2(index*uvDivider, 0.1f);
				colors[i] = color2;
			} else { // Bottom
				int index = i-vertexCount;
				uvs[i] = new Vector2(index*uvDivider, _lipDepth);
				colors[i] = color1;
			}
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.colors = colors;
		// Normals are derived from the triangles, so they are computed only after the triangles
		// are assigned.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		// New renderer and filter components are added on each call; existing ones are not looked
		// up.
		gameObject.AddComponent<MeshRenderer>().material = material;
		gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
	}

	private void GenerateCollisionMesh() {
		// With five points each side holds 17 top samples plus 5 floor points, one under each
		// control point, which makes 22 per side and 44 in all. The front side comes first at
		// -_depth, then the back side at +_depth.
		int oneStepCount = (_points.Length*_tesselation)+2;
		int twoStepCount = oneStepCount+_points.Length;
		Vector3[] vertices = new Vector3[twoStepCount*2]; // Very top and very bottom row count twice

		int onRamp = oneStepCount-1;
		// With five points this is 16*2+4 = 36 triangles, or 108 indices. The loop fills 96 of
		// them and the four end triangles fill the last 12.
		int triangleCount = (onRamp*2) // Front and back of the ramp ramp plane
			+4; // The two endcaps;

		int[] triangles = new int[triangleCount*3];

		// Setup Vertices
		float step = 1f/oneStepCount;
		for(int i = 0, max = vertices.Length; i < max; ++i) {
			int groupIndex = i%twoStepCount;

			if(groupIndex < oneStepCount) {
				Vector3 core;
				if(groupIndex < (oneStepCount-1)) {
					core = iTween.PointOnPath(points, step*groupIndex);
				} else {
					core = _points[_points.Length-1];
				}
				core.z = i >= twoStepCount ? _depth : -_depth;
				vertices[i] = core;
			} else {
				// Floor points take each control point's x at y=0, so the floor is coarser than
				// the top.
				Vector3 bottom = _points[groupIndex-oneStepCount];
				float depth = i >= twoStepCount ? _depth : -_depth;
				vertices[i] = new Vector3(bottom.x, 0, depth);
			}
		}

		// Setup Triangles
		int triIndex = 0;
		int count = oneStepCount-1;
		int bottomOffset = count;
		// Each iteration writes two triangles between front and back top samples i and i+1.
		for(int i = 0; i < count; ++i) {
			int triangleBase = triIndex+(i*6);

			// Top surface triangles
			triangles[triangleBase] = i;
			triangles[triangleBase+1] = i+twoStepCount;
			triangles[triangleBase+2] = i+twoStepCount+1;

			triangles[triangleBase+3] = i;
			triangles[triangleBase+4] = i+twoStepCount+1;
			triangles[triangleBase+5] = i+1;
			

		}
		triIndex += bottomOffset*6;

		// Left Cap
		triangles[triIndex] = twoStepCount;
		triangles[triIndex+1] = 0;
		triangles[triIndex+2] = twoStepCount+oneStepCount;

		// Right Cap
		triangles[triIndex+3] = twoStepCount+oneStepCount;
		triangles[triIndex+4] = 0;
		triangles[triIndex+5] = oneStepCount;

		// Ramp Surface Triangles
		triangles[triIndex+6] = oneStepCount-1;
		triangles[triIndex+7] = vertices.Length-1;
		triangles[triIndex+8] = twoStepCount-1;

		triangles[triIndex+9] = vertices.Length-1;
		triangles[triIndex+10] = oneStepCount-1;
		triangles[triIndex+11] = oneStepCount+twoStepCount-1;

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		// Only this collider receives the mesh; nothing renders it.
		gameObject.AddComponent<MeshCollider>().sharedMesh = mesh;
	}
	#endregion
}
