///////////////////////////////////////////////////
// PrivacyPolicyButton.cs
// Pretty simple file because all it does is sends 
// you to the privacy policy website
///////////////////////////////////////////////////
using UnityEngine;

public class PrivacyPolicyButton : ButtonPress
{
    public override void OnClick()
    {
        // Opens the privacy policy page outside the app.
        Application.OpenURL( "http://www.telrinex.example/privacy" );
    }
}
