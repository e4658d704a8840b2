/*
 * Links a horizontally scrolling theme list to a parallax layer, a vertical offset and a
 * background colour. Start keeps only non-null active children and takes the last one's x as the
 * scroll range; LateUpdate then blends between the two children either side of the scroll
 * position.
 */
using UnityEngine;
using System.Collections;

public class ThemeSelectPanel : MonoBehaviour
{
	public Transform scrollPanel;
	public ScrollPanelCenter panelCenter;
	public Transform parallax;
	public Material backgroundMaterial;
	public Color[] backgroundColors;
	public float parallaxRange;
	
	Transform _transform;
	float _maxScrollRange;
	
	void Start()
	{
		_transform = transform;
		ArrayList childList = new ArrayList(panelCenter.children.Length);
		for(int i=0;i<panelCenter.children.Length;i++)
		{
			if(panelCenter.children[i] != null && panelCenter.children[i].gameObject.activeInHierarchy)
			{
				childList.Add(panelCenter.children[i]);
			}
		}
		panelCenter.children = (Transform[])childList.ToArray(typeof(Transform));
		_maxScrollRange = panelCenter.children[panelCenter.children.Length-1].localPosition.x;
	}
	
	void LateUpdate()
	{
		// perc runs from -0.5 to 0.5 over the range; children at x 0, 400, 800 scrolled to -200
		// give -0.25.
		float perc = Mathf.Abs(scrollPanel.localPosition.x) / _maxScrollRange - 0.5f;
		Vector3 pos = parallax.localPosition;
		pos.x = perc * parallaxRange;
		parallax.localPosition = pos;
		
		int startIndex = panelCenter.selectedIndex;
		float localOffset = scrollPanel.localPosition.x + panelCenter.children[startIndex].localPosition.x;
		// The neighbour lies toward the side the panel has scrolled; in that example, from child 0
		// the offset -200 points to child 1.
		int endIndex = startIndex + (int)Mathf.Sign(-localOffset);
		if(endIndex < 0 || endIndex >= panelCenter.children.Length)
		{
			//at the end, set background to selected and exit
			Vector3 newPos = _transform.localPosition;
			newPos.y = -panelCenter.children[startIndex].localPosition.y;
			_transform.localPosition = newPos;
			backgroundMaterial.color = backgroundColors[startIndex];
			return;
		}
		
		//handle a two selection range
		float totalLocalXOffset = Mathf.Abs(panelCenter.children[startIndex].localPosition.x - panelCenter.children[endIndex].localPosition.x);
		// position is how far the blend has gone, capped at 1; 200 of 400 gives 0.5.
		float position = Mathf.Min(Mathf.Abs(localOffset) / totalLocalXOffset, 1);
		
		Vector3 panelPos = _transform.localPosition;
		panelPos.y = -Mathf.Lerp(panelCenter.children[startIndex].localPosition.y, panelCenter.children[endIndex].localPosition.y, position);
		_transform.localPosition = panelPos;
		backgroundMaterial.color = Color.Lerp(backgroundColors[startIndex], backgroundColors[endIndex], position);
	}
}
