using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the level while a menu is up. InGameMenu slows time itself before Pause; Pause holds the
/// sounds that are playing (they do not follow timeScale) and UnPause plays them on and sets
/// timeScale back to 1. On and off, not counted.
/// </summary>
public static class PauseManager
{
	private static bool _paused;
	private static List<AudioSource> _heldSounds = new List<AudioSource>();

	public static void Initialize()
	{
		_paused = false;
		_heldSounds.Clear();
	}

	public static void Pause()
	{
		if ( _paused ) return;
		_paused = true;

		Object[] sources = Object.FindObjectsOfType( typeof( AudioSource ) );
		for ( int i = 0; i < sources.Length; i++ )
		{
			AudioSource s = sources[ i ] as AudioSource;
			if ( !s.isPlaying ) continue;
			s.Pause();
			_heldSounds.Add( s );
		}
	}

	public static void UnPause()
	{
		Time.timeScale = 1f;
		RegenerateMesh();
	}

	public static void RegenerateMesh()
	{
		// Also called after LevelManager.Reload, whose retry sets timeScale without UnPause: the
		// rebuilt level starts unpaused, with the held sounds playing on.
		if ( !_paused ) return;
		_paused = false;

		for ( int i = 0; i < _heldSounds.Count; i++ )
		{
			if ( _heldSounds[ i ] != null ) _heldSounds[ i ].Play();
		}
		_heldSounds.Clear();
	}
}
