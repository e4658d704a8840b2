// Stand-in for NGUI's UIGrid, UIRoot, UIDraggablePanel and UIScrollBar, written from how this project's scripts call them.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;

	void Start()
	{
		Reposition();
	}

	// Lays the active children in cells from the grid's origin, rightward and downward, wrapping after maxPerLine (0: one line).
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? along : across, y = arrangement == Arrangement.Horizontal ? across : along;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}
}

public class UIRoot : MonoBehaviour
{
	int mHeight = 720;

	// Scales the UI so that manualHeight pixels span two world units (an orthographic camera of size 1).
	public int manualHeight
	{
		get { return mHeight; }
		set { mHeight = value; Awake(); }
	}

	void Awake()
	{
		transform.localScale = Vector3.one * (2f / mHeight);
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
	float mValue = -1f;

	// The scroll bar and the panel follow each other: 0 shows the first child, 1 the last (children laid out along x).
	void LateUpdate()
	{
		if (horizontalScrollBar == null || transform.childCount < 2)
		{
			return;
		}
		float first = transform.GetChild(0).localPosition.x, range = transform.GetChild(transform.childCount - 1).localPosition.x - first;
		Vector3 p = transform.localPosition;
		if (mValue >= 0f && horizontalScrollBar.scrollValue != mValue)
		{
			p.x = -(first + horizontalScrollBar.scrollValue * range);
			transform.localPosition = p;
		}
		else
		{
			horizontalScrollBar.scrollValue = (-p.x - first) / range;
		}
		mValue = horizontalScrollBar.scrollValue;
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;

	public float scrollValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
