// Stand-in for Vectrosity (VectorLine, Vector, VectorManager): plain holders of the lines and their visibility entries.
using System.Collections.Generic;
using UnityEngine;

public class VectorLine
{
	public bool active = true;
}

public static class Vector
{
	public static void Active(VectorLine line, bool active)
	{
		if (line != null)
			line.active = active;
	}

	public static void DestroyLine(ref VectorLine line)
	{
		line = null;
	}
}

public static class VectorManager
{
	private static readonly List<KeyValuePair<Transform, VectorLine>> mEntries = new List<KeyValuePair<Transform, VectorLine>>();

	// The entry's index comes back in the caller's RefInt (any class built from an int with a public int field i).
	public static void VisibilitySetup<T>(Transform thisTransform, VectorLine line, out T objectNum) where T : class
	{
		mEntries.Add(new KeyValuePair<Transform, VectorLine>(thisTransform, line));
		objectNum = (T)System.Activator.CreateInstance(typeof(T), new object[] { mEntries.Count - 1 });
	}

	public static void VisibilityRemove(int objectNumber)
	{
		if (objectNumber >= 0 && objectNumber < mEntries.Count)
			mEntries[objectNumber] = new KeyValuePair<Transform, VectorLine>(null, null);
	}

	public static void DrawArrayLine2(int objectNumber)
	{
	}

	public static void SetupBoundsMesh(GameObject go, VectorLine line)
	{
	}
}
