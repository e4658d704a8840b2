/*
 * Adds a nookReplacements array; OnAdd only runs the base version.
 */
using UnityEngine;

public class RecycleableEffectNook : RecycleableEffect
{
	public int[] nookReplacements;

	public override void OnAdd ()
	{
		base.OnAdd ();
	}
}
