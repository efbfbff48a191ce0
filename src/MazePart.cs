using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One part of an unlimited level: the halls and objects of a deploy part, built once at the
/// origin and cloned by LevelTreeNode wherever the part is placed. Elements named "ExitPoint"
/// are where the next parts join.
/// </summary>
public class MazePart
{
	/// <summary>
	/// Prefab id of the exit point hall, found while parsing the parts; null when no part has one.
	/// </summary>
	public static string ExitPointId = null;

	/// <summary>
	/// How many part choices must pass before a used part may be chosen again.
	/// </summary>
	private const int ReuseDelay = 1;

	private List<MazeElement> _mazeElements = new List<MazeElement>();
	private int _delay = 0;

	public string Id { get; private set; }
	public float MinSpeed { get; private set; }
	public float MaxSpeed { get; private set; }

	public float MinX { get; private set; }
	public float MinY { get; private set; }
	public float MinZ { get; private set; }
	public float MaxX { get; private set; }
	public float MaxY { get; private set; }
	public float MaxZ { get; private set; }

	public MazePart(RunnerLevelPartsData iPartData, MazeGenerator iMazeGenerator, int iSettingId)
	{
		Id = iPartData.Id.ToString(CultureInfo.InvariantCulture);
		MinSpeed = 0f;
		MaxSpeed = 0f;

		// The objects find their hall by position among MazeElements, so the part's halls stand
		// alone in that list while their objects are parsed.
		List<MazeElement> savedElements = iMazeGenerator.MazeElements;
		iMazeGenerator.MazeElements = new List<MazeElement>();
		try
		{
			foreach (RunnerLevelBlocksData blockData in iPartData.runnerLevelBlocksData)
			{
				List<MazeElement> blockElements = iMazeGenerator.CreateMazeElementList(blockData, iSettingId);
				iMazeGenerator.MazeElements.AddRange(blockElements);
				for (int i = 0; i < blockElements.Count; i++)
				{
					MazeElement me = blockElements[i];
					iMazeGenerator.ParseDeployHallObj(blockData, me.Position, me.Direction, me.ElementSize, iSettingId);
				}
				_mazeElements.AddRange(blockElements);
			}
		}
		finally
		{
			iMazeGenerator.MazeElements = savedElements;
		}

		bool isFirst = true;
		for (int i = 0; i < _mazeElements.Count; i++)
		{
			MazeElement me = _mazeElements[i];
			me.mazePart = this;
			if (me.MazeElementTypeString == "ExitPoint")
			{
				ExitPointId = me.PrefabId.ToString(CultureInfo.InvariantCulture);
			}

			float half = Mathf.Max(1, me.ElementSize) * MazeGenerator.ModelScale * 0.5f;
			Vector3 p = me.Position;
			if (isFirst)
			{
				MinX = p.x - half; MinY = p.y; MinZ = p.z - half;
				MaxX = p.x + half; MaxY = p.y + MazeGenerator.ModelScale; MaxZ = p.z + half;
				isFirst = false;
			}
			else
			{
				MinX = Mathf.Min(MinX, p.x - half); MinY = Mathf.Min(MinY, p.y); MinZ = Mathf.Min(MinZ, p.z - half);
				MaxX = Mathf.Max(MaxX, p.x + half); MaxY = Mathf.Max(MaxY, p.y + MazeGenerator.ModelScale); MaxZ = Mathf.Max(MaxZ, p.z + half);
			}
		}
	}

	/// <summary>
	/// Turns a point of the part by the yaw (0, 90, 180 or 270) the part is placed with, the
	/// same way MazeElement.Clone turns the halls.
	/// </summary>
	public Vector3 GetPositionByDirection(int iDirection, float x, float y, float z)
	{
		switch (iDirection)
		{
			case 90:
				return new Vector3(z, y, -x);
			case 270:
				return new Vector3(-z, y, x);
			case 180:
				return new Vector3(-x, y, -z);
			default:
				return new Vector3(x, y, z);
		}
	}

	public bool CanGetThisPart()
	{
		return _delay <= 0;
	}

	public void DecrementDelay()
	{
		if (_delay > 0)
		{
			_delay--;
		}
	}

	public void RestoreDelay()
	{
		_delay = ReuseDelay;
	}

	/// <summary>
	/// A part that was chosen but never built may be chosen again at once.
	/// </summary>
	public void AddBackUnusedPart()
	{
		_delay = 0;
	}

	public List<MazeElement> GetMazeElements(Vector3 iPosition, int iDirection, int iConstructIndex)
	{
		List<MazeElement> result = new List<MazeElement>(_mazeElements.Count);
		for (int i = 0; i < _mazeElements.Count; i++)
		{
			MazeElement me = _mazeElements[i].Clone(this, iPosition, iDirection, iConstructIndex);
			for (int j = 0; j < me.ObjList.Count; j++)
			{
				me.ObjList[j].ParentMazeElement = me;
			}
			result.Add(me);
		}
		return result;
	}

	/// <summary>
	/// True when this part, placed at iPosition with yaw iDirection, overlaps the box between
	/// iMinPos and iMaxPos. Boxes that only touch do not overlap.
	/// </summary>
	public bool CheckBlockSize(Vector3 iPosition, int iDirection, Vector3 iMinPos, Vector3 iMaxPos)
	{
		const float eps = 0.5f;
		Vector3 a = iPosition + GetPositionByDirection(iDirection, MinX, MinY, MinZ);
		Vector3 b = iPosition + GetPositionByDirection(iDirection, MaxX, MaxY, MaxZ);
		Vector3 min1 = Vector3.Min(a, b);
		Vector3 max1 = Vector3.Max(a, b);
		Vector3 min2 = Vector3.Min(iMinPos, iMaxPos);
		Vector3 max2 = Vector3.Max(iMinPos, iMaxPos);

		return min1.x + eps < max2.x && min2.x + eps < max1.x
			&& min1.y + eps < max2.y && min2.y + eps < max1.y
			&& min1.z + eps < max2.z && min2.z + eps < max1.z;
	}

	public void DrawGizmos(Vector3 iPosition, int iDirection)
	{
		Vector3 a = iPosition + GetPositionByDirection(iDirection, MinX, MinY, MinZ);
		Vector3 b = iPosition + GetPositionByDirection(iDirection, MaxX, MaxY, MaxZ);
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube((a + b) * 0.5f, Vector3.Max(a, b) - Vector3.Min(a, b));
	}

	public void Clear()
	{
		_mazeElements.Clear();
		_delay = 0;
	}
}
