// Stand-in for Unity's serialization as Instantiate and Resources use it: which fields count, deep copies with remapped references, type lookup by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		const BindingFlags AllFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly; }
		static bool IsSystem(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }
		static bool IsSerializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		// Fields Unity serializes for game types (public or [SerializeField]); all instance fields for stand-ins.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (s_Fields.TryGetValue(type, out found)) return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AllFields))
					if (IsStub(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType, true)) list.Add(f);
			return s_Fields[type] = list.ToArray();
		}

		static bool Serializable(Type t, bool collection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return collection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType) return collection && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], false);
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return IsSerializable(t) && !t.IsAbstract && !IsSystem(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static object New(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		// Objects inside the copied hierarchy map to their copies; containers and serializable classes are copied.
		static object Copy(object v, Dictionary<object, object> map)
		{
			// Null stays null here, while Unity's serializer gives a null field of a serializable
			// class a new instance.
			if (v == null) return null;
			object done;
			if (v is Object) return map.TryGetValue(v, out done) ? done : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
			if (t.IsValueType && (t.Namespace == "UnityEngine" || IsSystem(t))) return v;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = r;
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
			{
				object r = Activator.CreateInstance(t);
				map[v] = r;
				if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)r)[Copy(e.Key, map)] = Copy(e.Value, map);
				else foreach (object e in (IList)v) ((IList)r).Add(Copy(e, map));
				return r;
			}
			if (!IsStub(t) && !(IsSerializable(t) && !IsSystem(t))) return v;
			object n = New(t);
			// Keeps shared instances shared in the copy and stops cycles, while Unity's serializer
			// copies plain serializable classes by value, so two fields that share one instance
			// get separate copies.
			if (!t.IsValueType) map[v] = n;
			CopyFields(v, n, map);
			return n;
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component c ? c.gameObject : null);
			if (src == null)
			{
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (!place && src.transform.m_Parent != null) { place = true; position = src.transform.position; rotation = src.transform.rotation; }
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(src, null, map, sources);
			foreach (Component s in sources)
			{
				CopyFields(s, map[s], map);
				if (s is Behaviour b) ((Behaviour)map[s]).m_Enabled = b.m_Enabled;
			}
			root.name = src.name + "(Clone)";
			if (place) { root.transform.position = position; root.transform.rotation = rotation; }
			if (root.activeInHierarchy) root.ActivationChanged(true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject g = new GameObject(src.name);
			g.layer = src.layer;
			g.tag = src.tag;
			g.m_ActiveSelf = src.m_ActiveSelf;
			Transform st = src.transform, t = g.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.AttachTo(parent);
			map[src] = g;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component d = (Component)New(c.GetType());
				g.Attach(d);
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform ch in st.m_Children) CloneTree(ch.gameObject, t, map, sources);
			return g;
		}

		// A UnityEngine.Object type by full or short name, in the game, the stand-ins or any assembly built on them.
		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			try { Assembly.Load("Game"); } catch (Exception) { }
			string stubs = typeof(Object).Assembly.GetName().Name;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic || a != typeof(Object).Assembly && Array.TrueForAll(a.GetReferencedAssemblies(), r => r.Name != stubs)) continue;
				Type t = a.GetType(name);
				if (t != null && typeof(Object).IsAssignableFrom(t)) return s_Types[name] = t;
				foreach (Type x in a.GetTypes())
					if (x.Name == name && typeof(Object).IsAssignableFrom(x)) found = found ?? x;
			}
			if (found != null) s_Types[name] = found;
			return found;
		}
	}
}
