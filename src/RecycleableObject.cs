using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled object. GetNext on a template hands out its next free copy; Free takes a copy back.
/// Free copies are kept inactive.
/// </summary>
public class RecycleableObject : MonoBehaviour
{
	protected Transform[] children;

	internal ObjectRecycler _recycler;		// pool this copy belongs to
	internal ObjectRecycler _pool;			// pool of this template's copies
	internal bool _free;

	public RecycleableObject GetNext()
	{
		// A template gets a pool of its own on first use.
		if ( _pool == null ) new ObjectRecycler( this, 0 );
		return _pool.nextFree;
	}

	public void Free()
	{
		// Not a pooled copy (a template): only hidden.
		if ( _recycler == null )
		{
			gameObject.SetActive( false );
			return;
		}
		if ( _free ) return;

		_free = true;
		OnFree();
		gameObject.SetActive( false );
		_recycler.Return( this );
	}

	public void CacheChildren()
	{
		List<Transform> list = new List<Transform>();
		foreach ( Transform t in transform ) list.Add( t );
		children = list.ToArray();
	}

	// Hooks for subclasses: made, handed out, taken back.
	public virtual void OnAdd() {}
	public virtual void OnRecycled() {}
	public virtual void OnFree() {}

	private void OnDestroy()
	{
		// A pool goes with its template, so an ObjectSpawner's copies go when the level is cleared.
		if ( _pool != null ) _pool.DestroyAll();
	}
}
