///////////////////////////////////////////////////
// MetroStoreButton.cs
// Controls behavior of the metro menu store button
///////////////////////////////////////////////////
using UnityEngine;

public class MetroStoreButton : MonoBehaviour
{

	public GameObject button;
	public GameObject icon;
	/// <summary>
	/// Starts true, so the button stays as placed until IAPManager.canPurchase is first read as
	/// false.
	/// </summary>
	protected bool _canPurchase = true;
	
	private void Start()
	{
		// Removes only this component; its GameObject, button and icon remain.
		Destroy(this);
	}

	private void Update()
	{
		if (_canPurchase == IAPManager.canPurchase)
			return;
		
		_canPurchase = IAPManager.canPurchase;
		button.SetActive(_canPurchase);
		icon.SetActive(_canPurchase);
		collider.enabled = _canPurchase;
	}
}
