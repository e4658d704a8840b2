/*
 * Builds a steam pipe from prefab pieces laid along a chain of axis-aligned corners, ending in a
 * SteamVent. Any collision from layer 10 with this object toggles that vent. SetData restores the
 * on flag, the corners and the valve position, and OnDeserialized then calls BuildPipe. BuildPipe
 * lays straight runs between consecutive corners, puts a corner piece at each inner corner, and
 * adds an end piece, the vent and the valve wheel. The vent and valveWheel fields start as prefabs
 * and are replaced by their instances while building.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class SteamPipe : LevelSaveable {
	#region Constants
	/// <summary>
	/// Corner i's axis values are saved as idCornerBase+i+axis, for example "corner1x", and the
	/// valve as "vPosx", "vPosy" and "vPosz".
	/// </summary>
	public const string idDefaultOn = "dOn";
	public const string idCornerCount = "cCount";
	public const string idCornerBase = "corner";
	public const string idValvePositionBase = "vPos";
	
	/// <summary>
	/// Straight pieces are placed one unit apart along a run.
	/// </summary>
	public const float pipeSegmentLength = 1f; // world units
	/// <summary>
	/// This gap is left at each corner; the last run stops four of these (2 units) short of its end
	/// corner.
	/// </summary>
	public const float cornerSegmentLength = 0.5f; // world units
	/// <summary>
	/// This is also the valve's sphere collider radius and the wheel's extra z offset.
	/// </summary>
	public const float cornerGizmoRadius = 0.5f; // world units
	#endregion

	#region Inspector Members
	public SteamVent vent;
	public GameObject pipeSegment;
	public GameObject endSegment;
	public GameObject cornerTL;
	public GameObject cornerTR;
	public GameObject cornerBL;
	public GameObject cornerBR;
	public GameObject valvePipe;
	public GameObject valveWheel;
	public string valveSound;
	public string steamSound;
	public bool defaultOn;
	public Vector3 valvePosition;
	#endregion

	#region Member Variables
	// Starts out with the default of two corners
	[SerializeField]
	[HideInInspector]
	private Vector3[] _corners = new Vector3[] {Vector3.zero, Vector3.right*10};

	/// <summary>
	/// This is cached in Awake; PlaceCorner and BuildPipe parent pieces to it, so Awake must run
	/// before building.
	/// </summary>
	private Transform _transform;
	#endregion

	#region Interface
	public Vector3[] corners {
		get {
			return _corners;
		}
	}
	#endregion

	#region Unity Interface
	private void Awake() {
		_transform = transform;
	}

	private void OnCollisionEnter(Collision other) {
		if(other.gameObject.layer == 10) {
			// The steam sound plays only when this toggle turns the vent on.
			vent.on = !vent.on;
			StartCoroutine(SpinWheel());
			SFXManager.PlaySound(valveSound);
			if(vent.on) {
				SFXManager.PlaySound(steamSound);
			}
		}
	}

	private System.Collections.IEnumerator SpinWheel() {
		Transform t = valveWheel.transform;

		float spinCounter = 0;
		// At 5π radians per second for about one second, the wheel makes about 2.5 turns;
		// RotateAroundLocal takes radians.
		float rotateAngle = Mathf.PI*5;
	
		while(spinCounter < 1) {
			t.RotateAroundLocal(Vector3.forward, rotateAngle*Time.deltaTime);
			spinCounter += Time.deltaTime;
			yield return 0;
		}
	}
	#endregion

	#region Serialization API

	public override Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> save = base.GetSaveData();

		// Stored as 1 or 0 and read back with GetBool.
		save[idDefaultOn] = defaultOn?1:0;

		save[idCornerCount] = _corners.Length;
		for(int i = 0; i < _corners.Length; ++i) {
			save[idCornerBase+i+"x"] = _corners[i].x;
			save[idCornerBase+i+"y"] = _corners[i].y;
			save[idCornerBase+i+"z"] = _corners[i].z;
		}

		save[idValvePositionBase+"x"] = valvePosition.x;
		save[idValvePositionBase+"y"] = valvePosition.y;
		save[idValvePositionBase+"z"] = valvePosition.z;

		return save;
	}

	public override void SetData(Dictionary<string, object> h) {
		base.SetData(h);
		defaultOn = GetBool(h, idDefaultOn);
		int cornerCount = GetInt(h, idCornerCount);

		// BuildPipe indexes corners.Length-2, so it needs at least two corners.
		_corners = new Vector3[cornerCount];

		for(int i = 0; i < _corners.Length; ++i) {
			Vector3 point;
			point.x = GetFloat(h, idCornerBase+i+"x");
			point.y = GetFloat(h, idCornerBase+i+"y");
			point.z = GetFloat(h, idCornerBase+i+"z");
			_corners[i] = point;
		}

		valvePosition.x = GetFloat(h, idValvePositionBase+"x");
		valvePosition.y = GetFloat(h, idValvePositionBase+"y");
		valvePosition.z = GetFloat(h, idValvePositionBase+"z");
	}

	public override void OnDeserialized() {
		base.OnDeserialized();
		// Building waits until SetData has restored the corners and valve position.
		BuildPipe();
	}
	public override void OnPlay() {
		base.OnPlay();
	}
	#endregion

	#region Pipe Creation
	private void BuildPipe() {
		// For each corner of the pipe
		for(int i = 0; i < corners.Length-1; ++i) {
			float startPad;
			if(i == 0) {
				// Skip the corner for the start point, just make it a tube
				startPad = 0;
			} else {
				PlaceCorner(corners[i], corners[i+1], corners[i-1]);
				startPad = cornerSegmentLength;
			}

			float endPad;
			if(i == corners.Length-2) {
				endPad = cornerSegmentLength*4;
			} else {
				endPad = cornerSegmentLength;
			}

			BuildSegment(corners[i], corners[i+1], startPad, endPad);
		}

		// The end piece sits one unit back from the last corner, pointing along the last run. For
		// corners (0,0) and (10,0), straight pieces land at x 0.5 to 7.5 and the end piece lands
		// at x 9.
		Vector3 endDirection = corners[corners.Length-1]-corners[corners.Length-2];
		endDirection.Normalize();

		Transform t = (Instantiate(endSegment) as GameObject).transform;
		t.parent = _transform;
		t.right = endDirection;
		t.localPosition = corners[corners.Length-1]-endDirection;
		t.gameObject.layer = 31;

		// When the end piece points along -x or -y, it is turned half a turn about its local x.
		if(t.right.x == -1 || t.right.y == -1) {
			t.RotateAroundLocal(Vector3.right, Mathf.PI);
		}

		PositionVent(endDirection);

		PositionValveWheel();

		// This is set after PositionVent so that the instance is switched rather than the prefab.
		vent.on = defaultOn;
	}

	private void PositionVent(Vector3 direction) {
		// Instantiate
		vent = Instantiate(vent) as SteamVent;

		// Size and Angle
		Vector3 position = corners[corners.Length-1];
		// The local z becomes minus the pipe's world z, which places the vent at world z 0 when
		// the pipe has no rotation or scale.
		position.z = -transform.position.z;

		vent.transform.parent = transform;
		vent.transform.localPosition = position;
		// The vent's up axis follows the last run's direction in world space.
		vent.transform.up = transform.TransformDirection(direction);
	}

	private void PositionValveWheel() {
		Vector3 position = valvePosition;
		position.z = -transform.position.z;

		// The required SphereCollider is centred on the valve position and given the corner gizmo
		// radius.
		SphereCollider c = collider as SphereCollider;
		c.center = position;
		c.radius = cornerGizmoRadius;
		
		position.z += cornerGizmoRadius;

		// Instantiate
		valveWheel = Instantiate(valveWheel) as GameObject;
		
		Transform t = valveWheel.transform;
		t.parent = transform;
		t.localPosition = position;
	}

	private void BuildSegment(Vector3 start, Vector3 end, float startPad, float endPad) {
		float dimension;
		Vector3 direction = Vector3.zero;
		Vector3 localForward;

		float halfPipeSegment = pipeSegmentLength*0.5f;
		// Figure out the dimension of movement
		if(start.x == end.x) {
			dimension = end.y-start.y;
			localForward = Vector3.up;
			// The start moves past startPad plus half a piece, and the length shrinks by both
			// pads. For example, with start x=0, end x=10, startPad 0 and endPad 2, start.x
			// becomes 0.5 and dimension becomes 8.
			if(dimension < 0) {
				start.y -= startPad+halfPipeSegment;
				dimension += startPad+endPad;
				direction.y = -1;
			} else {
				start.y += startPad+halfPipeSegment;
				dimension -= startPad+endPad;
				direction.y = 1;
			}
		} else {
			dimension = end.x-start.x;
			localForward = Vector3.right;
			if(dimension < 0) {
				start.x -= startPad+halfPipeSegment;
				dimension += startPad+endPad;
				direction.x = -1;
			} else {
				start.x += startPad+halfPipeSegment;
				dimension -= startPad+endPad;
				direction.x = 1;
			}
		}

		// The run length is rounded to whole pieces, and the absolute value makes the count the
		// same for either direction.
		int count = Mathf.Abs(Mathf.RoundToInt(dimension/pipeSegmentLength));
		for(int i = 0; i < count; ++i) {
			Vector3 position = start+(direction*i);
			Vector3 actual = position+(direction*halfPipeSegment);
			Transform t;
			// The check uses the point half a piece past position, which must match valvePosition
			// in all three axes, z included; Unity's Vector3 == allows a tiny tolerance.
			if(actual == valvePosition) {
				t = (Instantiate(valvePipe) as GameObject).transform;

				t.parent = transform;
				t.right = transform.TransformDirection(localForward);
				t.localPosition = actual;
				t.gameObject.layer = 31;
				// Skip one as the valve is two units long
				++i;
			} else {
				t = (Instantiate(pipeSegment) as GameObject).transform;

				t.parent = transform;
				t.right = transform.TransformDirection(localForward);
				t.localPosition = position;
				t.gameObject.layer = 31;
			}
		}
	}

	/// <summary>
	/// The sum of the unit vectors to both neighbours picks the prefab. For example, previous
	/// (-1,0) and next (0,1) sum to (-1,1), which selects cornerBR; a zero component falls to the
	/// else branch.
	/// </summary>
	private void PlaceCorner (Vector3 position, Vector3 next, Vector3 prev) {
		// Pick Orientation
		Vector3 toNext = (next-position).normalized;
		Vector3 toPrev = (prev-position).normalized;

		Vector3 sum = toNext+toPrev;
		GameObject corner;
		if(sum.x > 0) {
			if(sum.y > 0) {
				corner = cornerBL;
			} else {
				corner = cornerTL;
			}
		} else {
			if(sum.y > 0) {
				corner = cornerBR;
			} else {
				corner = cornerTR;
			}
		}

		// Place it
		Transform t = (Instantiate(corner) as GameObject).transform;
		t.parent = _transform;
		t.localRotation = Quaternion.identity;
		t.localPosition = position;
		t.gameObject.layer = 31;
	}

	#endregion
}
