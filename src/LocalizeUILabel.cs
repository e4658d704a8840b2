using UnityEngine;

public class LocalizeUILabel : MonoBehaviour
{
	private UILabel label;
	
	public GRLang.langID text; //The text entry in our language file
	public BoxCollider buttonCollider; //Optional box collider, that we resize based on the dimensions of the label.
	
	public bool forceLowerCase;
	public bool forceUpperCase;
	
	/// <summary>
	/// Text and collider are set once at Awake; a later language change does not update them.
	/// </summary>
	void Awake()
	{
		label = gameObject.GetComponent<UILabel>();
		var localizedText = GRLanguage.GetString(text);
		
		// Lower case wins if both flags are set.
		if(forceLowerCase)
			localizedText = localizedText.ToLower();
		else if(forceUpperCase)
			localizedText = localizedText.ToUpper();
		
		label.text = localizedText;
		
		//Optionally resize a box collider to be clickable, around the size of the text label.'
		if(buttonCollider != null)
		{
			Vector3 newColliderSize = new Vector3();
			// The collider size follows the label's text size times its scale, keeping the
			// collider's existing depth.
			newColliderSize.x = label.relativeSize.x * label.transform.localScale.x;
			newColliderSize.y = label.relativeSize.y * label.transform.localScale.y;
			newColliderSize.z = buttonCollider.size.z;
			
			buttonCollider.size = newColliderSize;
			
			Vector3 newColliderCenter = Vector3.zero;
			
			//Since UILabels use a pivot of 0.5, 0.5 by default, adjust the center of the collider to match.
			if(label.pivot == UIWidget.Pivot.Left || label.pivot == UIWidget.Pivot.TopLeft || label.pivot == UIWidget.Pivot.BottomLeft)
				newColliderCenter.x = newColliderSize.x / 2.0f;
			
			if(label.pivot == UIWidget.Pivot.Right || label.pivot == UIWidget.Pivot.TopRight || label.pivot == UIWidget.Pivot.BottomRight)
				newColliderCenter.x = -newColliderSize.x / 2.0f;
			
			// A top pivot means the text extends downward, so the centre moves down by half the
			// height.
			if(label.pivot == UIWidget.Pivot.Top || label.pivot == UIWidget.Pivot.TopRight || label.pivot == UIWidget.Pivot.TopLeft)
				newColliderCenter.y = -newColliderSize.y / 2.0f;
			
			if(label.pivot == UIWidget.Pivot.Bottom || label.pivot == UIWidget.Pivot.BottomRight || label.pivot == UIWidget.Pivot.BottomLeft)
				newColliderCenter.y = newColliderSize.y / 2.0f;
			
			buttonCollider.center = newColliderCenter;
		}
	}
}
