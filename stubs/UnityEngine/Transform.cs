// Stand-in for UnityEngine's Transform (Unity 4 API), written for this project's scripts: world = parent TRS * local.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 m_Position, m_Scale = Vector3.one;
		Quaternion m_Rotation = Quaternion.identity;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_Position; } set { m_Position = value; } }
		public Quaternion localRotation { get { return m_Rotation; } set { m_Rotation = value; } }
		public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }
		public Vector3 localEulerAngles { get { return m_Rotation.eulerAngles; } set { m_Rotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_Position : m_Parent.TransformPoint(m_Position); }
			set { m_Position = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_Rotation : m_Parent.rotation * m_Rotation; }
			set { m_Rotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis down the chain, so a rotated child under a
		/// non-uniformly scaled parent gets a plain product, while Unity derives lossyScale from
		/// the full world matrix.
		/// </summary>
		public Vector3 lossyScale { get { return m_Parent == null ? m_Scale : Vector3.Scale(m_Parent.lossyScale, m_Scale); } }

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = m_Position + m_Rotation * Vector3.Scale(m_Scale, p);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			p = Quaternion.Inverse(m_Rotation) * (p - m_Position);
			return new Vector3(Div(p.x, m_Scale.x), Div(p.y, m_Scale.y), Div(p.z, m_Scale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// Local (self) space, as Unity's defaults.
		public void Rotate(Vector3 eulerAngles) { m_Rotation = m_Rotation * Quaternion.Euler(eulerAngles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		// Unity 4 (obsolete): angle in radians about a local axis.
		public void RotateAroundLocal(Vector3 axis, float angle) { m_Rotation = m_Rotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform value, bool worldPositionStays)
		{
			if (ReferenceEquals(value, m_Parent)) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			Detach();
			m_Parent = value;
			if (value != null) value.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				m_Scale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			if (was != gameObject.activeInHierarchy) gameObject.ActivationChanged(!was);
		}
		internal void Detach()
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = null;
		}
		// Parent link without keeping the world placement (building hierarchies).
		internal void AttachTo(Transform p)
		{
			m_Parent = p;
			p.m_Children.Add(this);
		}

		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		/// <summary>
		/// Walks a copy of the child list, so children moved or removed during the loop are still
		/// visited, while Unity's enumerator reads the live list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
		public void DetachChildren() { foreach (Transform t in m_Children.ToArray()) t.parent = null; }

		// A path of child names ("A/B"), inactive children included.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_Children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
	}
}
