/*
 * Builds and fires a saveable cannon whose fuse is a wire mesh laid along an iTween path. The wire
 * points, barrel angle, fire force and an optional zombie ID are saved, and the zombie reference
 * is restored in OnDeserialized. OnPlay builds the wire, captures the rigidbodies inside the
 * barrel bounds as kinematic children of the barrel, and parents the zombie there. LightFuse burns
 * the fuse from its far end, shrinking the visible wire, then Fire kills the zombie, releases and
 * pushes the bodies inside, and recoils the cannon. MeshLimit holds a 2D segment that can be
 * shifted relative to a point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct MeshLimit {
    private Vector2 _point1;
    private Vector2 _point2;
    

    public MeshLimit(Vector2 p1, Vector2 p2) {
        _point1 = p1;
        _point2 = p2;
    }
    
    /// <summary>
    /// Z is dropped, and the second point lies twice the normal away from the first: point (1,1,0)
    /// with normal (0,1,0) gives (1,1) and (1,3).
    /// </summary>
    public MeshLimit(Vector3 point, Vector3 normal) {
        _point1 = new Vector2(point.x, point.y);
        _point2 = new Vector2(normal.x * 2, normal.y * 2) + _point1;
    }

    public Vector2 point1 {
        get { return _point1; }
    }

    public Vector2 point2 {
        get { return _point2; }
    }

    /// <summary>
    /// Translates the limit around a given point.
    /// </summary>
    /// <param name="point">Point the limit is made relative to.</param>
    public void TransformAroundPoint(Vector2 point) {
        // Both ends move by the same amount, so the segment keeps its length and direction.
        _point1 -= point;
        _point2 -= point;
    }
}

public class Cannon : LevelSaveable {
    
    public const string idZombie = "zmb";
    public const string idPointsLength = "pl";
    public const string idPointBase = "pt";
    public const string idBarrelRot = "barRot";
    public const string idFireForce = "firFor";

    public Zombie zombie;
    public Bounds bounds;
    public Transform barrel;
    public CannonFuse fuse;
    public ParticleSystem fuseFlame;
    public ParticleSystem muzzleFlash;
    public float fireForce = 100;

    [HideInInspector]
    [SerializeField]
    private Vector3[] _points = new Vector3[2] { new Vector3(0, 0, 0), new Vector3(0, 1, 0) };
    protected const float _wireDepth = 0f;
    protected const int _wireSegments = 4;
    protected const float _wireRadius = 0.1f;
    protected const float _wireSegmentLength = 0.25f;
    protected const float _wireSparkSpeed = 4f;
    /// <summary>
    /// -1 means no zombie was saved.
    /// </summary>
    protected int _zombieID = -1;
    protected float _wireLength;
    /// <summary>
    /// V coordinate at the far end of the wire; the fuse material's _Cutoff is set against it to
    /// hide part of the wire.
    /// </summary>
    protected float _wireUVLength;
    protected Material _wireMaterial;
    protected List<Rigidbody> _contents;

    public Vector3[] points {
        get {
            return _points;
        }
    }

    public override Dictionary<string, object> GetSaveData() {
        Dictionary<string, object> h = base.GetSaveData();

        h.Add(idPointsLength, _points.Length);
        for (int i = 0; i < _points.Length; i++) {
            h.Add(idPointBase + i + "x", _points[i].x);
            h.Add(idPointBase + i + "y", _points[i].y);
            h.Add(idPointBase + i + "z", _points[i].z);
        }
        // Only the barrel's Z angle is kept, and SetData rebuilds the rotation from that angle
        // alone.
        h.Add(idBarrelRot, barrel.localRotation.eulerAngles.z);
        h.Add(idFireForce, fireForce);

        // The zombie is stored as its ID. SetData only records it, and OnDeserialized looks it up,
        // leaving zombie unchanged when the ID is absent from LevelReader.levelObjects.
        if (zombie)
            h.Add(idZombie, zombie.ID);

        return h;
    }

    public override void SetData(Dictionary<string, object> h) {
        base.SetData(h);

        _points = new Vector3[GetInt(h, idPointsLength)];
        for (int i = 0; i < _points.Length; i++) {
            _points[i].x = GetFloat(h, idPointBase + i + "x");
            _points[i].y = GetFloat(h, idPointBase + i + "y");
            _points[i].z = GetFloat(h, idPointBase + i + "z");
        }
        barrel.localRotation = Quaternion.Euler(new Vector3(0, 0, GetFloat(h, idBarrelRot)));

        if (h.ContainsKey(idZombie))
            _zombieID = GetInt(h, idZombie);
        // Data without the key falls back to a force of 100.
        if (h.ContainsKey(idFireForce))
            fireForce = GetFloat(h, idFireForce);
        else
            fireForce = 100;
    }

    public override void OnDeserialized() {
        base.OnDeserialized();
        if (_zombieID != -1 && LevelReader.levelObjects.ContainsKey(_zombieID))
            zombie = LevelReader.levelObjects[_zombieID] as Zombie;
    }

    public override void OnPlay() {
        base.OnPlay();

        // Must run first: GenerateWire replaces _points with iTween control points and sets
        // _wireUVLength, and both are used below.
        GenerateWire();

        // The generated array has an extra point at each end, so Length-2 is the last saved point.
        fuse.SetEnd(_points[points.Length-2]);

        Rigidbody r = rigidbody;
        // The sphere radius is the half-diagonal of bounds, so the sphere encloses the whole box.
        // Candidates are then tested against the box in barrel space.
        float rad = Vector3.Magnitude(bounds.extents);
        Vector3 globalCenter = barrel.TransformPoint(bounds.center);
        Collider[] cols = Physics.OverlapSphere(globalCenter, rad, 655360);
        _contents = new List<Rigidbody>(cols.Length);
        for (int i = 0; i < cols.Length; i++) {
            Vector3 possiblePoint = barrel.InverseTransformPoint(cols[i].ClosestPointOnBounds(globalCenter));

            // checks to see if the collision box is too inaccurate in scenarios where edges accidentally collied
            if (!bounds.Contains(barrel.InverseTransformPoint(cols[i].bounds.center)) && !bounds.Contains(possiblePoint))
                continue;

            Rigidbody current = cols[i].rigidbody;
            if (!current)
                continue;

            if (current == r)
                continue;

            // A body with several colliders is captured once.
            if (_contents.Contains(current))
                continue;
            // Captured bodies stop colliding and ride with the barrel until Fire releases them.
            current.detectCollisions = false;
            current.isKinematic = true;
            current.transform.parent = barrel;
            _contents.Add(current);
        }

        _wireMaterial = fuse.renderer.material;
        // A cutoff above the largest V shows the whole wire before lighting.
        _wireMaterial.SetFloat("_Cutoff", _wireUVLength + 1);

        if (!zombie)
            return;

        zombie.transform.parent = barrel;
    }

    /// <summary>
    /// Set the fuse on fire.
    /// </summary>
    public void LightFuse() {
        StartCoroutine(DelayedDetonate());
    }

    /// <summary>
    /// Detonates the cannon and flings anything inside of it.
    /// </summary>
    protected void Fire() {
        if (zombie)
            zombie.Kill(transform.position, null, false);

        // Bodies on layer 8 stay kinematic and parented to the barrel; all other captured bodies
        // get back collisions and physics and are pushed out along -barrel.right.
        for (int i = 0; i < _contents.Count; i++) {
            if (_contents[i].gameObject.layer == 8)
                continue;
            _contents[i].detectCollisions = true;
            _contents[i].isKinematic = false;
            _contents[i].transform.parent = null;
            _contents[i].AddForce(-barrel.right * fireForce, ForceMode.Impulse);
        }

        // A second pass, with another layer mask, pushes bodies in the barrel that were never
        // captured, without changing their physics state.
        float rad = Vector3.Magnitude(bounds.extents);
        Vector3 globalCenter = barrel.TransformPoint(bounds.center);
        Rigidbody r = rigidbody;
        Collider[] cols = Physics.OverlapSphere(globalCenter, rad, 512);
        for (int i = 0; i < cols.Length; i++) {
            Vector3 possiblePoint = barrel.InverseTransformPoint(cols[i].ClosestPointOnBounds(globalCenter));
            if (!bounds.Contains(barrel.InverseTransformPoint(cols[i].bounds.center)) && !bounds.Contains(possiblePoint))
                continue;

            Rigidbody current = cols[i].rigidbody;
            if (!current)
                continue;
            
            if (current == r)
                continue;
            current.AddForce(-barrel.right * fireForce, ForceMode.Impulse);
        }
        muzzleFlash.Play();
        CameraShake.Shake();
        SFXManager.PlaySound("explosion", 0, 0, true);
        if (!r)
            return;
        // Recoil uses a fixed impulse of 100, opposite to the shot direction.
        r.AddForce(barrel.right * 100, ForceMode.Impulse);
    }

    /// <summary>
    /// Wait until the fuse has completely burned away.
    /// </summary>
    /// <returns> null until the fuse is burned away. </returns>
    protected IEnumerator DelayedDetonate() {
        fuseFlame.Play();
        Transform t = fuseFlame.transform;
        // percent runs from 1 down to 0, so the flame travels from the end of the path back to its
        // start while the cutoff hides the burnt part. Example: a 2-unit wire gives an increment
        // of 1 / (2 / 4) = 2 per second, burning out in 0.5 s.
        float increment = 1 / (_wireLength / _wireSegments);
        float percent = 1;
        while (percent > 0) {
            t.localPosition = iTween.Interp(_points, percent);
            percent -= increment * Time.deltaTime;
            _wireMaterial.SetFloat("_Cutoff", percent * _wireUVLength);
            yield return 0;
        }
        // Fire runs only once percent has dropped to 0 or below.
        Fire();
        fuseFlame.Stop();
    }

    /// <summary>
    /// Constructs a wire mesh that begins at the first point in the point set and terminates at the last.
    /// </summary>
    private void GenerateWire() {
        _wireLength = iTween.PathLength(_points);
        // One ring every 0.25 units, the last at the end point. n must be at least 2, or step and
        // the triangle count are invalid.
        int n = Mathf.RoundToInt(_wireLength / _wireSegmentLength);
        float step = 1f / (n - 1);

        // Quarter turns around the ring give a square cross-section with a radius of 0.1.
        float faceStep = (Mathf.PI / 2);
        _points = iTween.PathControlPointGenerator(_points);

        Vector3[] verts = new Vector3[n * (_wireSegments + 1)];
        Vector2[] uvs = new Vector2[verts.Length];
        // With these constants the size works out to 24 * (n - 1): four sides, two triangles each,
        // three indices per triangle for each gap between rings.
        int[] tri = new int[(4 * n - 2) * 2 * (_wireSegments - 1) - 12];

        Vector3[] faceVerts = new Vector3[_wireSegments + 1];
        for (int i = 0; i < faceVerts.Length; i++) {
            // The closing vertex repeats the first in position, so the seam gets its own vertex
            // with u = 1.
            if (i == _wireSegments)
                faceVerts[i] = faceVerts[0];
            else
                faceVerts[i] = new Vector3(Mathf.Cos(faceStep * i), Mathf.Sin(faceStep * i), 0) * _wireRadius;
        }

        int[] faceTri = new int[_wireSegments * 6];
        for (int i = 0; i < _wireSegments; i++) {
            int index = i * 6;
            int n1 = i;
            int n2 = i + 1;
            // Adding faceVerts.Length (5) to an index moves it to the same vertex on the next
            // ring, so each side's quad spans rings i and i + 1.
            int p1 = i + (1 + faceVerts.Length);
            faceTri[index] = n1 + faceVerts.Length;
            faceTri[index + 1] = p1;
            faceTri[index + 2] = n1;
            faceTri[index + 3] = p1;
            faceTri[index + 4] = n2;
            faceTri[index + 5] = n1;
        }

        Matrix4x4 m = new Matrix4x4();
        for (int i = 0; i < n; i++) {
            Vector3 p = iTween.Interp(_points, i * step);
            if (i < n - 1) {
                Vector3 forward, normal, dir;
                forward = Vector3.forward;
                // dir points back toward the previous ring. The ring's local x maps to world Z and
                // its y maps to the normal, which puts the ring perpendicular to the path.
                dir = (p - iTween.Interp(_points, (i + 1) * step)).normalized;
                normal = Vector3.Cross(dir, forward);

                m.SetColumn(0, forward);
                m.SetColumn(1, normal);
                m.SetColumn(2, dir);
            }
            // The last ring keeps the previous ring's orientation and only takes a new position.
            m.SetColumn(3, new Vector4(p.x, p.y, p.z, 1));

            int setIndex = i * faceVerts.Length;
            for (int j = 0; j < faceVerts.Length; j++) {
                verts[setIndex + j] = m.MultiplyPoint(faceVerts[j]);
                // u runs around the ring from 0 to 1, and v is the ring index, so v spans 0 to n -
                // 1 along the wire.
                uvs[setIndex + j] = new Vector2((float)j / _wireSegments, i);
            }
            // The last ring has no next ring to join, so it adds no triangles.
            if (i == n - 1)
                continue;

            int triIndex = i * faceTri.Length;
            for (int j = 0; j < faceTri.Length; j++) {
                tri[triIndex + j] = faceTri[j] + setIndex;
            }
        }
        
        Mesh mesh = new Mesh();
        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = tri;

        fuse.SetMesh(mesh);
        // Matches the largest v, which DelayedDetonate scales by percent.
        _wireUVLength = n - 1;
    }
}
