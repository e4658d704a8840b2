/*
 * Builds a conveyor platform from prefab pieces and moves whatever rests on it. In the editor the
 * belt's length is its x scale. GetSaveData floors that scale into a width, splits width - 2 into
 * 4-, 2- and 1-unit pieces, and saves those counts with the speed. SetData restores the values,
 * sizes the box collider, resets the scale to one and instantiates the end caps and middle pieces
 * as children. The sign of speed picks the _R or _L prefab set; LateUpdate scrolls the matching
 * material, and collision callbacks push contacts along transform.right.
 */
using UnityEngine;
using System.Collections.Generic;

//! Handles all conveyor belt functionality.
public class ConveyorBelt : LevelSaveable
{
    #region Saving Data Keys

    // Save data keys

    //! Width key
    public const string idWidth = "width";
    //! Amount 4x key
    public const string idAmount4x = "a4x";
    //! Amount 2x key
    public const string idAmount2x = "a2x";
    //! Amount 1x key
    public const string idAmount1x = "a1x";
    //! Top left offset key
    public const string idtopLeftOffset = "tLo";
    //! Top right offset key
    public const string idtopRightOffset = "tRo";
    //! Bottom left offset key
    public const string idbottomLeftOffset = "bLo";
    //! Bottom right offset key
    public const string idbottomRightOffset = "bRo";
    //! Conveyor speed key
    public const string conveyorSpeedKey = "spd";

    #endregion

    #region Defines

    // Defines
    const float uAnimRatio = -0.02f;

    #endregion

    #region Private Variables

    // Layers
    const int staticPlatformLayer = 13;

    // Physics
    public PhysicMaterial physicsMat;

    // Gameobjects
    GameObject segment1x;
    /// <summary>
    /// Holds the active prefab set, chosen from the _R or _L references by SetSegmentGameObjects. A
    /// size whose prefab is missing gets no pieces in DetermineSegments.
    /// </summary>
    GameObject segment2x;
    GameObject segment4x;
    GameObject endSegmentL;
    GameObject endSegmentR;

    // Hard references
    public GameObject segment1x_R;
    public GameObject segment2x_R;
    public GameObject segment4x_R;
    public GameObject endSegmentL_R;
    public GameObject endSegmentR_R;

    public GameObject segment1x_L;
    public GameObject segment2x_L;
    public GameObject segment4x_L;
    public GameObject endSegmentL_L;
    public GameObject endSegmentR_L;

    // Amounts
    int width;
    /// <summary>
    /// Piece counts. DetermineSegments computes them from width when saving; SetData reads them
    /// back directly when loading.
    /// </summary>
    int _amount4x;
    int _amount2x;
    int _amount1x;

    #endregion

    #region Editor Variables

    public Material uvMaterialRight;
    public Material uvMaterialLeft;
    public float speed = 100;
    public float boxColliderY = 0.5f;
    /// <summary>
    /// Scroll rate in u per second, set from speed * uAnimRatio; a speed of 100 gives -2.
    /// </summary>
    Vector2 uvAnimationRate = new Vector2(-2.0f, 0.0f);
    public string textureName = "_MainTex";
    Vector2 uvOffset = Vector2.zero;

    #endregion

    #region Initialization functionality

    void Awake()
    {
        SetSegmentGameObjects();
        // SetData repeats this after loading, because the saved speed can differ from the
        // inspector value.
        uvAnimationRate = new Vector2(speed * uAnimRatio, 0);
    }

    void SetSegmentGameObjects()
    {
        // Zero or positive speed selects the right-moving set, and negative speed the left-moving
        // one. This is called again before each use, so a speed changed after Awake is honoured.
        segment1x = speed >= 0 ? segment1x_R : segment1x_L;
        segment2x = speed >= 0 ? segment2x_R : segment2x_L;
        segment4x = speed >= 0 ? segment4x_R : segment4x_L;
        endSegmentL = speed >= 0 ? endSegmentL_R : endSegmentL_L;
        endSegmentR = speed >= 0 ? endSegmentR_R : endSegmentR_L;
    }

    void DetermineSegments()
    {
        // Convert into blocks
        int blockWidth = width - 2;
        // The two end pieces take one unit each, so only width - 2 is split, largest pieces first.
        // Width 11 leaves 9: two 4x pieces (remainder 1), no 2x piece and one 1x piece.
        _amount4x = 0;
        _amount2x = 0;
        _amount1x = 0;

        SetSegmentGameObjects();

        if (segment4x)
        {
            _amount4x = Mathf.FloorToInt(blockWidth / 4);
            blockWidth -= _amount4x * 4;
        }

        if (segment2x)
        {
            _amount2x = Mathf.FloorToInt(blockWidth / 2);
            blockWidth -= _amount2x * 2;
        }

        // Any remainder becomes 1x pieces. If there is no 1x prefab, the remainder gets no pieces.
        if (segment1x)
        {
            _amount1x = blockWidth;
        }
    }

