// Stand-in for UnityEngine's LayerMask (Unity 4 API), written for this project's scripts.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		// Layer names; Unity's built-in ones, the host may add the game's own.
		public static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { LayerMask m; m.m_Mask = i; return m; }

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] : ""; }
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			return System.Array.IndexOf(Names, name);
		}
	}
}
