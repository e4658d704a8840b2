// Builds scene 1, a level, in code.
using UnityEngine;

namespace Host
{
	public static class LevelScene
	{
		public static void Build()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			cam.AddComponent<Camera>();
		}
	}
}
