/*
 * Moves a parallax background and blends the background color as the level panel scrolls. Awake
 * takes the scroll width as cell width times child count.
 */
using UnityEngine;

public class LevelSelectMenu : MonoBehaviour
{
	public UIGrid scrollGrid;
	
	public Transform scrollPanel;
	public Transform parallax;
	
	public Material backgroundMaterial;
	
	public float parallaxRange;
	public Color bgColor_01;
	public Color bgColor_02;
	
	private float _maxScrollRange;
	
	void Awake()
	{
		_maxScrollRange = scrollGrid.cellWidth * scrollGrid.transform.childCount;
	}
	
	void Update()
	{
		// Width 1000 and panel x -250 give progress 0.25.
		var progress = Mathf.Abs(scrollPanel.localPosition.x / _maxScrollRange);
		
		var parallaxPos = parallax.localPosition;
		//The background is .5 units wide, so half it to start with zero.
		parallaxPos.x = (progress - .5f) * - parallaxRange;
		parallax.localPosition = parallaxPos;
		
		backgroundMaterial.color = Color.Lerp(bgColor_01, bgColor_02, progress);
	}
}
