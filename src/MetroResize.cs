///////////////////////////////////////////////////
// MetroResize.cs
// Controls sizing for all metro menu items
///////////////////////////////////////////////////
using UnityEngine;
 
public class MetroResize : MonoBehaviour
{
	protected static MetroResize	_instance;
	protected Camera				_camera;
	protected bool					_active;
	protected float					_aspect;
	protected int					_width;
	protected float					_timeScale;
	protected Object[] 				_cams;
	protected bool[]				_camsActive;
 
    private void Awake()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

	/// <summary>
	/// Initial startup function
	/// </summary>
	private void Start()
	{
		_camera		= camera;
		_active		= false;
		_camera.enabled = _active;
		
		_aspect		= (float)Screen.width / (float)Screen.height;
		_width		= Screen.width;
	}
 
	/// <summary>
	/// Main execution function
	/// </summary>
	private void Update()
	{
		float aspect	= (float)Screen.width / (float)Screen.height;
		float width		= Screen.width;
		// Resizing has stopped. Restores timeScale and each other camera's recorded active state.
		if (_active == true && aspect == _aspect && width == _width)
		{
			// We stopped dragging/resizing the window, returned to normal
			_active = false;
			_camera.enabled = false;
			Time.timeScale	= _timeScale;
			
			for (int i = 0; i < _cams.Length; ++i)
			{
				Camera cam = _cams[i] as Camera; 
				if (cam == _camera)
				{
					continue;
				}
				cam.gameObject.SetActive(_camsActive[i]);
			}
		}
		if (_active == false)
		{
			// Resizing has started. Pauses time, records each other camera's active state, then
			// hides that camera. The flags stay index-aligned with _cams, and this camera's own
			// slot is skipped.
			if (aspect != _aspect || width != _width)
			{
				// We started dragging/resizing the window		
				_active = true;
				_camera.enabled = true;
				_timeScale		= Time.timeScale;
				Time.timeScale	= 0f;
				
				_cams		= FindObjectsOfType(typeof(Camera));
				_camsActive = new bool[_cams.Length];
				for (int i = 0; i < _cams.Length; ++i)
				{
					Camera cam = _cams[i] as Camera; 
					if (cam == _camera)
					{
						continue;
					}
					_camsActive[i]		= cam.gameObject.activeSelf;
					cam.gameObject.SetActive(false);
				}
			}
		}
 
		// When the window is being dragged/resized, fit the camera to the new aspect
		if (_active == true)
		{
			// Fits the view to the aspect, so 16:9 gives 5 / 1.78 ≈ 2.81.
			_camera.orthographicSize = 5.0f / aspect;
		}
	}
}
