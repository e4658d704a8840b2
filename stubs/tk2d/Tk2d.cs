// Stand-in for 2D Toolkit's tk2dBaseSprite, tk2dSprite, tk2dAnimatedSprite and tk2dTextMesh, written from how this project's scripts call them.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// Mesh scale and sprite index: kept as values, nothing is drawn.
	public Vector3 scale = Vector3.one;
	public int spriteId;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
	// Starts the default clip: there are no frames to show here.
	public void Play()
	{
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	// Builds the mesh from text, colour and scale: here the values are already what is shown.
	public void Commit()
	{
	}
}
