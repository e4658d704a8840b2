// Builds scene 1, a level, in code: cameras, managers and the reticle; LevelManager then loads the HUD and the level file.
using UnityEngine;

namespace Host
{
	public static class LevelScene
	{
		// The HUD's layer: its own camera, far off at x 5000 in pixels; its colliders block aiming (ReticleController.noReticleMask).
		const int HudLayer = 15;

		public static void Build()
		{
			// The project's layer collision matrix: shots (10) make their own bounces off walls and platforms (12, 13), pass each other and the dead (9).
			Physics.IgnoreLayerCollision(10, 9);
			Physics.IgnoreLayerCollision(10, 10);
			Physics.IgnoreLayerCollision(10, 12);
			Physics.IgnoreLayerCollision(10, 13);

			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			Camera main = cam.AddComponent<Camera>();
			main.orthographic = true;
			main.orthographicSize = 10f; // the scene's size (3:2); LevelManager sets it by aspect
			main.cullingMask = ~(1 << HudLayer);
			cam.AddComponent<CameraShake>();
			// The aim near an edge (24 px) scrolls the view up to 4 units sideways, 3 up.
			ReticuleCameraScroll scroll = cam.AddComponent<ReticuleCameraScroll>();
			scroll.scrollRate = 8f;
			scroll.edgeDistance = new Vector2(24f, 24f);
			scroll.maximumScrollDistance = new Vector2(4f, 3f);

			// The controller cursor's camera (off without a joystick).
			GameObject input = new GameObject("InputManager");
			input.AddComponent<Camera>().enabled = false;
			input.AddComponent<InputManager>().cursor = new GameObject("Cursor").transform;

			GameObject managers = new GameObject("Managers");
			managers.AddComponent<LevelManager>();
			managers.AddComponent<SFXManager>().sounds = new SoundEffect[0];
			managers.AddComponent<ScoreManager>().scoreDisplay = Resources.Load<RecycleableObject>("UI/ScorePopup");
			managers.AddComponent<DestructionManager>().maxActiveCubes = 20;
			managers.AddComponent<ObjectManager>();
			LightingManager lighting = managers.AddComponent<LightingManager>();
			lighting.blurShader = Shader.Find("Hidden/FastBlur");
			// The depth lit: from the camera (z -10) to past the level files' backdrop (z 25 to 30).
			lighting.cameraStart = -10f;
			lighting.backgroundStart = 20f;
			lighting.backgroundEnd = 35f;
			lighting.ambientLight = new Color(0.6f, 0.6f, 0.7f, 1f);
			lighting.shadowColor = new Color(0.2f, 0.2f, 0.3f, 1f);
			// The sun from the upper left: platforms marked "shadow" cast into the shadow map taken along the object's forward.
			lighting.directionalLighting = true;
			lighting.directionalAngle = new Vector3(0.5f, -1f, 1f);
			lighting.directionalColor = new Color(1f, 0.95f, 0.8f, 1f);
			managers.transform.forward = lighting.directionalAngle;

			// The reticle and the laser preview's line (a template the controller copies per bounce).
			LineRenderer line = new GameObject("Laser").AddComponent<LineRenderer>();
			line.sharedMaterial = new Material(Shader.Find("Laser"));
			GameObject reticle = new GameObject("Reticle");
			reticle.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Reticle"));
			ReticleController rc = new GameObject("ReticleController").AddComponent<ReticleController>();
			rc.reticle = reticle.transform;
			rc.bounceLinePrefab = line;
			rc.bounceLineCount = 3;
		}
	}
}
