using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Base of every object a level file holds. It saves and restores the fields no subclass saves:
/// the prefab to make, the ID, and the position and rotation.
/// </summary>
public class LevelSaveable : MonoBehaviour
{
	// Base keys; no subclass uses these names for its own keys.
	public const string idPrefab = "prefab", idID = "id", idPosition = "pos", idRotation = "rot";

	// Unique in a level and kept across save and load; links between objects are saved as IDs.
	public int ID;

	public virtual Dictionary<string, object> GetSaveData()
	{
		Dictionary<string, object> h = new Dictionary<string, object>();
		Vector3 p = transform.position;
		Quaternion r = transform.rotation;

		// LevelReader names each object after the prefab it was made from.
		h.Add( idPrefab, name );
		h.Add( idID, ID );
		h.Add( idPosition, new List<object> { p.x, p.y, p.z } );
		// Saved as a quaternion, which reads back exactly; euler angles can come back as another
		// triple for the same turn.
		h.Add( idRotation, new List<object> { r.x, r.y, r.z, r.w } );

		return h;
	}

	public virtual void SetData( Dictionary<string, object> h )
	{
		ID = GetInt( h, idID );

		List<object> p = ( List<object> )h[ idPosition ];
		List<object> r = ( List<object> )h[ idRotation ];
		transform.position = new Vector3( ToFloat( p[ 0 ] ), ToFloat( p[ 1 ] ), ToFloat( p[ 2 ] ) );
		transform.rotation = new Quaternion( ToFloat( r[ 0 ] ), ToFloat( r[ 1 ] ), ToFloat( r[ 2 ] ), ToFloat( r[ 3 ] ) );
	}

	// Runs once every object of the level exists, so links by ID can be made here.
	public virtual void OnDeserialized()
	{
	}

	// Runs when play starts, after OnDeserialized.
	public virtual void OnPlay()
	{
	}

	// Values may be int, long, float, double or an invariant-culture string (a file read back gives
	// long and double).
	public static int GetInt( Dictionary<string, object> h, string key )
	{
		return ( int )Math.Round( Convert.ToDouble( h[ key ], CultureInfo.InvariantCulture ) );
	}

	public static float GetFloat( Dictionary<string, object> h, string key )
	{
		return ToFloat( h[ key ] );
	}

	// Bools are stored as 1 and 0.
	public static bool GetBool( Dictionary<string, object> h, string key )
	{
		return GetInt( h, key ) != 0;
	}

	// "r,g,b,a" in the invariant culture.
	public static string SerializeColor( Color c )
	{
		return string.Join( ",", c.r.ToString( CultureInfo.InvariantCulture ), c.g.ToString( CultureInfo.InvariantCulture ),
			c.b.ToString( CultureInfo.InvariantCulture ), c.a.ToString( CultureInfo.InvariantCulture ) );
	}

	public static Color DeserializeColor( string s )
	{
		string[] v = s.Split( ',' );
		return new Color( ToFloat( v[ 0 ] ), ToFloat( v[ 1 ] ), ToFloat( v[ 2 ] ), ToFloat( v[ 3 ] ) );
	}

	private static float ToFloat( object v )
	{
		return ( float )Convert.ToDouble( v, CultureInfo.InvariantCulture );
	}
}
