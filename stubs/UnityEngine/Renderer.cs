// Stand-in for UnityEngine's Renderer, MeshRenderer, LineRenderer and TrailRenderer (Unity 4 API): state only, nothing is drawn, written for this project's scripts.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		// Unity gives the renderer its own copy on first use.
		public Material material
		{
			get { if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; } return sharedMaterial; }
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 p) { positions[index] = p; }
	}

	public class TrailRenderer : Renderer { }
}
