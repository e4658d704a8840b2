// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and their enums (Unity 4 API), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear }
	public enum TextureFormat { ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

	public class Texture : Object
	{
		protected int w, h;
		public FilterMode filterMode = FilterMode.Bilinear;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	// Keeps a real pixel array.
	public class Texture2D : Texture
	{
		Color[] px;
		public TextureFormat format;

		Texture2D() : this(1, 1) { }
		/// <summary>
		/// mipmap is ignored and only one level of pixels is kept, while Unity builds a mip chain
		/// when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipmap = true) { this.format = format; w = width; h = height; px = new Color[Mathf.Max(0, width * height)]; }

		public void SetPixels(Color[] colors) { System.Array.Copy(colors, px, Mathf.Min(colors.Length, px.Length)); }
		/// <summary>
		/// Empty here, while Unity uploads the pixels to the GPU and, with makeNoLongerReadable
		/// true, drops the readable copy.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		bool free;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { w = width; h = height; this.depth = depth; this.format = format; }

		// Released temporaries are handed out again for the same shape.
		public static RenderTexture GetTemporary(int width, int height, int depth = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			RenderTexture t = pool.Find(r => r != null && r.free && r.w == width && r.h == height && r.depth == depth && r.format == format);
			if (t == null) pool.Add(t = new RenderTexture(width, height, depth, format));
			t.free = false;
			return t;
		}
		public static void ReleaseTemporary(RenderTexture t) { if (t != null) t.free = true; }
		public void SetGlobalShaderProperty(string name) { Shader.SetGlobalTexture(name, this); }
	}
}