    void FillPlatform()
    {
        SetSegmentGameObjects();

        // pos tracks the centre of the last piece placed. It starts at the centre of the first
        // unit cell: width 11 gives -5.5 + 0.5 = -5.
        Vector3 pos = new Vector3(width * -0.5f, 0, 0);
        pos.x += 0.5f;

        GameObject g = Instantiate(endSegmentL) as GameObject;
        Transform t = g.transform;

        t.parent = transform;
        t.localPosition = pos;
        t.localRotation = Quaternion.identity;

        // Each piece is moved to staticPlatformLayer as it is created.
        g.layer = staticPlatformLayer;

        for (int i = 0; i < _amount1x; ++i)
        {
            pos.x += 1;

            g = Instantiate(segment1x) as GameObject;
            t = g.transform;

            t.parent = transform;
            t.localPosition = pos;
            t.localRotation = Quaternion.identity;

            g.layer = staticPlatformLayer;
        }

        // Backs off half a unit so that adding 2 lands on the centre of a 2x piece: after a 1x
        // piece centred at c, the next 2x piece is centred at c + 1.5.
        pos.x -= 0.5f;

        for (int i = 0; i < _amount2x; ++i)
        {
            pos.x += 2;

            g = Instantiate(segment2x) as GameObject;
            t = g.transform;

            t.parent = transform;
            t.localPosition = pos;
            t.localRotation = Quaternion.identity;

            g.layer = staticPlatformLayer;
        }

        // Backs off one unit so that adding 4 centres a 4x piece. Width 11 with counts 2/0/1
        // places pieces at -5, -4, -1.5 and 2.5, then the right end at 5.
        pos.x--;

        for (int i = 0; i < _amount4x; ++i)
        {
            pos.x += 4;

            g = Instantiate(segment4x) as GameObject;
            t = g.transform;

            t.parent = transform;
            t.localPosition = pos;
            t.localRotation = Quaternion.identity;

            g.layer = staticPlatformLayer;
        }

        // Adds half the last block (2 here, the pre-shifts having equalised block sizes) plus half
        // of the one-unit end piece.
        pos.x += 2.5f;

        g = Instantiate(endSegmentR) as GameObject;
        t = g.transform;

        t.parent = transform;
        t.localPosition = pos;
        t.localRotation = Quaternion.identity;

        g.layer = staticPlatformLayer;
    }

    #endregion

    #region Save Data Functionality

    public override Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> h = base.GetSaveData();

        // Total Width
        width = Mathf.FloorToInt(transform.localScale.x);

        // Speed
        h.Add(conveyorSpeedKey, speed);

        // Runs after width has been taken from the floored x scale (11.7 gives 11), because the
        // counts depend on it.
        DetermineSegments();

        h.Add(idWidth, width);
        h.Add(idAmount4x, _amount4x);
        h.Add(idAmount2x, _amount2x);
        h.Add(idAmount1x, _amount1x);

        return h;
    }

    public override void SetData(Dictionary<string, object> h)
    {
        base.SetData(h);

        width = GetInt(h, idWidth);
        _amount4x = GetInt(h, idAmount4x);
        _amount2x = GetInt(h, idAmount2x);
        _amount1x = GetInt(h, idAmount1x);
        speed = GetFloat(h, conveyorSpeedKey);

        uvAnimationRate = new Vector2(speed * uAnimRatio, 0);

        // The collider is sized from the loaded width before the scale is reset, so it still
        // covers the belt's full length once the object is 1 x 1 x 1.
        SetupCollision();

        // Fix the scaling to 1x1
        transform.localScale = Vector3.one;

        // Add the pieces of the platform
        FillPlatform();
    }

    #endregion

    #region Collision Functionality

    void SetupCollision()
    {
        BoxCollider bc = GetComponent<BoxCollider>();

        // Reuses an existing BoxCollider, so repeated loads don't stack colliders.
        if (!bc)
        {
            bc = gameObject.AddComponent<BoxCollider>();
        }

        // Collider is width long on x, boxColliderY high, with a fixed depth of 4 in local units.
        bc.size = new Vector3(width, boxColliderY, 4);
        bc.material = physicsMat;
    }

    void OnCollisionStay(Collision collision)
    {
        Rigidbody rb = collision.gameObject.rigidbody;

        if (rb != null)
        {
            Vector3 v = rb.velocity;
            // Only the x component is replaced; y and z velocity are kept. The value is speed *
            // deltaTime along transform.right, so speed 100 at a 0.02 s frame gives 2 for an
            // unrotated belt.
            v.x = (speed * Time.deltaTime * transform.right).x;

            rb.velocity = v;
        }
        else
        {
            // Objects without a Rigidbody are moved directly by the same per-frame distance.
            collision.gameObject.transform.Translate(speed * Time.deltaTime * transform.right);
        }
    }

    void OnTriggerStay(Collider collider)
    {
        Debug.Log("Conveyor trigger");
        collider.transform.Translate(speed * Time.deltaTime * transform.right);
    }

    #endregion

    #region In-Level Functionality

    void LateUpdate()
    {
        // The offset accumulates every frame and is written to the referenced material, so every
        // renderer using that material scrolls with it.
        uvOffset += uvAnimationRate * Time.deltaTime;

        // Positive speed drives the right material; any other speed drives the left one.
        if (speed > 0)
        {
            uvMaterialRight.SetTextureOffset(textureName, uvOffset);
        }
        else
        {
            uvMaterialLeft.SetTextureOffset(textureName, uvOffset);
        }
    }

    #endregion
}
