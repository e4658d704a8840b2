/*
 * Holds the blocks of one destructible wall and decides which fall after a hit. WallChanged waits
 * a frame, then for each remaining block clears every visited mark and asks IsAnchored; a block
 * with no path to an anchor moves to layer 11 and gets a non-kinematic, woken rigidbody so physics
 * drops it. Visuals of all remaining blocks are refreshed only after every check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructibleWall : LevelSaveable
{
    protected const string blockCountKey = "count";
    public DestructibleBlock[] blocks;

    public string hitSound;

    int[] blockIDs;

    /// <summary>
    /// In the editor, draws a yellow sphere one unit in front of each anchor.
    /// </summary>
    void OnDrawGizmos()
    {
        if (blocks == null)
            return;
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] != null && blocks[i].isAnchor)
            {
                Gizmos.color = Color.yellow;
                Vector3 pos = blocks[i].transform.position;
                pos.z -= 1;
                Gizmos.DrawSphere(pos, .5f);
            }
        }
    }

    public void WallChanged()
    {
        StartCoroutine(DoWallChanged());
    }

    private IEnumerator DoWallChanged()
    {
        yield return 0;

        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] == null)
                continue;
            // The marks must be cleared before each query because IsAnchored leaves them set.
            for (int j = 0; j < blocks.Length; j++)
            {
                if (blocks[j] == null)
                    continue;
                blocks[j].anchorChecked = false;
            }

            if (!blocks[i].IsAnchored())
            {
                blocks[i].gameObject.layer = 11;
                blocks[i].rigidbody.isKinematic = false;
                blocks[i].rigidbody.WakeUp();
            }
        }
        for (int i = 0; i < blocks.Length; i++)
        {
            if (blocks[i] == null)
                continue;
            blocks[i].UpdateCubeType();
        }
    }

    public override Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> h = base.GetSaveData();

        // Example: three blocks with the second destroyed save count 3, IDs under "0" and "2", and
        // -1 under "1".
        h.Add(blockCountKey, blocks.Length);
        for (int i = 0; i < blocks.Length; i++)
            h.Add(i.ToString(), blocks[i] != null ? blocks[i].ID : -1);

        return h;
    }

    public override void SetData(Dictionary<string, object> h)
    {
        base.SetData(h);
        int blockCount = GetInt(h, blockCountKey);
        blockIDs = new int[blockCount];
        for (int i = 0; i < blockCount; i++)
            blockIDs[i] = GetInt(h, i.ToString());
    }

    public override void OnDeserialized()
    {
        // With no saved IDs the existing blocks array is kept; IDs not found in levelObjects
        // become null entries, and found blocks are reparented under the wall.
        if (blockIDs != null && blockIDs.Length > 0)
        {
            blocks = new DestructibleBlock[blockIDs.Length];
            for (int i = 0; i < blockIDs.Length; i++)
            {
                if (LevelReader.levelObjects.ContainsKey(blockIDs[i]))
                {
                    blocks[i] = LevelReader.levelObjects[blockIDs[i]] as DestructibleBlock;
                    blocks[i].transform.parent = transform;
                }
                else
                    blocks[i] = null;
            }
        }
    }
}
