using UnityEngine;

/// <summary>
/// Loading screen shown across a scene load: Show before Application.LoadLevel, Hide when the next
/// scene has started. enabled is true while shown.
/// </summary>
public class LoadingCamera : MonoBehaviour
{
	private static LoadingCamera _instance;

	public static LoadingCamera instance
	{
		get
		{
			// MainMenu.Start hides it without a null check: when no scene placed one, the first use
			// makes it.
			if ( _instance == null ) _instance = new GameObject( "LoadingCamera" ).AddComponent<LoadingCamera>();
			return _instance;
		}
	}

	private void Awake()
	{
		if ( _instance != null && _instance != this )
		{
			Destroy( gameObject );
			return;
		}
		_instance = this;
		DontDestroyOnLoad( gameObject );
	}

	public void Show()
	{
		Set( true );
	}

	public void Hide()
	{
		Set( false );
	}

	private void Set( bool shown )
	{
		enabled = shown;
		if ( camera ) camera.enabled = shown;
	}
}
