using UnityEngine;

public class LevelSelectButton : MonoBehaviour
{
	public LevelButton levelButton;
	public int levelStart;
	public ScrollPanelCenter centerOnChild;
	public GameObject clickHandler;
	public string clickMethod;
	public AudioClip clickSound;
	
	private LevelButton[] _buttons;
	
	public void Initialize(Vector2 dimensions, Vector2 center)
	{
		levelButton.gameObject.SetActive(true);
		
		//Create the buttons. Always create 15, unless we're nearing the end of the list.
		var levelCount = 15;
		if(levelStart + levelCount > 100)
			levelCount = 10;
		_buttons = new LevelButton[levelCount];
		
		// Grid origin is the bottom-left corner of the area, with rows stacked upward from it.
		var bottomLeft = new Vector2(-dimensions.x / 2.0f, -dimensions.y / 2.0f) + center;
		
		var cellWidth = dimensions.x / 4.0f;
		var cellHeight = dimensions.y / 2.0f;
		
		//Reposition the buttons by the specified dimensions
		for(var i = 0; i < _buttons.Length; ++i)
		{
			var curLevel = i + levelStart;
			
			int x, y;
			// Buttons 0 to 4 fill the top row (y 2), 5 to 9 the middle, 10 to 14 the bottom;
			// columns step by a quarter of the width, so 5 per row span the full width.
			if(i > 9)
			{
				x = i - 10; y = 0;
			}
			else if(i > 4)
			{
				x = i - 5; y = 1;
			}
			else
			{
				x = i; y = 2;
			}
			
			var localPos = new Vector3(bottomLeft.x + cellWidth * x,bottomLeft.y + cellHeight * y, levelButton.transform.localPosition.z);
			
			//Clone the levelButton, add it to the grid, and set it's offset
			var newLevelButton = Instantiate(levelButton) as LevelButton;
			newLevelButton.Initialize(curLevel);
			newLevelButton.transform.parent = transform;
			newLevelButton.transform.localPosition = localPos; 
			newLevelButton.transform.localScale = levelButton.transform.localScale;
			// The name is the level number, which OnClick sends to the handler as the chosen
			// level.
			newLevelButton.gameObject.name = curLevel.ToString();
			
			//Store the reference for initializing at a later time
			_buttons[i] = newLevelButton;
		}
		
		// The template stays hidden so only the clones are clickable.
		levelButton.gameObject.SetActive(false);
	}
	
	public void ChangeTheme(int newTheme)
	{
		for(var i = 0; i < _buttons.Length; i++)
		{
			_buttons[i].SwitchTheme(newTheme);
		}
	}
	
	void OnClick()
	{
		// Taps only count on the page that is currently centred, so neighbouring pages cannot be
		// hit mid-scroll.
		if(centerOnChild.centeredObject == this.gameObject)
		{
			var pos = InputManager.clickPosition;
			// We're just going to check taps on the buttons.
			Ray ray = Camera.mainCamera.ScreenPointToRay(pos);
			RaycastHit info;
			
			// We've lined the buttons up so that they're always within 0.5 depth, so we just cast straight
			// forward from the camera and only register hits on the button layer mask.
			if (Physics.Raycast(ray, out info, 10f, 1))
			{
				if(clickHandler)
				{
					clickHandler.SendMessage(clickMethod, info.collider.gameObject.name, SendMessageOptions.DontRequireReceiver);
				}
				
				//Play a sound
				NGUITools.PlaySound(clickSound);
			}
		}
	}
}
