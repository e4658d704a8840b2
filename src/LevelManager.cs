/*
 * Runs one level through static state shared by every method, with the scene instance used only to
 * host coroutines. Start snapshots the existing objects, loads the level, registers each
 * LevelSaveable by ID, then calls OnDeserialized and OnPlay on each. Shots are spent in array
 * order. Emptying the zombie list, or an airstrike, leads to CompletedLevel, which awards stars,
 * saves progress and logs the attempt. Reload destroys objects outside the snapshot and repeats
 * the loading steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
	public bool infiniteAmmo;
	public static int threeStarShots;
	public static int twoStarShots;
	public static List<Object> dontDestroyList;

	private static bool _winner;
	private static Projectile[] _shots;
	private static int _currentShot;
	private static List<Zombie> _zombies = new List<Zombie>();
	private static int _totalZombies;
	private static bool _airstrikeUsed = false;

	private static LevelManager _instance;
	private static GameObject[] _defaultLevelObjects;
	private static PlayerCharacter _player;
	private static AirstrikeBomb _airstrikeBomb;
	private static Projectile lastShot;

	public static bool winner { get { return _winner; } }
	
	public static Projectile[] shots 
	{ 
		get { return _shots; }
		set
		{
			_shots = value;
			_currentShot = 0;
		}
	}
	
	public static Projectile nextShot
	{
		get
		{
			if ( _currentShot >= _shots.Length ) return null;
			
			return _shots[_currentShot];
		}
	}
	
	public static void AddZombie( Zombie z )
	{
		_zombies.Add( z );
		_totalZombies = _zombies.Count;
	}

	public static void RemoveZombie( Zombie z )
	{
		_zombies.Remove( z );
		
		// Each removal that empties the list starts the finish routine on the scene instance, so
		// that instance must exist.
		if ( _zombies.Count == 0 ) _instance.StartCoroutine( FinishGameRoutine() );
	}
	
	public static int totalZombies { get { return _totalZombies; } }

	public static bool airstrikeUsed { get { return _airstrikeUsed; } }

	private static Dictionary<string, string> _flurryData = new Dictionary<string, string>() {
		{ "theme", "1" },
		{ "level", "1" },
		{ "completed", "false" },
		{ "score", "0" },
		{ "stars", "0" },
		{ "zombiesKilled", "0" },
		{ "zombiesInLevel", "0" },
		{ "character", "0" },
		{ "airstrike", "0" },
		{ "attempts", "0" }
	};

	private void Awake()
	{
		_instance = this;
		
		// Static fields survive scene loads, so each new level starts by clearing them here.
		_zombies.Clear();
		_totalZombies = 0;
		_winner = false;
		_airstrikeUsed = false;

		// SimplifyRatio floors ratio * 10: 1.5 gives 15 and 4/3 gives 13, so a 1024x768 screen
		// gets size 11.25, while 16:9 (17) keeps the camera's own size.
		float ratio = SimplifyRatio( ( float )Screen.width / ( float )Screen.height );
		if ( Mathf.Approximately( ratio, SimplifyRatio( 1.5f ) ) )
		{
			Camera.main.orthographicSize = 10f;
		}
		else if ( Mathf.Approximately( ratio, SimplifyRatio( 4f / 3f ) ) )
		{
			Camera.main.orthographicSize = 11.25f;
		}

		_airstrikeBomb = ( Resources.Load( "Weapons/Airstrike_Bomb" ) as GameObject ).GetComponent<AirstrikeBomb>();
		
		GameObject hud = Resources.Load( "UI/Hud_Ads" ) as GameObject;
		Instantiate( hud );

		dontDestroyList = new List<Object>();
	}

	private void Start()
	{
		// Taken before the level is loaded, so the snapshot holds only what existed before
		// loading; ClearLevel treats everything else as a level object.
		_defaultLevelObjects = Resources.FindObjectsOfTypeAll( typeof( GameObject ) ) as GameObject[];
		
		if ( StaticData.currentLevelName != null ) LevelReader.LoadLevel( "LevelData", StaticData.currentLevelName, !StaticData.reload );

		DoOnDeserialized();
		
		foreach ( LevelSaveable l in LevelReader.levelObjects.Values )
		{
			l.OnPlay();
		}
	}

	private void OnDestroy()
	{
		// Static references are dropped so they do not outlive this scene's objects.
		_defaultLevelObjects = null;
		_instance = null;
		_player = null;
		_airstrikeBomb = null;
		dontDestroyList = null;
	}

	public static void Reload()
	{
		// Logged before state is reset, so the event records the attempt that is being abandoned;
		// a won attempt is logged by its completion instead.
		if ( !_winner ) LogFlurryGame();
		
		_zombies.Clear();
		_winner = false;
		_airstrikeUsed = false;
		// Stops a pending finish or airstrike routine so it cannot complete the reloaded attempt.
		_instance.StopAllCoroutines();
		
		ObjectManager m = FindObjectOfType( typeof( ObjectManager ) ) as ObjectManager;
		if ( m ) m.FreeAll();
		
		ClearLevel();
		
		ScoreManager.score = 0;
		// Unlike Start, the third argument is always false here.
		if ( StaticData.currentLevelName != null ) LevelReader.LoadLevel( "LevelData", StaticData.currentLevelName, false );

		DoOnDeserialized();
		
		foreach ( LevelSaveable l in LevelReader.levelObjects.Values ) l.OnPlay();
	}
	
	public static void RefillAmmo()
	{
		// Only this path checks ProgressKeeper; FreeRefillAmmo skips it. Both need _player, which
		// CreateWeapons sets.
		if ( !ProgressKeeper.UseRefill() ) return;
		
		_currentShot = 0;
		InGameMenu.SetShotDisplay( _shots );
		
		_player.RefillAmmo();
	}

	public static void FreeRefillAmmo()
	{
		_currentShot = 0;
		InGameMenu.SetShotDisplay( _shots );

		_player.RefillAmmo();
	}

	public static void DoOnDeserialized()
	{
		ProgressKeeper.StartLevel();
		LevelSaveable[] arr = FindObjectsOfType( typeof(LevelSaveable) ) as LevelSaveable[];
		LevelReader.levelObjects = new Dictionary<int, LevelSaveable>();
		
		// Dictionary.Add throws on a repeated ID, which stops registration and the OnDeserialized
		// pass.
		foreach ( LevelSaveable l in arr ) LevelReader.levelObjects.Add( l.ID, l );
		foreach ( LevelSaveable l in LevelReader.levelObjects.Values )
		{
			l.OnDeserialized();
		}
	}

	private float SimplifyRatio( float ratio )
	{
		return Mathf.Floor( ratio * 10f );
	}

	public static Projectile UseNextShot( Vector3 position )
	{
		if ( _currentShot >= _shots.Length ) return null;
		
		Projectile p = Instantiate( _shots[_currentShot], position, Quaternion.identity ) as Projectile;

		// With infiniteAmmo the index never advances, so the same shot is spawned each time and
		// lastShot is not updated.
		if ( _instance.infiniteAmmo ) return p;
		
		_currentShot++;
		InGameMenu.RemoveNextShot( _currentShot );
		lastShot = p;

		return p;
	}
	
	public static Dictionary<string, PlayerWeapon> CreateWeapons( Transform parent, PlayerCharacter player )
	{
		Dictionary<string, PlayerWeapon> dict = new Dictionary<string, PlayerWeapon>();
		
		_player = player;
		
		int pid = player.playerID;
		for ( int i = 0; i < _shots.Length; i++ )
		{
			// Keeps one weapon per prefab name for this player ID, so shots sharing a weapon share
			// one instance.
			if ( dict.ContainsKey( _shots[i].weapons[pid].name ) ) continue;
			
			PlayerWeapon w = Instantiate( _shots[i].weapons[pid], parent.position, parent.rotation ) as PlayerWeapon;

			w.name = _shots[i].weapons[pid].name;

			w.transform.parent = parent;
			w.Initialize( parent, player );
			w.gameObject.SetActive( false );
			
			dict.Add( w.name, w );

			// A weapon with overrideFollowingWeapons ends the loop, so later shots add no weapons.
			if ( _shots[i].weapons[pid].overrideFollowingWeapons ) break;
		}
		
		return dict;
	}
	
	public static void Airstrike( float delay )
	{
		if ( !ProgressKeeper.UseAirstrike() ) return;
		
		_instance.StartCoroutine( AirstrikeRoutine( delay ) );
		// Setting these at once makes FinishGameRoutine exit early, so zombie deaths during the
		// strike do not complete the level a second time.
		_airstrikeUsed = true;
		_winner = true;
	}
	
	private static System.Collections.IEnumerator AirstrikeRoutine( float delay )
	{
		yield return new WaitForSeconds( delay );
		
		// 30 bombs at gaps of 0.15 to 0.35 seconds take about 4.5 to 10.5 seconds after the delay.
		int bombCount = 30;
		for ( int i = 0; i < bombCount; i++ )
		{
			Instantiate( _airstrikeBomb );
			yield return new WaitForSeconds( Random.Range( 0.15f, 0.35f ) );
		}
			
		if ( _zombies.Count > 0 )
		{
			// Bounded by totalZombies and stops when the list is empty; each pass targets the
			// first listed zombie.
			for ( int i = 0; i < totalZombies; i++ )
			{
				if ( _zombies.Count == 0 ) break;

				_zombies[0].KillByExplosion( 2500f, _zombies[0].transform.position, 5f, null );
			}

			yield return new WaitForSeconds( 1.5f );
		}

		CompletedLevel();
	}

	private static System.Collections.IEnumerator FinishGameRoutine()
	{
		_winner = true;

		if ( _airstrikeUsed ) yield break;

		float waitTime = 4f;
		// The wait before CompletedLevel totals 4 seconds either way; with a shot fired, 1 second
		// of it comes before the bonus count.
		if ( lastShot != null )
		{
			waitTime = 3f;
			yield return new WaitForSeconds( 1f );
		}

		// Each unused shot adds 3000: with 5 shots and 3 used, indices 3 and 4 add 6000.
		for ( int i = _currentShot; i < shots.Length; i++ )
		{
			yield return new WaitForSeconds( InGameMenu.CountShot( i, 3000, _currentShot ) * 0.5f );
			ScoreManager.score += 3000;
		}

		yield return new WaitForSeconds( waitTime );

		CompletedLevel();
	}

	private static void CompletedLevel()
	{
		// Without a current level set, no score, stars or progress are recorded and nothing is
		// logged.
		if ( !StaticData.currentLevelSet ) return;

		bool setsHighScore = ProgressKeeper.SetCurrentLevelHighScore( ScoreManager.score );
		
		int stars;
		if ( _airstrikeUsed )
		{
			stars = 1;
		}
		else if ( _currentShot <= threeStarShots )
		{
			stars = 3;
		}
		else if ( _currentShot <= twoStarShots )
		{
			stars = 2;
		}
		else
		{
			stars = 1;
		}

		bool setsStars = ProgressKeeper.SetCurrentLevelStars( stars );
		bool canCompleteLevel;
		bool finishedTheme;
		
		ProgressKeeper.CompleteCurrentLevel( out canCompleteLevel, out finishedTheme );
		InGameMenu.OnCompleteLevel( ScoreManager.score, stars, setsHighScore, setsStars, canCompleteLevel, finishedTheme );
		
		ProgressKeeper.Save();

		LogFlurryGame( true, stars );
	}

	private static void ClearLevel()
	{
		GameObject[] allGO = Resources.FindObjectsOfTypeAll( typeof(GameObject) ) as GameObject[];
		for ( int i = 0; i < allGO.Length; i++ )
		{
			GameObject go = allGO[ i ];
			// Only objects with an instance ID of zero or below are considered.
			if ( go.GetInstanceID() > 0 ) continue;

			bool isLevelObject = true;
			for ( int j = 0; j < _defaultLevelObjects.Length; j++ )
			{
				if ( _defaultLevelObjects[ j ] == go )
				{
					isLevelObject = false;
					break;
				}
			}
			if ( !isLevelObject ) continue;
			if ( dontDestroyList.Contains( go ) ) continue;
			
			if ( go != null )
			{
				try
				{
					DestroyImmediate( go );
				}
				catch
				{
					Debug.Log( "There was an error destroying: " + go.name );
				}
			}
		}
	}

	private static void LogFlurryGame( bool completed = false, int stars = 0 )
	{
		_flurryData[ "theme" ] = StaticData.currentTheme.ToString();
		_flurryData[ "level" ] = StaticData.currentLevel.ToString();
		_flurryData[ "completed" ] = completed.ToString();
		_flurryData[ "score" ] = ScoreManager.score.ToString();
		_flurryData[ "stars" ] = stars.ToString();
		// _totalZombies is only set by AddZombie, so kills are total minus remaining: 8 zombies
		// with 3 left logs 5.
		_flurryData[ "zombiesKilled" ] = ( _totalZombies - _zombies.Count ).ToString();
		_flurryData[ "zombiesInLevel" ] = _totalZombies.ToString();
		_flurryData[ "character" ] = PlayerPrefs.GetInt( "Player" ).ToString();
		_flurryData[ "airstrike" ] = _airstrikeUsed.ToString();
		_flurryData[ "attempts" ] = StaticData.timesPlayedCurrentLevel.ToString();

		GRFlurry.LogEventWithParameters( "gamePlayed", _flurryData, false );
	}
}
