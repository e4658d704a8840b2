// Stand-in for NGUI's UIWidget, UILabel and UISprite, written from how this project's scripts call them.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
}

public class UILabel : UIWidget
{
	public string text = "";

	// Font-free size in units of the label's scale: half an em per character of the longest line, one em per line.
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines)
			{
				longest = Math.Max(longest, l.Length);
			}
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
}
