/*
 * Caches the tk2dAnimatedSprite of each child when the object is added, replays them all each time
 * it is reused, frees it duration seconds later, and unparents it when freed.
 */
using System.Collections;

using UnityEngine;


public class RecycleableEffect : RecycleableObject
{
	public float duration;
	protected tk2dAnimatedSprite[] effects;

	public override void OnAdd ()
	{
		base.OnAdd();
		
		// A child without the sprite component leaves a null entry.
		effects = new tk2dAnimatedSprite[children.Length];
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i] = children[i].GetComponent<tk2dAnimatedSprite>();
		}
	}
	
	public override void OnRecycled()
	{
		base.OnRecycled();
		
		for (int i = 0; i < effects.Length; i++)
		{
			effects[i].Play();
		}
		
		StartCoroutine(DelayedFree());
	}
	
	public override void OnFree()
	{
		base.OnFree();
		transform.parent = null;
	}
	
	IEnumerator DelayedFree()
	{
		yield return new WaitForSeconds(duration);
		Free();
	}
		
	void OnDestroyed()
	{
		Debug.Log(gameObject.name + " was destroyed");
	}
}
