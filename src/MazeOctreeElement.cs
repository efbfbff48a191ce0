/*
 * One grid cell holds its maze elements and a list of neighbour cells within one step on each
 * axis, itself included. Links are symmetric: they are built in Init against cells already in
 * MazeOctree.OctreeList, and RemoveFromNear undoes them. SetActive flags the neighbourhood and
 * sorts each cell's elements by distance. InitMazeElements spawns disabled elements inside a box.
 * ClearAllUnInitElemets drops elements that were never spawned, spread over frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MazeOctreeElement
{
    public List<MazeElement> MazeElementList;
    public Vector3 Position = Vector3.zero;
    public bool isActive = false;
    public List<MazeOctreeElement> NearMazeOctreeElements;
    private Vector4 _initBox;
    private Vector3 _posBlock;

    /// <summary>
    /// Also called lazily from AddMazeElement. The neighbour search uses OctreeList as it is at
    /// that moment.
    /// </summary>
    public void Init()
    {
        if (MazeElementList != null) MazeElementList.Clear();
        MazeElementList = new List<MazeElement>();
        NearMazeOctreeElements = new List<MazeOctreeElement>();
        FindNearElements();
    }

    private void FindNearElements()
    {
        // The cell lists itself first, so neighbourhood loops cover its own elements too.
        NearMazeOctreeElements.Add(this);
        for (int i = 0; i < MazeOctree.OctreeList.Count; i++)
        {
            MazeOctreeElement oe = MazeOctree.OctreeList[i];
            if (oe == this) continue;
            // Cell positions differ by multiples of Size, so these divisions are exact. Up to 26
            // cells qualify besides this one.
            int dX = (int)(oe.Position.x - Position.x) / MazeOctree.Size;
            int dY = (int)(oe.Position.y - Position.y) / MazeOctree.Size;
            int dZ = (int)(oe.Position.z - Position.z) / MazeOctree.Size;
            if (Mathf.Abs(dX) <= 1 && Mathf.Abs(dY) <= 1 && Mathf.Abs(dZ) <= 1)
            {
                NearMazeOctreeElements.Add(oe);
                oe.NearMazeOctreeElements.Add(this);
            }
        }
    }

    /// <summary>
    /// Sorts MazeElementList from left to right inclusive by DistToPlayer, nearest first, using the
    /// first element as pivot. DistToPlayer must be filled in first, as SortForPlayerDist does.
    /// </summary>
    private void Quicksort(int left, int right)
    {
        if (left == right) return;
        int i = left + 1;
        int j = right;
        MazeElement pivot = MazeElementList[left];
        while (i < j)
        {
            if (MazeElementList[i].DistToPlayer <= pivot.DistToPlayer) i++;
            else if (MazeElementList[j].DistToPlayer > pivot.DistToPlayer) j--;
            else
            {
                MazeElement tmp = MazeElementList[i];
                MazeElementList[i] = MazeElementList[j];
                MazeElementList[j] = tmp;
            }
        }
        // The scan ends at right only if nothing was farther than the pivot. The pivot is then the
        // farthest, so it moves to the end and the rest is sorted. Otherwise left to i-1 holds the
        // pivot and nearer elements, and i to right the farther ones.
        if (MazeElementList[j].DistToPlayer <= pivot.DistToPlayer)
        {
            MazeElement tmp = MazeElementList[left];
            MazeElementList[left] = MazeElementList[right];
            MazeElementList[right] = tmp;
            Quicksort(left, right - 1);
        }
        else
        {
            Quicksort(left, i - 1);
            Quicksort(i, right);
        }
    }

    /// <summary>
    /// Squared distance keeps the same order without a square root. Lists of zero or one element
    /// are left as they are.
    /// </summary>
    public void SortForPlayerDist(Vector3 iPosition)
    {
        if (MazeElementList.Count <= 1) return;
        for (int i = 0; i < MazeElementList.Count; i++)
        {
            MazeElementList[i].DistToPlayer = (MazeElementList[i].Position - iPosition).sqrMagnitude;
        }
        Quicksort(0, MazeElementList.Count - 1);
    }

    public void RemoveFromNear()
    {
        for (int i = 0; i < NearMazeOctreeElements.Count; i++)
        {
            MazeOctreeElement meoe = NearMazeOctreeElements[i];
            if (meoe == this) continue;
            meoe.NearMazeOctreeElements.Remove(this);
        }
        NearMazeOctreeElements.Clear();
    }

    /// <summary>
    /// Covers this cell and each neighbour, itself included.
    /// </summary>
    public void InitMazeElements(Vector3 iPosition, int iLevel, Vector4 iInitBox)
    {
        for (int i = 0; i < NearMazeOctreeElements.Count; i++)
        {
            MazeOctreeElement meoe = NearMazeOctreeElements[i];
            meoe.CheckAndActivateMazeElements(iPosition, iLevel, iInitBox);
        }
    }

    /// <summary>
    /// Spawns disabled elements inside a box around iPosition on world axes: x forward and y back
    /// along z, z right and w left along x. Height must be within iLevel. For example, box
    /// (30,5,4,4) at z 100 covers z 95 to 130 and x within 4. The box is stored for DrawGizmos.
    /// </summary>
    private void CheckAndActivateMazeElements(Vector3 iPosition, int iLevel, Vector4 iInitBox)
    {
        _initBox = iInitBox;
        _posBlock = iPosition;
        for (int i = 0; i < MazeElementList.Count; i++)
        {
            if (MazeElementList[i].Enabled) continue;
            float dX = MazeElementList[i].Position.x - iPosition.x;
            float dY = Mathf.Abs(MazeElementList[i].Position.y - iPosition.y);
            float dZ = MazeElementList[i].Position.z - iPosition.z;
            if (dZ >= -iInitBox.y && dZ <= iInitBox.x && dX >= -iInitBox.w && dX <= iInitBox.z && dY <= iLevel)
            {
                MazeElementList[i].InitElement(1);
            }
        }
    }

    /// <summary>
    /// Coroutine, so it must run through StartCoroutine. It clears this cell, its neighbours and
    /// their neighbours, one cell per frame, and may visit some cells more than once. At the end it
    /// sets ReadyForGatePlace on the excepted element.
    /// </summary>
    public IEnumerator ClearAllUnInitElemets(MazeElement iMazeElementExcept)
    {
        ClearUnInitElemets(iMazeElementExcept);
        yield return null;
        for (int i = 0; i < NearMazeOctreeElements.Count; i++)
        {
            MazeOctreeElement meoe = NearMazeOctreeElements[i];
            meoe.ClearUnInitElemets(iMazeElementExcept);
            yield return null;
            List<MazeOctreeElement> moel = meoe.NearMazeOctreeElements;
            for (int j = 0; j < moel.Count; j++)
            {
                MazeOctreeElement meoe1 = moel[j];
                if (meoe1 == this) continue;
                meoe1.ClearUnInitElemets(iMazeElementExcept);
                yield return null;
            }
        }
        iMazeElementExcept.ReadyForGatePlace = true;
    }

    private void ClearUnInitElemets(MazeElement iMazeElementExcept)
    {
        for (int i = 0; i < MazeElementList.Count; i++)
        {
            if (MazeElementList[i].Enabled || MazeElementList[i] == iMazeElementExcept) continue;
            MazeElementList.RemoveAt(i);
            // Steps back after RemoveAt so the element that moved into slot i is not skipped.
            i--;
        }
    }

    public void DeInitAll()
    {
        for (int i = 0; i < MazeElementList.Count; i++)
        {
            // Enabled elements are deinitialised with force before the list is cleared.
            if (MazeElementList[i].Enabled) MazeElementList[i].DeInitElement(true);
            MazeElementList[i] = null;
        }
        MazeElementList.Clear();
    }

    public void AddMazeElement(MazeElement iMazeElement)
    {
        if (MazeElementList == null) Init();
        MazeElementList.Add(iMazeElement);
    }

    /// <summary>
    /// Clears earlier active flags first, then flags and sorts the whole neighbourhood. Finally it
    /// records this cell as MazeOctree.ActiveOctreeElement.
    /// </summary>
    public void SetActive(Vector3 iPosition)
    {
        SetUnActive();
        for (int i = 0; i < NearMazeOctreeElements.Count; i++)
        {
            MazeOctreeElement meoe = NearMazeOctreeElements[i];
            meoe.isActive = true;
            meoe.SortForPlayerDist(iPosition);
        }
        MazeOctree.ActiveOctreeElement = this;
    }

    /// <summary>
    /// Spreads through every connected run of active cells. The flag is cleared before recursing,
    /// so no cell is visited twice.
    /// </summary>
    public void SetUnActive()
    {
        for (int i = 0; i < NearMazeOctreeElements.Count; i++)
        {
            MazeOctreeElement meoe = NearMazeOctreeElements[i];
            if (meoe.isActive)
            {
                meoe.isActive = false;
                meoe.SetUnActive();
            }
        }
    }

    /// <summary>
    /// Draws the cell's square at 99% size on x and z, green if active and red if not. Blue lines
    /// run to the midpoints of neighbour centres. Yellow lines show the two sides of the last init
    /// box, but only when its forward extent is positive.
    /// </summary>
    public void DrawGizmos()
    {
        if (isActive) Gizmos.color = Color.green; else Gizmos.color = Color.red;
        Gizmos.DrawLine(Position, Position + new Vector3(MazeOctree.Size, 0, 0) * 0.99f);
        Gizmos.DrawLine(Position, Position + new Vector3(0, 0, MazeOctree.Size) * 0.99f);
        Gizmos.DrawLine(Position + new Vector3(MazeOctree.Size, 0, MazeOctree.Size) * 0.99f, Position + new Vector3(MazeOctree.Size, 0, 0) * 0.99f);
        Gizmos.DrawLine(Position + new Vector3(MazeOctree.Size, 0, MazeOctree.Size) * 0.99f, Position + new Vector3(0, 0, MazeOctree.Size) * 0.99f);
        Vector3 v = new Vector3(MazeOctree.Size, 0, MazeOctree.Size) * 0.5f;
        Vector3 v1 = Position + v;
        Gizmos.color = Color.blue;
        for (int i = 0; i < NearMazeOctreeElements.Count; i++)
        {
            MazeOctreeElement meoe = NearMazeOctreeElements[i];
            Gizmos.DrawLine(v1, (meoe.Position + v + v1) * 0.5f);
        }
        if (_initBox.x > 0)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(_posBlock + new Vector3(-_initBox.w, 0, -_initBox.y), _posBlock + new Vector3(-_initBox.w, 0, _initBox.x));
            Gizmos.DrawLine(_posBlock + new Vector3(_initBox.z, 0, -_initBox.y), _posBlock + new Vector3(_initBox.z, 0, _initBox.x));
        }
    }
}
