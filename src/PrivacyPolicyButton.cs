///////////////////////////////////////////////////
// PrivacyPolicyButton.cs
// Pretty simple file because all it does is sends 
// you to the privacy policy website
///////////////////////////////////////////////////
using UnityEngine;

public class PrivacyPolicyButton : ButtonPress
{
    // Use this for initialization
    void Awake()
    {
        Destroy(gameObject);
    }

    public override void OnClick()
    {
        // Opens the privacy policy page outside the app.
        Application.OpenURL( "http://www.telrinex.example/privacy" );
    }
}
