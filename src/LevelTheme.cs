/*
 * Serializable named list of level names, grown and shrunk by copying into new arrays.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelTheme
{
	public string name;
    [SerializeField]
    [HideInInspector]
    private string[] _levels = new string[0];
    public string[] levels
    {
        get { return _levels; }
    }
	
	public string this[int i]
	{
		get
		{
			if (i < _levels.Length)
				return _levels[i];
			return null;
		}
	}

	public int LevelCount
	{
		get { return _levels.Length; }
	}

	public void AddLevel(string level)
	{
		// Adding a name that is already present does nothing.
		if (Array.IndexOf<string>(_levels, level) != -1)
			return;

		string[] newLevels = new string[_levels.Length + 1];
		Array.Copy(_levels, newLevels, _levels.Length);
		newLevels[newLevels.Length - 1] = level;
		_levels = newLevels;
	}

	public void RemoveLevel(string level)
	{
		int index = Array.IndexOf<string>(_levels, level);
		if (index == -1)
			return;

		string[] newLevels = new string[_levels.Length - 1];
		Array.Copy(_levels, newLevels, index);
		// Copies the part after the match down one slot, e.g. removing "b" from [a, b, c] copies
		// a, then c into slot 1.
		Array.Copy(_levels, index + 1, newLevels, index, newLevels.Length - index);
		_levels = newLevels;
	}
}
