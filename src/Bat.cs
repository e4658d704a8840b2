/*
 * A zombie variant that either starts out flying or hangs asleep until its BatAsleep trigger calls
 * WakeUp. Speed, the awake flag and the waypoints are saved as flat keys and read back by SetData.
 * OnPlay turns the waypoints into an iTween path whose first point is the bat's center. Update
 * then moves the bat along that path at a steady fraction per second, restarting a closed path and
 * reversing at the ends of an open one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bat : Zombie {
    protected const string idSpeed = "speed";
    protected const string idAwakeAtStart = "aStart";
    protected const string idWaypointCount = "wCount";
    protected const string idWaypointBase = "w";

    public bool awakeAtStart;
    public BatAsleep batAsleep;
    [HideInInspector]
    [SerializeField]
    private bool _circularMovement;
    public Transform centerPoint;
    public float moveSpeed;
    public float rotationSpeed;
    public string awakeSound;
    [SerializeField][HideInInspector]
    private Vector3[] _waypoints = new Vector3[1]; // we reserve the first waypoint to be the bats destination while active
    /// <summary>
    /// Position along the path, from 0 at the start to 1 at the end.
    /// </summary>
    private float _pathLocation;
    /// <summary>
    /// Fraction of the path covered per second; its sign flips at each end of an open path.
    /// </summary>
    private float _pathMoveSpeed;
    /// <summary>
    /// Gap from the transform's pivot to the center point, added back so that the center point, not
    /// the pivot, follows the path.
    /// </summary>
    private Vector3 _offset;

    public Vector3[] waypoints {
        get {
            return _waypoints;
        }
    }

    public bool circularMovement {
        get {
            return _circularMovement;
        }
    }
    

    public override Dictionary<string, object> GetSaveData() {
        Dictionary<string, object> h = base.GetSaveData();

        h.Add(idSpeed, moveSpeed);
        h.Add(idAwakeAtStart, awakeAtStart ? 1 : 0);
        h.Add(idWaypointCount, _waypoints.Length);
        for (int i = 0; i < _waypoints.Length; i++) {
            // Each waypoint component gets its own key, e.g. waypoint 2's y is stored under "w2y".
            // SetData rebuilds the same names from the saved count.
            h.Add(idWaypointBase + i + "x", _waypoints[i].x);
            h.Add(idWaypointBase + i + "y", _waypoints[i].y);
            h.Add(idWaypointBase + i + "z", _waypoints[i].z);
        }

        return h;
    }

    public override void SetData(Dictionary<string, object> h) {
        base.SetData(h);

        moveSpeed = GetFloat(h, idSpeed);
        awakeAtStart = GetBool(h, idAwakeAtStart);
        int waypointCount = GetInt(h, idWaypointCount);
        // A saved count of 0 leaves an empty array.
        _waypoints = new Vector3[waypointCount];
        for (int i = 0; i < _waypoints.Length; i++) {
            _waypoints[i].x = GetFloat(h, idWaypointBase + i + "x");
            _waypoints[i].y = GetFloat(h, idWaypointBase + i + "y");
            _waypoints[i].z = GetFloat(h, idWaypointBase + i + "z");
        }

        // A path whose last point repeats the first counts as closed, and Update restarts it at 0
        // instead of reversing.
        if (_waypoints.Length > 1 && _waypoints[0] == _waypoints[_waypoints.Length-1])
            _circularMovement = true;
    }

    public override void OnPlay() {
        base.OnPlay();

        if (awakeAtStart)
            batAsleep.gameObject.SetActive(false);
        else
            zombieSkinned.SetActive(false);

        // Replaced with the live center so the path starts where the bat is placed. With a single
        // waypoint nothing else is set up, and _offset stays zero.
        _waypoints[0] = centerPoint.position;

        if (_waypoints.Length <= 1)
            return;

        // Length is measured on the plain points, before iTween adds its control points. Dividing
        // by it turns the speed into a fraction of the path per second: moveSpeed 3 on a 12-unit
        // path gives 0.25, so one pass takes 4 seconds.
        float pathLength = iTween.PathLength(_waypoints);
        _pathMoveSpeed = moveSpeed / pathLength;
        _waypoints = iTween.PathControlPointGenerator(_waypoints);

        _offset = centerPoint.position - transform.position;
    }

    public override void Kill(Vector3 hitPosition, Vector3 hitDirection, Collider hit = null, bool projectile = false) {
        // The sleeping model is hidden before the base kill runs; every kill adds one to
        // ProgressKeeper.batsKilled.
        if (batAsleep.gameObject.activeInHierarchy)
            batAsleep.gameObject.SetActive(false);
        base.Kill(hitPosition, hitDirection, hit, projectile);
        ProgressKeeper.batsKilled++;
    }
    
    private void Update() {
        if (!zombieSkinned.activeInHierarchy)
            return;

        // The bat holds still while the "open" clip plays.
        if (_skinnedAnimation.IsPlaying("open"))
            return;

        // if there's only one waypoint, it's destination is hanging from the ceiling and the bat doesn't need to move.
        if (_waypoints.Length <= 1)
            return;

        Vector3 p = iTween.Interp(_waypoints, _pathLocation);

        p += _offset;
        transform.position = p;

        _pathLocation += _pathMoveSpeed * Time.deltaTime;

        // Example of an end on an open path: at 0.98 with speed 0.2 and a 0.2 s frame, the
        // location reaches 1.02. It is clamped to 1, the speed becomes -0.2, and the bat heads
        // back.
        if (_pathLocation < 1 && _pathLocation > 0)
            return;
        

        if (_circularMovement) {
            _pathLocation = 0;
        }
        else {
            if (_pathLocation > 1)
                _pathLocation = 1;
            else
                _pathLocation = 0;
            _pathMoveSpeed = -_pathMoveSpeed;
        }
    }

    public void WakeUp() {
        zombieSkinned.SetActive(true);
        batAsleep.gameObject.SetActive(false);

        _skinnedAnimation.Play("open");
        _skinnedAnimation.PlayQueued("flap");
        // With one waypoint, OnPlay left _offset at zero, so the pivot moves to where the center
        // point was at play start.
        if (_waypoints.Length == 1)
            _transform.position = _waypoints[0] + _offset;

        SFXManager.PlaySound(awakeSound, 0, 0, true);
        StartCoroutine(AlignUp());
    }

    // sets the autostart for the bat to a looping flap animation if Awaked at start, or a dropping idle animation if the bat is to be awoken.
    protected override void StartAnimation() {
        if (awakeAtStart) {
            _skinnedAnimation["flap"].time = Random.Range(0f, 2f);
            _skinnedAnimation.Play("flap");
        }
        else {
            batAsleep.animation["idle"].time = Random.Range(0f, 2f);
            batAsleep.animation.Play();
        }
    }

    // aligns bat to a upright position after being awoken; needed because animation can only rotate in 1 direction (only drops backwards).
    private IEnumerator AlignUp() {
        // The duration is the tilt angle divided by rotationSpeed, e.g. 90 degrees at 180 gives
        // 0.5 s. Each frame rotates about the center point around world Z, and the sign depends on
        // which side of vertical up leans. The last line snaps up to exact vertical.
        float speed = rotationSpeed * Mathf.Deg2Rad;
        float angle = Vector3.Angle(transform.up, Vector3.up);
        float duration = angle / rotationSpeed;
        if (Vector3.Dot(transform.up, Vector3.right) < 0)
            speed = -speed;
        

        float counter = 0;
        while (counter < duration) {
            transform.RotateAround(centerPoint.position, Vector3.forward, speed);
            counter += Time.deltaTime;
            yield return 0;
        }
        transform.up = Vector3.up;
    }
}
