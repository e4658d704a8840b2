/*
 * Moves the platform from where it starts to endPosition with a linear iTween, ping-ponging when
 * loop is set, and stores the end point, speed and loop flag in the level data.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : LevelSaveable
{
	protected const string endX = "endx";
	protected const string endY = "endy";
	protected const string endZ = "endz";
	protected const string speedKey = "speed";
	protected const string loopKey = "loop";
	
	public Transform endPosition;
	public float moveSpeed = 1f;
	public bool loop = true;
	
	public override void OnPlay()
	{
		base.OnPlay();
		
		float dist = Vector3.Distance( transform.position, endPosition.position );
		iTween.LoopType looptype = loop ? iTween.LoopType.pingPong : iTween.LoopType.none;
		
		// Duration is distance over speed, so 6 units at speed 2 take 3 seconds; a speed of 0
		// leaves the platform still.
		if ( moveSpeed != 0 ) iTween.MoveTo( gameObject, iTween.Hash( "position", endPosition, "time", dist / moveSpeed, "looptype", looptype, "easetype", iTween.EaseType.linear ) );
	}

	public override Dictionary<string, object> GetSaveData()
	{
		Dictionary<string, object> h = base.GetSaveData();
		
		h.Add( endX, endPosition.position.x );
		h.Add( endY, endPosition.position.y );
		h.Add( endZ, endPosition.position.z );
		
		h.Add( speedKey, moveSpeed );
		h.Add( loopKey, loop ? 1 : 0 );
		
		return h;
	}

	public override void SetData( Dictionary<string, object> h )
	{
		base.SetData( h );
		
		Vector3 p = new Vector3( GetFloat( h, endX ), GetFloat( h, endY ), GetFloat( h, endZ ) );
		endPosition.position = p;
		
		moveSpeed = GetFloat( h, speedKey );
		// Loop is saved as 1 or 0; data without the key keeps the current value.
		if ( h.ContainsKey( loopKey ) ) loop = GetInt( h, loopKey ) == 1;
	}
}
