// Stand-in for UnityEngine's Camera and its enums (Unity 4 API): real orthographic and perspective projection, written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	/// <summary>
	/// Only None is defined; Unity's enum also has Depth and DepthNormals.
	/// </summary>
	public enum DepthTextureMode { None = 0 }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture;
		public DepthTextureMode depthTextureMode;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float m_Aspect = -1f;

		// Enabled cameras in active objects, by depth.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled) l.Add(c);
				}
				Camera[] a = l.ToArray();
				float[] keys = l.ConvertAll(c => c.depth).ToArray();
				System.Array.Sort(keys, a);
				return a;
			}
		}
		// First enabled camera tagged MainCamera, else the first enabled one.
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all) if (c.gameObject.tag == "MainCamera") return c;
				// With no camera tagged MainCamera this stub falls back to the lowest-depth
				// enabled camera, where Unity returns null.
				return all.Length > 0 ? all[0] : null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }
		int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public Rect pixelRect
		{
			get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); }
			set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
		}
		public int pixelWidth { get { return Mathf.Max(1, (int)pixelRect.width); } }
		public int pixelHeight { get { return Mathf.Max(1, (int)pixelRect.height); } }

		// Camera space is right-handed and looks down -z (the transform's scale is ignored).
		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}
		public Matrix4x4 projectionMatrix
		{
			get
			{
				float a = aspect;
				return orthographic ? Matrix4x4.Ortho(-orthographicSize * a, orthographicSize * a, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
					: Matrix4x4.Perspective(fieldOfView, a, nearClipPlane, farClipPlane);
			}
		}

		// Half extents of the view at distance z along forward.
		Vector2 HalfSize(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 hs = HalfSize(v.z);
			Vector3 local = new Vector3((v.x * 2f - 1f) * hs.x, (v.y * 2f - 1f) * hs.y, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 hs = HalfSize(l.z);
			return new Vector3((l.x / hs.x + 1f) * 0.5f, (l.y / hs.y + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		// From the near plane, away from the camera.
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }

		/// <summary>
		/// Both render calls do nothing in this stub, where Unity draws the camera's view on
		/// demand.
		/// </summary>
		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }
		// Settings, place and layer of the other camera.
		public void CopyFrom(Camera other)
		{
			orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask;
			clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; targetTexture = other.targetTexture;
			depthTextureMode = other.depthTextureMode; rect = other.rect; m_Aspect = other.m_Aspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}
	}
}
