using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sideways page scroller that centres on its children, as NGUI's center-on-child: the page whose x
/// is nearest the parent's origin is the centred one. A drag that starts on a page moves the panel
/// with the pointer; on release it springs to the nearest page.
/// </summary>
public class ScrollPanelCenter : MonoBehaviour
{
	public Transform[] children;
	private const float _springStrength = 8f;

	private bool _dragging;
	private Vector3 _lastPointer;

	public int selectedIndex
	{
		get
		{
			int best = 0;
			float bestDistance = float.MaxValue;
			for ( int i = 0; i < children.Length; i++ )
			{
				if ( children[ i ] == null ) continue;
				float d = Mathf.Abs( transform.localPosition.x - CenteredX( i ) );
				if ( d < bestDistance )
				{
					best = i;
					bestDistance = d;
				}
			}
			return best;
		}
	}

	public GameObject centeredObject
	{
		get { return children.Length == 0 ? null : children[ selectedIndex ].gameObject; }
	}

	private void Awake()
	{
		// Unset, the pages are the direct children.
		if ( children != null && children.Length > 0 ) return;
		List<Transform> list = new List<Transform>();
		foreach ( Transform t in transform ) list.Add( t );
		children = list.ToArray();
	}

	public void MoveToPosition( Vector3 localPos )
	{
		StopSpring();
		transform.localPosition = localPos;
	}

	// After UICamera has found what the pointer is over this frame.
	private void LateUpdate()
	{
		bool down = Input.GetMouseButton( 0 );
		if ( !_dragging )
		{
			if ( !Input.GetMouseButtonDown( 0 ) || !PressedOnPage() ) return;
			_dragging = true;
			_lastPointer = Input.mousePosition;
			StopSpring();
			return;
		}

		if ( down )
		{
			Camera cam = UICamera.current != null ? UICamera.current.camera : Camera.main;
			Vector3 a = cam.ScreenToWorldPoint( _lastPointer );
			Vector3 b = cam.ScreenToWorldPoint( Input.mousePosition );
			if ( transform.parent != null )
			{
				a = transform.parent.InverseTransformPoint( a );
				b = transform.parent.InverseTransformPoint( b );
			}
			Vector3 pos = transform.localPosition;
			pos.x += b.x - a.x;
			transform.localPosition = pos;
			_lastPointer = Input.mousePosition;
			return;
		}

		_dragging = false;
		if ( children.Length == 0 ) return;
		Vector3 target = transform.localPosition;
		target.x = CenteredX( selectedIndex );
		SpringPosition.Begin( gameObject, target, _springStrength );
	}

	// The panel's x that puts page i at the parent's origin.
	private float CenteredX( int i )
	{
		return -transform.localScale.x * transform.InverseTransformPoint( children[ i ].position ).x;
	}

	private bool PressedOnPage()
	{
		for ( int i = 0; i < children.Length; i++ )
		{
			if ( children[ i ] != null && UICamera.IsHighlighted( children[ i ].gameObject ) ) return true;
		}
		return false;
	}

	private void StopSpring()
	{
		SpringPosition sp = GetComponent<SpringPosition>();
		if ( sp ) sp.enabled = false;
	}
}
