// Stand-in for the RageSpline component (vector shapes), written from how this project's scripts call it: values kept, no mesh.
using UnityEngine;

public class RageSpline : MonoBehaviour
{
	public Color fillColor1 = Color.white;
	public Color fillColor2 = Color.white;
	public bool isDirty;

	// Rebuilds the shape's mesh from its settings; here it only takes the changes in.
	public void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics)
	{
		isDirty = false;
	}
}
