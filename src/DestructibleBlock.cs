/*
 * A saveable wall block that links to up to four neighbouring blocks and its wall, shows one of
 * several visual cubes for its state, and breaks apart when a trigger reports a layer-10 collider.
 * Loading runs SetData first, which only records the saved IDs, then OnDeserialized, which
 * resolves them through LevelReader.levelObjects, joins the block to each neighbour with a
 * FixedJoint and picks its first visual. On a hit the block frees its pieces, destroys the
 * projectile and itself, and tells its wall, which reruns IsAnchored for each remaining block and
 * then UpdateCubeType on each.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructibleBlock : LevelSaveable
{
    protected const string anchorKey = "anchor";
    protected const string wallKey = "wall";
    protected const string topKey = "toplink";
    protected const string bottomKey = "bottomlink";
	protected const string leftKey = "leftlink";
	protected const string rightKey = "rightlink";
    protected const string verticalKey = "vertical";

    public DestructibleWall wall;

    public DestructibleBlock topLink;
    public DestructibleBlock rightLink;
    public DestructibleBlock bottomLink;
    public DestructibleBlock leftLink;

    public bool isAnchor;
    public bool vertical;

    public GameObject solidCube;
    public GameObject attachedLeftCube;
    public GameObject attachedRightCube;
    public GameObject unattchedCube;
    public GameObject anchorCube;

    public GameObject endLeftCube;
    public GameObject endRightCube;

    public GameObject centerBrokenLeftCube;
    public GameObject centerBrokenRightCube;

    public GameObject[] destructionsPieces;

    /// <summary>
    /// Set once the block is shown as a chain end and never cleared, so an end block that later
    /// loses its last link keeps end-style visuals instead of broken ones.
    /// </summary>
    bool isEnd;

    /// <summary>
    /// Also read by UpdateCubeType: an isolated end block picks its attached cube from the previous
    /// choice.
    /// </summary>
    private GameObject activeCube;

    /// <summary>
    /// Visited mark for the IsAnchored search; it stays set afterwards, so callers must clear it on
    /// every block before each query.
    /// </summary>
    [HideInInspector]
    public bool anchorChecked;
    [HideInInspector]
    public bool justDestroyed;

    /// <summary>
    /// -1 means no saved link; OnDeserialized only resolves IDs of zero or more.
    /// </summary>
    int wallID = -1;
    int topID = -1;
    int bottomID = -1;
    int leftID = -1;
    int rightID = -1;

    void Awake()
    {
        for (int i = 0; i < destructionsPieces.Length; i++)
            destructionsPieces[i].SetActive(false);
    }

    public override void OnDeserialized()
    {
        if (wallID >= 0)
            wall = LevelReader.levelObjects[wallID] as DestructibleWall;
        if (topID >= 0)
            topLink = LevelReader.levelObjects[topID] as DestructibleBlock;
        if (bottomID >= 0)
            bottomLink = LevelReader.levelObjects[bottomID] as DestructibleBlock;
        if (leftID >= 0)
            leftLink = LevelReader.levelObjects[leftID] as DestructibleBlock;
        if (rightID >= 0)
            rightLink = LevelReader.levelObjects[rightID] as DestructibleBlock;

        // The visual is picked with initialUpdate true, so blocks with a single link start as end
        // pieces.
        UpdateCubeType(true);
        if (topLink != null)
            AddFixedJoint(topLink.rigidbody);
        if (bottomLink != null)
            AddFixedJoint(bottomLink.rigidbody);
        if (leftLink != null)
            AddFixedJoint(leftLink.rigidbody);
        if (rightLink != null)
            AddFixedJoint(rightLink.rigidbody);
    }

    private void AddFixedJoint(Rigidbody connectTo)
    {
        FixedJoint fx = gameObject.AddComponent(typeof(FixedJoint)) as FixedJoint;
        fx.connectedBody = connectTo;
    }

    public void DoTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 10)
        {
            Projectile bullet = other.GetComponent<Projectile>();

            Vector3 contactPoint = other.transform.position;
            Vector3 bulletSpeed = other.rigidbody.velocity * 3;

            foreach (GameObject piece in destructionsPieces)
            {
                piece.SetActive(true);
                // Pieces are unparented first so that Destroy on this object, which also destroys
                // its children, leaves them flying.
                piece.transform.parent = null;
                piece.rigidbody.AddForceAtPosition(bulletSpeed, contactPoint);
            }
            isAnchor = false;
            // Assumes every layer-10 collider carries a Projectile.
            bullet.DestroyProjectile();

            wall.WallChanged();
            // Destroy takes effect at the end of the frame, so the wall's one-frame wait lets
            // neighbours see this block, and their links to it, as null.
            Destroy(gameObject);
            SFXManager.PlaySound(wall.hitSound, 0f, 0f, true);
        }
    }

    public void UpdateCubeType(bool initialUpdate = false)
    {
        solidCube.SetActive(false);
        attachedLeftCube.SetActive(false);
        attachedRightCube.SetActive(false);
        unattchedCube.SetActive(false);
        anchorCube.SetActive(false);

        endLeftCube.SetActive(false);
        endRightCube.SetActive(false);

        centerBrokenLeftCube.SetActive(false);
        centerBrokenRightCube.SetActive(false);
        // Anchors ignore their links and always use the anchor cube.
        if (isAnchor)
        {
            activeCube = anchorCube;
            gameObject.layer = 13;
        }
        else if (vertical)
        {
            // Vertical blocks treat topLink like rightLink and bottomLink like leftLink in the
            // horizontal branch below.
            if (topLink == null && bottomLink != null)
            {
                if (initialUpdate || isEnd)
                {
                    isEnd = true;
                    activeCube = endLeftCube;
                }
                else
                    activeCube = centerBrokenRightCube;
            }
            else if (topLink != null && bottomLink == null)
            {
                if (initialUpdate || isEnd)
                {
                    isEnd = true;
                    activeCube = endRightCube;
                }
                else
                    activeCube = centerBrokenLeftCube;
            }
            else if (topLink == null && bottomLink == null)
            {
                if (initialUpdate || isEnd)
                {
                    if (activeCube == endRightCube)
                        activeCube = attachedLeftCube;
                    else
                        activeCube = attachedRightCube;
                }
                else
                    activeCube = unattchedCube;
            }
            else
                activeCube = solidCube;
        }
        else
        {
            // Example: with only leftLink set, the initial update marks an end and shows
            // endLeftCube; if instead a non-end block loses its right neighbour to a hit, it shows
            // centerBrokenRightCube.
            if (rightLink == null && leftLink != null)
            {
                if (initialUpdate || isEnd)
                {
                    isEnd = true;
                    activeCube = endLeftCube;
                }
                else
                    activeCube = centerBrokenRightCube;
            }
            else if (rightLink != null && leftLink == null)
            {
                if (initialUpdate || isEnd)
                {
                    isEnd = true;
                    activeCube = endRightCube;
                }
                else
                    activeCube = centerBrokenLeftCube;
            }
            else if (rightLink == null && leftLink == null)
            {
                // An isolated end swaps sides: a block showing endRightCube turns to
                // attachedLeftCube, any other, including the null activeCube of a first update, to
                // attachedRightCube.
                if (initialUpdate || isEnd)
                {
                    if (activeCube == endRightCube)
                        activeCube = attachedLeftCube;
                    else
                        activeCube = attachedRightCube;
                }
                else
                    activeCube = unattchedCube;
            }
            else
                activeCube = solidCube;
        }
        activeCube.SetActive(true);
        if (vertical)
            activeCube.transform.localEulerAngles = new Vector3(0, 0, 90);
    }

    /// <summary>
    /// Depth-first search through the links for any anchor block; marking this block before
    /// recursing stops the search from looping through cycles of links.
    /// </summary>
    public bool IsAnchored()
    {
        if (justDestroyed)
            return false;
        // Checked before the visited mark, so an anchor answers true even when already visited.
        if (isAnchor)
            return true;

        if (anchorChecked)
            return false;

        anchorChecked = true;

        // Example: in a row A–B–C where C is the anchor, A marks itself and asks B, B skips A as
        // visited and asks C, which returns true.
        if (rightLink != null && !rightLink.anchorChecked && rightLink.IsAnchored())
            return true;
        if (leftLink != null && !leftLink.anchorChecked && leftLink.IsAnchored())
            return true;
        if (topLink != null && !topLink.anchorChecked && topLink.IsAnchored())
            return true;
        if (bottomLink != null && !bottomLink.anchorChecked && bottomLink.IsAnchored())
            return true;

        return false;
    }

    public override Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> h = base.GetSaveData();

        h.Add(anchorKey, isAnchor ? 1 : 0);
        h.Add(verticalKey, vertical ? 1 : 0);

        // Links are written only when present, so a missing key leaves the matching ID at -1 on
        // load.
        if (wall != null)
            h.Add(wallKey, wall.ID);
        if (topLink != null)
            h.Add(topKey, topLink.ID);
        if (bottomLink != null)
            h.Add(bottomKey, bottomLink.ID);
        if (leftLink != null)
            h.Add(leftKey, leftLink.ID);
        if (rightLink != null)
            h.Add(rightKey, rightLink.ID);

        return h;
    }

    public override void SetData(Dictionary<string, object> h)
    {
        base.SetData(h);

        isAnchor = GetBool(h, anchorKey);
        vertical = GetBool(h, verticalKey);

        if (h.ContainsKey(wallKey))
            wallID = GetInt(h, wallKey);
        if (h.ContainsKey(topKey))
            topID = GetInt(h, topKey);
        if (h.ContainsKey(bottomKey))
            bottomID = GetInt(h, bottomKey);
        if (h.ContainsKey(leftKey))
            leftID = GetInt(h, leftKey);
        if (h.ContainsKey(rightKey))
            rightID = GetInt(h, rightKey);
    }
}
