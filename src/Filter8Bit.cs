using UnityEngine;
using System.Collections;

public class Filter8Bit : MonoBehaviour
{
	private RenderTexture _target;
	public int pixelationLevel = 4;
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// Yielding a plain value waits one frame before the camera is copied.
		yield return 2;

		//create a render camera copying this camera
		Camera renderCam = new GameObject("_renderCam").AddComponent<Camera>();
		renderCam.CopyFrom(camera);
		// A child of this camera, so it lasts as long as this camera does (also across scene loads).
		renderCam.transform.parent = transform;
		// Renders before this camera, which draws nothing itself once its mask is cleared.
		renderCam.depth = -10;

		//disable all layers on this camera
		camera.cullingMask = 0;

		//create a target texture for the render camera to draw
		_target = new RenderTexture(Screen.width/pixelationLevel, Screen.height/pixelationLevel, 16, RenderTextureFormat.ARGB32);
		_target.filterMode = FilterMode.Point;

		//apply it to the daughter cam
		renderCam.targetTexture = _target;
	}
	
	void OnRenderImage (RenderTexture source, RenderTexture target)
	{
		// The render camera's low, point-filtered image goes up to the screen.
		if (_target) Graphics.Blit(_target, target);
	}
}
