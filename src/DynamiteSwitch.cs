/*
 * A switch wired to one dynamite. The wire path and the dynamite's ID are saved, and once all
 * level objects exist, OnDeserialized turns the ID back into a reference through
 * LevelReader.levelObjects. OnPlay builds a tube mesh along the path. Switch acts only once: it
 * moves the trigger to downPosition and starts a coroutine that runs sparks along the wire at
 * _wireSparkSpeed, then detonates. GenerateWire must run before Switch, because it sets
 * _wireLength and converts _points into the control-point form that the spark path reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//! Handles exploding dynamite based on switch state.
[RequireComponent(typeof(MeshRenderer))]
public class DynamiteSwitch : LevelSaveable
{
    #region Save Data

    // Saving Array
    public const string idDynamite = "dyn";
    //! Wire points length key.
    /*! Saved value corresponds to the number of Vector3 points. */
    public const string idPointsLength = "pl";
    //! Wire point base key.
    public const string idPointBase = "pt";
    /// <summary>
    /// Wire path; the default is a straight 5-unit run at z = _wireDepth. GenerateWire replaces it
    /// with iTween's control-point array.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    Vector3[] _points = new Vector3[] 
    {
        new Vector3(0, 0, _wireDepth),
        new Vector3(5, 0, _wireDepth)
    };
    // Reference ID
    protected int _dynamiteID = -1;

    #endregion

    #region Defines

    // Dynamite Wire
    protected const float _wireDepth = 2.25f;
    protected const int _wireSegments = 4;
    protected const float _wireRadius = 0.1f;
    protected const float _wireSegmentLength = 0.25f;
    protected const float _wireSparkSpeed = 4f;

    #endregion

    #region Private variables

    // Wire
    protected float _wireLength;

    // Inner
    protected bool _switched = false;

    #endregion

    #region External Refrences

    // Reference to whatever it detonates
    public Dynamite dynamite;

    // Refrence to trigger
    public Transform trigger;
    public Vector3 downPosition;
    public ParticleSystem wireSparks;

    #endregion

    #region Save Data Handling

    public Vector3[] points { get { return _points; } }

    public override Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> h = base.GetSaveData();
        
        h.Add(idPointsLength, _points.Length);
        for (int i = 0; i < _points.Length; i++)
        {
            h.Add(idPointBase + i + "x", _points[i].x);
            h.Add(idPointBase + i + "y", _points[i].y);
            h.Add(idPointBase + i + "z", _points[i].z);
        }

        // No key is written when no dynamite is linked; SetData checks for this with ContainsKey.
        if (dynamite)
        {
            h.Add(idDynamite, dynamite.ID);
        }
        
        return h;
    }
    
    public override void SetData(Dictionary<string, object> h)
    {
        base.SetData(h);
        
        // Points are saved as "pt" plus index plus axis, for example "pt0x". The count key sizes
        // the array before the points are read.
        _points = new Vector3[GetInt(h, idPointsLength)];
        
        for (int i = 0; i < _points.Length; i++)
        {
            _points[i].x = GetFloat(h, idPointBase + i + "x");
            _points[i].y = GetFloat(h, idPointBase + i + "y");
            _points[i].z = GetFloat(h, idPointBase + i + "z");
        }
        
        if (h.ContainsKey(idDynamite))
        {
            // Only the ID is kept here, because the dynamite may not be loaded yet. The reference
            // is resolved in OnDeserialized.
            _dynamiteID = GetInt(h, idDynamite);
        }
    }

    public override void OnDeserialized()
    {
        base.OnDeserialized();

        // A missing or unknown ID leaves dynamite unchanged. An entry of another type yields null
        // from the as-cast.
        if (_dynamiteID != -1 && LevelReader.levelObjects.ContainsKey(_dynamiteID))
        {
            dynamite = LevelReader.levelObjects[_dynamiteID] as Dynamite; 
        }
    }

    #endregion

    #region In-Level Functionality

    public override void OnPlay()
    {
        base.OnPlay();
        // The wire mesh is built at play time, not at load time.
        GenerateWire();
    }

    public void Switch()
    {
        if (_switched)
        {
            return;
        }

        // Set first, so any later hit returns early.
        _switched = true;

        trigger.localPosition = downPosition;

        StartCoroutine(DelayedDetonate());
    }

    protected IEnumerator DelayedDetonate()
    {
        wireSparks.Play();
        Transform t = wireSparks.transform;
        // Fraction of the path covered per second is speed divided by length: a 10-unit wire at
        // speed 4 advances 0.4 per second and takes 2.5 s.
        float increment = 1 / (_wireLength / _wireSparkSpeed);
        float percent = 0;

        while (percent < 1f)
        {
            // Interpolates over the control points produced by GenerateWire. The loop exits once
            // percent reaches 1, so the last position used has percent below 1.
            t.localPosition = iTween.Interp(_points, percent);
            percent += increment * Time.deltaTime;

            // Yielding 0 waits one frame, so the sparks advance by deltaTime each frame.
            yield return 0;
        }

        // A switch saved with no dynamite only burns its wire.
        if (dynamite)
            dynamite.Detonate();
        wireSparks.Stop();
    }

    #endregion

    #region Wire Generation

    void GenerateWire()
    {
        // Calculate values
        _wireLength = iTween.PathLength(_points);
        // Places one ring every _wireSegmentLength: a 5-unit wire gives round(5 / 0.25) = 20
        // rings.
        int segments = Mathf.RoundToInt((_wireLength / _wireSegmentLength));

        float t = 1 / (float)segments;
        // Converted after measuring, so _wireLength comes from the raw points. Interp, here and in
        // DelayedDetonate, expects this control-point form.
        _points = iTween.PathControlPointGenerator(_points);

        // Containers
        Vector3[] vertices = new Vector3[segments * (_wireSegments + 1)];
        Vector2[] uvs = new Vector2[vertices.Length];
        // Equals 24 * (segments - 1), that is 8 triangles for each gap between rings; 20 rings
        // give 456 indices.
        int[] triangles = new int[(_wireSegments * segments * 2 - 4) * 3 - 3 * 4]; 

        // Create the points around the circumference
        float increment = 2 * Mathf.PI / _wireSegments;

        // One vertex per side plus a closing copy of the first, so u can run from 0 to 1 around
        // the ring. With 4 sides this gives 5 vertices at radius 0.1.
        Vector3[] circleCrossSection = new Vector3[_wireSegments + 1];
        for (int i = 0; i < circleCrossSection.Length; i++)
        {
            if (i == _wireSegments)
            {
                circleCrossSection[i] = circleCrossSection[0];
            }
            else
            {
                circleCrossSection[i] = new Vector3(Mathf.Cos(increment * i), Mathf.Sin(increment * i), 0) * _wireRadius;
            }
        }

        // Index template for one gap. Side i joins vertices i and i + 1 on this ring with i + 5
        // and i + 6 on the next ring, where 5 is the ring length; the template is later offset by
        // the ring's start index.
        int[] triData = new int[3 * 2 * _wireSegments];
        for (int i = 0; i < _wireSegments; i++)
        {
            int c = i * 6;
            int a = i + 1;
            int b = i + circleCrossSection.Length + 1;

            triData[c + 0] = i + circleCrossSection.Length;
            triData[c + 1] = b;
            triData[c + 2] = i;
            triData[c + 3] = b;
            triData[c + 4] = a;
            triData[c + 5] = i;
        }

        // Create the points along the length
        Matrix4x4 m;
        m = new Matrix4x4();
        for (int i = 0; i < segments; i++)
        {
            Vector3 pos = iTween.Interp(_points, i * t);

            // The last ring has no next sample, so it keeps the previous ring's orientation and
            // only moves.
            if (i < segments - 1)
            {
                // Calculate other plane vector
                Vector3 normal = Vector3.forward;
                // Direction from the next sample back to this one. With world z as the first axis
                // and the cross product as the second, the ring is perpendicular to the wire
                // wherever the wire stays in one z plane.
                Vector3 line = (pos - iTween.Interp(_points, (i + 1) * t)).normalized;
                Vector3 cross = Vector3.Cross(line, normal);

                m.SetColumn(0, normal);
                m.SetColumn(1, cross);
                m.SetColumn(2, line);
            }

            // Transform point to world space
            m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1));

            // Transform the points from crossSection around the new matrix
            int index = i * circleCrossSection.Length;
            for (int j = 0; j < circleCrossSection.Length; j++)
            {
                vertices[index + j] = m.MultiplyPoint(circleCrossSection[j]);
                // u goes around the ring and v is the ring index, so the texture repeats once per
                // segment length.
                uvs[index + j] = new Vector2((float)j / _wireSegments, i);
            }

            // There is no gap after the last ring.
            if (i != segments - 1)
            {
                // Generate triangles for the side
                int triIndex = i * triData.Length;
                for (int j = 0; j < triData.Length; j++)
                {
                    triangles[triIndex + j] = triData[j] + index;
                }
            }
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        // A MeshFilter is added on each call.
        gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
    }

    #endregion
}
