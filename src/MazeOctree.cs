/*
 * Static grid that sorts maze elements into cubic cells of edge Size, each a MazeOctreeElement
 * stored in OctreeList. Init must run first. ConnectMazeElement then creates cells on demand.
 * CalcActiveOctreeElements activates the cell around the player, which sets ActiveOctreeElement.
 * RebuildMazeElement spawns elements from that cell's neighbourhood.
 */
using System.Collections.Generic;
using UnityEngine;

public class MazeOctree : MonoBehaviour
{
    public static List<MazeOctreeElement> OctreeList;
    public static MazeOctreeElement ActiveOctreeElement = null;
    public static int Size = 0;
    private static int rebuildIndex = 0;

    /// <summary>
    /// ClearOctree runs before the list is replaced, so elements in old cells are deinitialised.
    /// Size must be nonzero, or GetOctreeElementPosition divides by zero.
    /// </summary>
    public static void Init(int iSize)
    {
        Size = iSize;
        ActiveOctreeElement = null;
        ClearOctree();
        OctreeList = new List<MazeOctreeElement>();
    }

    public static void ClearOctree()
    {
        if (OctreeList != null)
        {
            for (int i = 0; i < OctreeList.Count; i++)
            {
                OctreeList[i].DeInitAll();
                OctreeList[i] = null;
            }
            OctreeList.Clear();
        }
    }

    public static void Update()
    {
    }

    /// <summary>
    /// Floor division to a cell index. With Size 10: 25 gives 2, -5 gives -1 rather than 0, and -10
    /// stays exactly -1.
    /// </summary>
    private static int GetOctreeElementPosition(int iPos)
    {
        int retn = iPos / Size;
        if (iPos % Size != 0 && iPos < 0) retn--;
        return retn;
    }

    private static MazeOctreeElement GetMazeOctreeElementByXYZ(Vector3 iPosition)
    {
        for (int i = 0; i < OctreeList.Count; i++)
        {
            // Cell corners are whole multiples of Size, so a small tolerance is enough to match
            // them in this linear search.
            if ((OctreeList[i].Position - iPosition).sqrMagnitude < 0.1f) return OctreeList[i];
        }
        return null;
    }

    public static void ConnectMazeElement(MazeElement iMazeElement)
    {
        // Coordinates are truncated to int before the cell index is computed.
        int _x = GetOctreeElementPosition((int)iMazeElement.Position.x);
        int _y = GetOctreeElementPosition((int)iMazeElement.Position.y);
        int _z = GetOctreeElementPosition((int)iMazeElement.Position.z);
        Vector3 pos = new Vector3(_x, _y, _z);
        MazeOctreeElement octreeElement = GetMazeOctreeElementByXYZ(pos * Size);
        if (octreeElement == null)
        {
            octreeElement = new MazeOctreeElement();
            // Position must be set before Init, because Init's neighbour search compares against
            // it.
            octreeElement.Position = pos * Size;
            octreeElement.Init();
            OctreeList.Add(octreeElement);
        }
        octreeElement.AddMazeElement(iMazeElement);
        iMazeElement.mazeOctreeElement = octreeElement;
    }

    public static void CalcActiveOctreeElements(Vector3 iPosition)
    {
        if (OctreeList == null) return;
        int _x = GetOctreeElementPosition((int)iPosition.x);
        int _y = GetOctreeElementPosition((int)iPosition.y);
        int _z = GetOctreeElementPosition((int)iPosition.z);
        Vector3 pos = new Vector3(_x, _y, _z) * Size;
        MazeOctreeElement oe;
        // While the position stays in the active cell, nothing changes. If no cell exists at the
        // new position, the previous active cell stays in effect.
        if (ActiveOctreeElement != null && pos == ActiveOctreeElement.Position)
        {
            oe = ActiveOctreeElement;
        }
        else
        {
            oe = GetMazeOctreeElementByXYZ(pos);
            if (oe != null) oe.SetActive(iPosition);
        }
    }

    public static void RebuildMazeElement(Vector3 iPosition, int iLevel, Vector4 iInitBox)
    {
        // Does nothing until some cell has been activated.
        if (ActiveOctreeElement != null) ActiveOctreeElement.InitMazeElements(iPosition, iLevel, iInitBox);
    }

    public static void DrawGizmos()
    {
        if (OctreeList == null) return;
        for (int i = 0; i < OctreeList.Count; i++)
        {
            OctreeList[i].DrawGizmos();
        }
    }

    /// <summary>
    /// A cell left empty is unlinked from its neighbours and dropped from OctreeList.
    /// </summary>
    public static void RemoveMazeElement(MazeElement iMazeElement)
    {
        if (iMazeElement.mazeOctreeElement != null)
        {
            iMazeElement.mazeOctreeElement.MazeElementList.Remove(iMazeElement);
            if (iMazeElement.mazeOctreeElement.MazeElementList.Count == 0)
            {
                iMazeElement.mazeOctreeElement.RemoveFromNear();
                OctreeList.Remove(iMazeElement.mazeOctreeElement);
            }
        }
    }
}
