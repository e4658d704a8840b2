// Stand-in for UnityEngine's Mesh, MeshFilter and CombineInstance (Unity 4 API), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		Vector2[] t = new Vector2[0];
		Color[] c = new Color[0];
		List<int[]> subs = new List<int[]> { new int[0] };
		public Bounds bounds;

		// Getters hand out copies, as Unity does.
		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		public Vector3[] vertices { get { return Copy(v); } set { v = Copy(value); RecalculateBounds(); } }
		public Vector2[] uv { get { return Copy(t); } set { t = Copy(value); } }
		public Color[] colors { get { return Copy(c); } set { c = Copy(value); } }
		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
			set { subs = new List<int[]> { Copy(value) }; }
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds(v.Length > 0 ? v[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 p in v) bounds.Encapsulate(p);
		}

		/// <summary>
		/// This stub leaves this empty and keeps no normals, unlike Unity, which computes vertex
		/// normals from the triangles.
		/// </summary>
		public void RecalculateNormals() { }

		public void CombineMeshes(CombineInstance[] parts, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> vs = new List<Vector3>();
			List<Vector2> ts = new List<Vector2>();
			List<Color> cs = new List<Color>();
			List<int[]> ss = new List<int[]>();
			foreach (CombineInstance p in parts)
			{
				if (p.mesh == null) continue;
				Mesh m = p.mesh;
				int[] tri = m.subs[Mathf.Clamp(p.subMeshIndex, 0, m.subs.Count - 1)];
				int[] shifted = new int[tri.Length];
				for (int i = 0; i < tri.Length; i++) shifted[i] = tri[i] + vs.Count;
				ss.Add(shifted);
				foreach (Vector3 x in m.v) vs.Add(useMatrices ? p.transform.MultiplyPoint(x) : x);
				ts.AddRange(m.t);
				cs.AddRange(m.c);
			}
			vertices = vs.ToArray();
			t = ts.Count == v.Length ? ts.ToArray() : new Vector2[0];
			c = cs.Count == v.Length ? cs.ToArray() : new Color[0];
			subs = ss;
			if (mergeSubMeshes || subs.Count == 0) triangles = triangles;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}
}
