/*
 * Static wrapper forwarding an alert's title, message and button text to EtceteraAndroid's native
 * alert.
 */
using UnityEngine;

public class EtceteraWrapper : MonoBehaviour
{
	public static void ShowAlert (string title, string message, string buttonTitle)
	{
		EtceteraAndroid.showAlert (title, message, buttonTitle);
	}
	
	public static void AskForReview (string title, string message, string url)
	{
	}
}
