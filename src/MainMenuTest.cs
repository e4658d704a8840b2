/*
 * Immediate-mode menu that keeps one level name in PlayerPrefs under a single key. Awake seeds
 * that key with a default, so the first OnGUI pass reads a real value rather than an empty string.
 * OnGUI then rebuilds the whole layout on every GUI event. The text field writes its content back
 * to the pref on each pass, and the preset buttons overwrite the pref with a fixed name when
 * clicked. Any other code reading the same key sees the latest choice.
 */
using UnityEngine;

public class MainMenuTest : MonoBehaviour 
{
    private const string levelPref = "testLevel";
    
    private void Awake()
    {
        // It only seeds the key when the key is absent, so a name typed in an earlier session
        // survives a restart.
        if(!PlayerPrefs.HasKey(levelPref))
            PlayerPrefs.SetString(levelPref, "sandboxTest");
    }
    
    private void OnGUI()
    {
        // The area covers the whole screen. The FlexibleSpace before and after each row centres
        // that row, and the ones between rows spread the rows down the screen.
        GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // The pref is read and written on every OnGUI call, so each keystroke is stored at once. A
        // preset button handled later in the same pass replaces the typed value.
        PlayerPrefs.SetString(levelPref, GUILayout.TextField(PlayerPrefs.GetString(levelPref), GUILayout.Width(200)));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if(GUILayout.Button("Play", GUILayout.Width(200), GUILayout.Height(80)))
        {
            
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if(GUILayout.Button("dev_destruct", GUILayout.Width(200), GUILayout.Height(80)))
            PlayerPrefs.SetString(levelPref, "dev_destruct");
        if(GUILayout.Button("dev_hay", GUILayout.Width(200), GUILayout.Height(80)))
            PlayerPrefs.SetString(levelPref, "dev_hay");
        if(GUILayout.Button("dev_rope", GUILayout.Width(200), GUILayout.Height(80)))
            PlayerPrefs.SetString(levelPref, "dev_rope");
        if(GUILayout.Button("lab01", GUILayout.Width(200), GUILayout.Height(80)))
            PlayerPrefs.SetString(levelPref, "lab01");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if(GUILayout.Button("sandboxTest", GUILayout.Width(200), GUILayout.Height(80)))
            PlayerPrefs.SetString(levelPref, "sandboxTest");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if(GUILayout.Button("debugTest", GUILayout.Width(200), GUILayout.Height(80)))
            PlayerPrefs.SetString(levelPref, "debugTest");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUILayout.FlexibleSpace();
        // This must close the BeginArea above, just as each BeginHorizontal needs its
        // EndHorizontal, or GUILayout reports a layout mismatch.
        GUILayout.EndArea();
    }
}
