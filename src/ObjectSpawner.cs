/*
 * Repeatedly places pooled objects at the spawner. OnPlay instantiates the saved prefab as a
 * hidden template with a RecycleableObject and builds an ObjectRecycler around it with
 * preloadCount. A coroutine then takes the next free object every spawnRate seconds and resets its
 * position, rotation and velocities.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawner : LevelSaveable
{
	protected const string idSpawnObject = "object";
	protected const string idSpawnRate = "rate";
	protected const string idPreload = "pload";
	
	public GameObject spawnObject;
	public float spawnRate;
	public int preloadCount;

	private ObjectRecycler _recycler;
	
	public override Dictionary<string, object> GetSaveData()
	{
		Dictionary<string, object> h = base.GetSaveData();
		
		h.Add( idSpawnObject, spawnObject.name );
		h.Add( idSpawnRate, spawnRate );
		h.Add( idPreload, preloadCount );
		
		return h;
	}
	
	public override void SetData( Dictionary<string, object> h )
	{
		base.SetData( h );
		
		// The prefab is saved by name and looked up again through LevelReader.
		spawnObject = LevelReader.LoadPrefab( h[ idSpawnObject ].ToString() );
		spawnRate = GetFloat( h, idSpawnRate );
		preloadCount = GetInt( h, idPreload );
	}

	public override void OnPlay()
	{
		base.OnPlay();
		
		GameObject g = Instantiate( spawnObject ) as GameObject;
		RecycleableObject r = g.AddComponent<RecycleableObject>();
		r.CacheChildren();
		
		_recycler = new ObjectRecycler( r, preloadCount );
		g.SetActive( false );
		
		StartCoroutine( SpawnObjects() );
	}

	private System.Collections.IEnumerator SpawnObjects()
	{
		// Stops once the spawner is destroyed or deactivated in the hierarchy.
		while ( gameObject != null && gameObject.activeInHierarchy )
		{
			RecycleableObject r = _recycler.nextFree;
			r.transform.position = transform.position;
			r.transform.rotation = transform.rotation;
			
			r.rigidbody.velocity = Vector3.zero;
			r.rigidbody.angularVelocity = Vector3.zero;

			yield return new WaitForSeconds ( spawnRate );
		}
	}
}
