// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid), written from how this project's scripts call it.
using UnityEngine;

public static class EtceteraAndroid
{
	// A native alert: printed as one line.
	public static void showAlert(string title, string message, string positiveButton)
	{
		Player.Print("Alert: " + title + " | " + message + " [" + positiveButton + "]");
	}
}
