// Stand-in for UnityEngine's Resources (Unity 4 API), written for this project's scripts: reads <app>/Resources (prefab and asset JSON, text, blank art).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] s_Order = { ".prefab", ".asset", ".txt", ".json", ".xml", ".bytes" };
		static readonly JsonDocumentOptions s_Json = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		internal static void Clear() { s_Cache.Clear(); }

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool blank = Array.IndexOf(s_Order, ext) < 0;
			Type make = blank ? BlankType(ext, type) : null;
			if (blank && make == null) return null;
			string key = blank ? path + "|" + make.FullName : path;
			Object o;
			if (!s_Cache.TryGetValue(key, out o))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (ext == ".prefab") return Fit(LoadPrefab(file, key, name), type);
				o = ext == ".asset" ? LoadAsset(file, type, name) : blank ? Blank(make) : new TextAsset(File.ReadAllBytes(file));
				if (o == null) return null;
				o.name = name;
				o.MarkAsset();
				s_Cache[key] = o;
			}
			return Fit(o, type);
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.Find(type, true); }
		/// <summary>
		/// Does nothing in this stub, while Unity frees assets that nothing references any more.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		static Object Fit(Object o, Type type)
		{
			if (type == null || type.IsInstanceOfType(o)) return o;
			return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}

		// The file for a path without extension (names compared ignoring case), prefab first.
		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full), best = null;
			if (!Directory.Exists(dir)) return null;
			int bestRank = int.MaxValue;
			foreach (string f in Directory.GetFiles(dir))
			{
				string e = Path.GetExtension(f).ToLowerInvariant();
				if (e == ".meta" || !string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)) continue;
				int rank = Array.IndexOf(s_Order, e);
				if (rank < 0) rank = s_Order.Length;
				if (rank < bestRank) { best = f; bestRank = rank; }
			}
			return best;
		}

		// Art and sound files become blank objects: the file kind's type unless the caller asks for another.
		static Type BlankType(string ext, Type requested)
		{
			string n;
			switch (ext)
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".gif": case ".bmp": case ".tif": case ".exr": n = "Texture2D"; break;
				case ".mat": n = "Material"; break;
				case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": n = "AudioClip"; break;
				case ".anim": n = "AnimationClip"; break;
				case ".physicmaterial": n = "PhysicMaterial"; break;
				default: n = null; break;
			}
			Type byExt = n == null ? null : Serialization.FindType("UnityEngine." + n);
			if (byExt != null && (requested == null || requested.IsAssignableFrom(byExt))) return byExt;
			return requested != null && !requested.IsAbstract && requested != typeof(Object) ? requested : null;
		}

		static Object Blank(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null) return (Object)Activator.CreateInstance(t, true);
			// Else the first public constructor that accepts default arguments.
			foreach (ConstructorInfo c in t.GetConstructors())
			{
				try { return (Object)c.Invoke(Array.ConvertAll(c.GetParameters(), p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)); }
				catch (TargetInvocationException) { }
			}
			return null;
		}

		static ScriptableObject LoadAsset(string file, Type type, string name)
		{
			// Reads .asset files as JSON, with an optional "type" naming the class; Unity's own
			// .asset files are serialized YAML or binary data, which this stub cannot read.
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), s_Json))
			{
				JsonElement tn;
				Type t = doc.RootElement.TryGetProperty("type", out tn) ? Serialization.FindType(tn.GetString()) : type;
				if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogError("Resources: no ScriptableObject type for " + file); return null; }
				ScriptableObject so = (ScriptableObject)Serialization.New(t);
				so.name = name;
				Fill(so, doc.RootElement, null);
				so.Enable();
				return so;
			}
		}

		// The template is cached before its fields are read, so a prefab may refer to itself.
		static GameObject LoadPrefab(string file, string key, string name)
		{
			// Reads prefabs as JSON trees (name, layer, tag, active, position, rotation, scale,
			// components, children), not Unity's own serialized prefab files.
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), s_Json))
			{
				List<KeyValuePair<object, JsonElement>> fills = new List<KeyValuePair<object, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, fills, name);
				s_Cache[key] = root;
				foreach (KeyValuePair<object, JsonElement> f in fills) Fill(f.Key, f.Value, root);
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> fills, string name)
		{
			JsonElement v;
			GameObject g = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : name);
			g.MakeAsset();
			if (e.TryGetProperty("layer", out v)) g.layer = v.GetInt32();
			if (e.TryGetProperty("tag", out v)) g.tag = v.GetString();
			if (e.TryGetProperty("active", out v)) g.m_ActiveSelf = v.GetBoolean();
			Transform t = g.transform;
			if (parent != null) t.AttachTo(parent);
			if (e.TryGetProperty("position", out v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), null);
			if (e.TryGetProperty("rotation", out v)) t.localRotation = (Quaternion)Value(v, typeof(Quaternion), null);
			if (e.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
			{
				List<Component> claimed = new List<Component>();
				foreach (JsonElement c in v.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type ct = Serialization.FindType(typeName);
					if (ct == null || !typeof(Component).IsAssignableFrom(ct)) { Debug.LogWarning("Resources: unknown component " + typeName + " in " + g.name); continue; }
					// Reuses a component RequireComponent already added.
					Component comp = g.m_Components.Find(x => x.GetType() == ct && !claimed.Contains(x)) ?? g.AddComponent(ct);
					claimed.Add(comp);
					fills.Add(new KeyValuePair<object, JsonElement>(comp, c));
				}
			}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, t, fills, "GameObject");
			return g;
		}

		// Fields by name (serialized ones of game types; for stand-ins any field or writable property).
		static void Fill(object target, JsonElement obj, GameObject root)
		{
			Type t = target.GetType();
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				if (p.Name == "type") continue;
				if (p.Name == "enabled" && target is Behaviour b) { b.m_Enabled = p.Value.GetBoolean(); continue; }
				PropertyInfo pi = Array.Find(t.GetProperties(BindingFlags.Instance | BindingFlags.Public),
					x => x.Name == p.Name && x.CanWrite && x.GetIndexParameters().Length == 0 && Serialization.IsStub(x.DeclaringType));
				FieldInfo f = Array.Find(Serialization.Fields(t), x => x.Name == p.Name);
				if (pi != null) pi.SetValue(target, Value(p.Value, pi.PropertyType, root));
				else if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root));
				else Debug.LogWarning("Resources: " + t.Name + " has no field " + p.Name);
			}
		}

		static object Value(JsonElement v, Type t, GameObject root)
		{
			JsonElement r;
			switch (v.ValueKind)
			{
				case JsonValueKind.Null:
					return t.IsValueType ? Activator.CreateInstance(t) : null;
				case JsonValueKind.True:
				case JsonValueKind.False:
					return v.GetBoolean();
				case JsonValueKind.String:
					if (t.IsEnum) return Enum.Parse(t, v.GetString(), true);
					return t == typeof(string) || t == typeof(object) ? v.GetString() : Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
				case JsonValueKind.Number:
					if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
					if (t == typeof(bool)) return v.GetDouble() != 0;
					MethodInfo op = t.IsPrimitive ? null : t.GetMethod("op_Implicit", new[] { typeof(int) });
					if (op != null && op.ReturnType == t) return op.Invoke(null, new object[] { v.GetInt32() });
					return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
				case JsonValueKind.Array:
					if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					{
						Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
						IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
						foreach (JsonElement x in v.EnumerateArray()) list.Add(Value(x, et, root));
						if (!t.IsArray) return list;
						Array a = Array.CreateInstance(et, list.Count);
						list.CopyTo(a, 0);
						return a;
					}
					float[] n = new float[4];
					int i = 0;
					foreach (JsonElement x in v.EnumerateArray()) if (i < 4) n[i++] = x.GetSingle();
					if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
					if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
					if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
					if (t == typeof(Quaternion)) return i == 3 ? Quaternion.Euler(n[0], n[1], n[2]) : new Quaternion(n[0], n[1], n[2], n[3]);
					if (t == typeof(Color)) return new Color(n[0], n[1], n[2], i > 3 ? n[3] : 1f);
					if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
					break;
				case JsonValueKind.Object:
					if (v.TryGetProperty("ref", out r)) return Ref(root, r.GetString(), t);
					if (v.TryGetProperty("asset", out r)) return Load(r.GetString(), t == typeof(Object) ? null : t);
					object o = Serialization.New(t);
					Fill(o, v, root);
					return o;
			}
			throw new FormatException("Resources: can't read " + v.GetRawText() + " as " + t.Name);
		}

		// An object of this prefab by path from its root ("" = the root), as the field's type.
		static object Ref(GameObject root, string path, Type t)
		{
			Transform tr = root == null ? null : path == "" ? root.transform : root.transform.Find(path);
			if (tr == null) { Debug.LogWarning("Resources: no object '" + path + "' in " + (root == null ? "asset" : root.name)); return null; }
			if (t == typeof(GameObject) || t == typeof(Object)) return tr.gameObject;
			return typeof(Component).IsAssignableFrom(t) ? tr.GetComponent(t) : null;
		}
	}
}
