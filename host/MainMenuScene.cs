// Builds scene 0, the main menu, in code.
using UnityEngine;

namespace Host
{
	public static class MainMenuScene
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
