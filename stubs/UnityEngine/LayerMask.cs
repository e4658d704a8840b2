// Stand-in for UnityEngine's LayerMask (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.m_Mask = i; return m; }
	}
}
