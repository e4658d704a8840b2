using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene component over every pool: FreeAll takes each pooled copy back before a level retry.
/// </summary>
public class ObjectManager : MonoBehaviour
{
	internal static List<ObjectRecycler> pools = new List<ObjectRecycler>();

	public void FreeAll()
	{
		for ( int i = 0; i < pools.Count; i++ ) pools[ i ].FreeAll();

		// DestructionManager's cube pieces too: the pieces in play go back to its pool, and every
		// pooled cube (a level cube that broke away joins the pool) is kept through the level clear.
		Object[] cubes = Resources.FindObjectsOfTypeAll( typeof( DestructibleCube ) );
		for ( int i = 0; i < cubes.Length; i++ )
		{
			DestructibleCube c = cubes[ i ] as DestructibleCube;
			if ( c == null || c.GetInstanceID() > 0 || c.managerNode == null || c.managerNode.List == null ) continue;

			if ( c.gameObject.activeSelf ) DestructionManager.RecycleCube( c );
			if ( LevelManager.dontDestroyList != null ) LevelManager.dontDestroyList.Add( c.gameObject );
		}
	}
}
