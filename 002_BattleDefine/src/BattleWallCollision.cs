/*
 * Gives walls a shape for custom hit tests on the XZ plane: either a circle or an axis-aligned
 * rectangle stored as half sizes. Init takes the shape from a BoxCollider or CapsuleCollider and
 * disables it; the capsule wins if both exist. CreateChainWall sets the shape directly, and its
 * IsInit flag makes a later Init skip. InitMapWall widens a rectangular map wall over the
 * rectangles it touches, and IsHit checks a point with a radius against the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleWallCollision : MonoBehaviour
{
    private BattleCharacterBase m_Parent;

    private bool m_IsChainWall;

    public BattleCharacterBase Parent { get { return this.m_Parent; } }
    public enum BODY_SHAPE
    {
        CIRCLE,
        RECT
    }

    public BODY_SHAPE WallShape { get; protected set; }

    public Vector3 WallSize { get; protected set; }

    public bool IsInit { get; protected set; }

    /// <summary>
    /// Walls with a parent or made as chain walls are skipped by InitMapWall merging.
    /// </summary>
    public bool IsGimmickWall { get { return this.Parent != null || this.m_IsChainWall; } }

    void Start()
    {
        Init();
    }

    public void CreateChainWall(BODY_SHAPE shape, Vector3 size)
    {
        WallShape = shape;
        WallSize = size;
        m_IsChainWall = true;
        IsInit = true;
    }

    public void Init()
    {
        // The guard keeps a shape set earlier by CreateChainWall.
        if (IsInit)
        {
            return;
        }
        BoxCollider box_col = this.GetComponent<BoxCollider>();
        if (box_col != null)
        {
            WallShape = BODY_SHAPE.RECT;
            // Box sizes are halved into half extents, the form IsHit and InitMapWall use.
            WallSize = box_col.size * 0.5f;
            // At a Y rotation of 90° or 270° (±1°), the half widths on X and Z are swapped so the
            // rectangle stays axis-aligned in world space.
            if ((89.0f <= this.transform.localEulerAngles.y && this.transform.localEulerAngles.y <= 91.0f)
                || (269.0f <= this.transform.localEulerAngles.y && this.transform.localEulerAngles.y <= 271.0f))
            {
                WallSize = new Vector3(WallSize.z, WallSize.y, WallSize.x);
            }
            box_col.enabled = false;
        }
        CapsuleCollider cap_cor = this.GetComponent<CapsuleCollider>();
        if (cap_cor != null)
        {
            WallShape = BODY_SHAPE.CIRCLE;
            // The X component holds the radius, which is all IsHit reads for a circle.
            WallSize = new Vector3(cap_cor.radius, cap_cor.height, cap_cor.radius);
            cap_cor.enabled = false;
        }
        IsInit = true;
    }

    public void InitGimmick(BattleCharacterBase parent)
    {
        this.m_Parent = parent;
    }

    public void InitMapWall(List<BattleWallCollision> walls)
    {
        // Only this wall is widened; the others change when their own InitMapWall runs.
        if (WallShape != BODY_SHAPE.RECT || IsGimmickWall)
        {
            return;
        }
        for (int i = 0; i < walls.Count; i++)
        {
            if (walls[i].WallShape != BODY_SHAPE.RECT || this == walls[i] || walls[i].IsGimmickWall)
            {
                continue;
            }
            Vector3 within = walls[i].transform.position - this.transform.position;
            // The other wall must cover this wall's Z band. The X check below then needs the
            // ranges to overlap or touch.
            if (Mathf.Abs(within.z) + this.WallSize.z <= walls[i].WallSize.z)
            {
                if (-WallSize.x <= within.x + walls[i].WallSize.x && within.x - walls[i].WallSize.x <= this.WallSize.x)
                {
                    // Example: this wall at x=0 with half width 1, the other at x=1.5 with half
                    // width 1, so min=-1 and max=2.5. The new center is 0.75 and the half width is
                    // 1.75.
                    float min = Mathf.Min(this.transform.position.x - this.WallSize.x, walls[i].transform.position.x - walls[i].WallSize.x);
                    float max = Mathf.Max(this.transform.position.x + this.WallSize.x, walls[i].transform.position.x + walls[i].WallSize.x);
                    Vector3 pos = this.transform.position;
                    pos.x = (min + max) * 0.5f; // 中心を移動
                    this.transform.position = pos;
                    Vector3 size = this.WallSize;
                    size.x = (max - min) * 0.5f; // 横幅に適合させる
                    this.WallSize = size;
                }
            }
            // The same widening along Z, for walls whose X band lies inside the other wall.
            if (Mathf.Abs(within.x) + this.WallSize.x <= walls[i].WallSize.x)
            {
                if (-WallSize.z <= within.z + walls[i].WallSize.z && within.z - walls[i].WallSize.z <= this.WallSize.z)
                {
                    float min = Mathf.Min(this.transform.position.z - this.WallSize.z, walls[i].transform.position.z - walls[i].WallSize.z);
                    float max = Mathf.Max(this.transform.position.z + this.WallSize.z, walls[i].transform.position.z + walls[i].WallSize.z);
                    Vector3 pos = this.transform.position;
                    pos.z = (min + max) * 0.5f; // 中心を移動
                    this.transform.position = pos;
                    Vector3 size = this.WallSize;
                    size.z = (max - min) * 0.5f; // 横幅に適合させる
                    this.WallSize = size;
                }
            }
        }
    }


    public bool IsHit(Vector3 pos, float size)
    {
        Vector3 distance = pos - this.transform.position;
        // Height is ignored, so only XZ distance counts.
        distance.y = 0;
        switch (WallShape)
        {
            case BODY_SHAPE.CIRCLE:
                {
                    float dis = distance.magnitude;
                    // A circle of radius size touches when the center distance is below the sum of
                    // the radii, for example 1.4 < 0.5 + 1.
                    return dis < size + WallSize.x;
                }
            case BODY_SHAPE.RECT:
                // Each axis is widened by size, so the corner zones also count as hits.
                return Mathf.Abs(distance.x) < WallSize.x + size && Mathf.Abs(distance.z) < WallSize.z + size;
        }
        // No other shape exists; this is only reached for values outside the enum.
        return false;
    }
}
