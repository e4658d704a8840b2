/*
 * Asset loaded from Resources on first access and cached, keeping an ordered array of themes that
 * each hold level names; it starts with one theme named "Unassigned".
 */
using UnityEngine;
using System;

public class LevelOrganizer : ScriptableObject
{
	public const string savedDataPath = "LevelData/LevelOrganizer";
    [HideInInspector]
    [SerializeField]
    private LevelTheme[] _themes = new LevelTheme[] { new LevelTheme() { name = "Unassigned" } };
	private static LevelOrganizer _savedData;
    public static LevelOrganizer savedData
    {
        get
        {
            if (_savedData == null)
                _savedData = Resources.Load(savedDataPath, typeof(LevelOrganizer)) as LevelOrganizer;
            return _savedData;
        }
    }

	public LevelTheme this[int i]
	{
		get
		{
			// Indexes at or past the end return null, while negative ones go straight to the
			// array.
			if (i >= _themes.Length)
				return null;
			return _themes[i];
		}
	}

	public int ThemeCount
	{
		get { return _themes.Length; }
	}

	public void AddTheme(string name)
	{
		for (int i = 0; i < _themes.Length; i++)
		{
			if (_themes[i].name == name)
			{
				Debug.LogWarning("Not adding theme, theme with same name already exists!");
				return;
			}
		}
		
		// Each add copies the whole array into a new one a slot longer.
		LevelTheme[] newThemes = new LevelTheme[_themes.Length + 1];
		Array.Copy(_themes, newThemes, _themes.Length);
		newThemes[newThemes.Length - 1] = new LevelTheme();
		newThemes[newThemes.Length - 1].name = name;
		_themes = newThemes;
	}

	public void SwitchTheme(string level, int oldTheme, int newTheme)
	{
		// Indices are not checked here; the level is removed before it is added, so moving it
		// within the same theme leaves it at the end.
		_themes[oldTheme].RemoveLevel(level);
		_themes[newTheme].AddLevel(level);
	}

	public bool RearrangeThemes(int startIndex, int targetIndex)
	{
		if (startIndex < 0 || startIndex >= _themes.Length || targetIndex < 0 || targetIndex >= _themes.Length)
			return false;
		
		// A swap, not a move: swapping 0 and 2 in [A, B, C] gives [C, B, A].
		LevelTheme temp = _themes[targetIndex];
		_themes[targetIndex] = _themes[startIndex];
		_themes[startIndex] = temp;
		return true;
	}
}
