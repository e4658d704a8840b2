/*
 * Disposes of whatever enters its trigger: recycleable objects are freed, live zombie colliders on
 * layer 8 are damaged, and other root objects are destroyed after their children are detached.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ObjectCollector : LevelSaveable
{
	private void OnTriggerEnter( Collider other )
	{
		Transform parent = other.transform.parent;
		RecycleableObject o;
		
		if ( parent != null ) o = parent.GetComponent<RecycleableObject>();
		else o = other.GetComponent<RecycleableObject>();
		
		if ( o )
		{
			o.Free();
			return;
		}
		
		if ( other.gameObject.layer == 8 )
		{
			ZombieAliveCollision z = other.GetComponent<ZombieAliveCollision>();
			if ( z )
			{
				z.DamageForce( z.transform.position, Vector3.up, null );
				return;
			}
		}
		
		if ( parent == null )
		{
			other.transform.DetachChildren();
			Destroy( other.gameObject );
		}
	}
}
