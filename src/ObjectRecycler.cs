/*
 * Reuses copies of one template. The constructor registers the pool with ObjectManager and
 * preloads copies, and nextFree hands out the last freed copy that still exists or makes a new
 * one. RecycleableObject.Free sends copies back through Return, and _copies lists every copy made
 * so FreeAll and DestroyAll can reach them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one template. Copies join LevelManager.dontDestroyList, so a level retry
/// (ClearLevel) keeps them; ObjectManager.FreeAll takes them back first.
/// </summary>
public class ObjectRecycler
{
	private RecycleableObject _template;
	private List<RecycleableObject> _copies = new List<RecycleableObject>();
	private List<RecycleableObject> _freeCopies = new List<RecycleableObject>();

	public ObjectRecycler( RecycleableObject template, int preload )
	{
		_template = template;
		template._pool = this;
		ObjectManager.pools.Add( this );

		// Each preloaded copy is made and at once parked inactive on the free list; with preload 0
		// nothing is made until first use.
		for ( int i = 0; i < preload; i++ ) Add().Free();
	}

	public RecycleableObject nextFree
	{
		get
		{
			// Copies destroyed with their scene are skipped.
			RecycleableObject r = null;
			while ( r == null && _freeCopies.Count > 0 )
			{
				r = _freeCopies[ _freeCopies.Count - 1 ];
				_freeCopies.RemoveAt( _freeCopies.Count - 1 );
			}
			// A free list that is empty, or holds only destroyed copies, ends here with a new
			// copy.
			if ( r == null ) r = Add();

			// Free returns early while _free is set, so clearing it lets this copy be taken back
			// later.
			r._free = false;
			r.gameObject.SetActive( true );
			r.OnRecycled();
			return r;
		}
	}

	internal void Return( RecycleableObject r )
	{
		_freeCopies.Add( r );
	}

	internal void FreeAll()
	{
		_copies.RemoveAll( c => c == null );
		for ( int i = 0; i < _copies.Count; i++ ) _copies[ i ].Free();
	}

	internal void DestroyAll()
	{
		for ( int i = 0; i < _copies.Count; i++ )
		{
			if ( _copies[ i ] != null ) Object.Destroy( _copies[ i ].gameObject );
		}
		_copies.Clear();
		_freeCopies.Clear();
		ObjectManager.pools.Remove( this );
	}

	private RecycleableObject Add()
	{
		GameObject g = Object.Instantiate( _template.gameObject ) as GameObject;
		RecycleableObject r = g.GetComponent( _template.GetType() ) as RecycleableObject;
		r._recycler = this;
		// A copy holds no pool of its own, so its OnDestroy leaves this pool alone; only the
		// template's OnDestroy destroys the pool.
		r._pool = null;
		r.CacheChildren();
		r.OnAdd();

		if ( LevelManager.dontDestroyList != null ) LevelManager.dontDestroyList.Add( g );
		_copies.Add( r );
		return r;
	}
}
