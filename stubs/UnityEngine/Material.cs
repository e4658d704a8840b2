// Stand-in for UnityEngine's Material (Unity 4 API): keeps the values set so they can be read back, written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> props = new Dictionary<string, object>();

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) { return Shader.Get(props, n, Color.white); }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public Texture GetTexture(string n) { return Shader.Get<Texture>(props, n, null); }
		public void SetTextureOffset(string n, Vector2 v) { props[n + "@offset"] = v; }
	}
}
