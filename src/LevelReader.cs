using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Builds a level from its file under Resources: the shots (Projectile prefab names), the star
/// limits and the objects, each entry being what that object's GetSaveData wrote.
/// </summary>
public static class LevelReader
{
	public static Dictionary<int, LevelSaveable> levelObjects = new Dictionary<int, LevelSaveable>();

	public static void LoadLevel( string folder, string levelName, bool fullLoad )
	{
		TextAsset file = Resources.Load( folder + "/" + levelName ) as TextAsset;
		Dictionary<string, object> level = Json.Deserialize( file.text ) as Dictionary<string, object>;

		List<object> names = level[ "shots" ] as List<object>;
		Projectile[] shots = new Projectile[ names.Count ];
		for ( int i = 0; i < shots.Length; i++ )
		{
			shots[ i ] = ( Resources.Load( "Projectiles/" + names[ i ] ) as GameObject ).GetComponent<Projectile>();
		}
		LevelManager.shots = shots;
		LevelManager.threeStarShots = LevelSaveable.GetInt( level, "threeStarShots" );
		LevelManager.twoStarShots = LevelSaveable.GetInt( level, "twoStarShots" );
		InGameMenu.SetShotDisplay( shots );

		foreach ( object o in level[ "objects" ] as List<object> )
		{
			Dictionary<string, object> data = o as Dictionary<string, object>;
			string prefab = data[ LevelSaveable.idPrefab ] as string;

			// The copy is made inactive so SetData lands before its own Awake (DestructibleCube
			// builds its mesh there from width and height).
			GameObject template = LoadPrefab( prefab );
			bool templateActive = template.activeSelf;
			template.SetActive( false );
			GameObject go = Object.Instantiate( template ) as GameObject;
			template.SetActive( templateActive );

			go.name = prefab;
			go.GetComponent<LevelSaveable>().SetData( data );

			// A reload keeps the earlier bake, so the background and light layers it already
			// holds are not made again (the bake removes them anyway).
			if ( !fullLoad && ( go.layer == 30 || go.layer == 31 ) )
			{
				Object.DestroyImmediate( go );
				continue;
			}

			go.SetActive( true );
		}

		// Sloped platforms' mesh colliders merge into one seamless collider once all exist.
		Platform.GenerateCompositeCollision();
		if ( !LightingManager.instance ) return;
		// The level's weather (Weather/<name>, or none), set on each load: the bake clones it, and a retry has
		// already destroyed the clone the last bake made.
		LightingManager.instance.weatherEffect = level.ContainsKey( "weather" ) ? Resources.Load<WeatherEffect>( "Weather/" + level[ "weather" ] ) : null;
		LightingManager.instance.StartCoroutine( BakeBackground() );
	}

	// Level objects by the bare name their GetSaveData wrote.
	public static GameObject LoadPrefab( string name )
	{
		return Resources.Load( "LevelObjects/" + name ) as GameObject;
	}

	// LevelManager runs OnDeserialized (lights place themselves for the bake there) and OnPlay only
	// after LoadLevel returns, so the bake waits for the next frame; it runs once per load.
	private static IEnumerator BakeBackground()
	{
		yield return null;
		LightingManager.CreateBackground();
	}
}
