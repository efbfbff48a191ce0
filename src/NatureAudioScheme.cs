/*
 * Holds a position, an id and six direction flags per entry, with a damage-type enum. CopyFrom
 * fills an entry from a keyed dictionary of entries.
 */
using System.Collections.Generic;
using UnityEngine;

public struct NatureData
{
	public NatureData(Vector3 pos, int id)
	{
		this.position	= pos;
		this.id			= id;
		this.dirs		= new List<bool>() {false, false, false, false, false, false};
	}

	/// <summary>
	/// This returns the first key in the range whose entry shares this id, or -1. Being a struct
	/// method, it changes only the copy it is called on.
	/// </summary>
	public int CopyFrom(Dictionary<int, NatureData> data, int startIndex, int count)
	{
		int id = this.id;
		
		foreach (int i in data.Keys) 
		{
			if (data[i].id == id && i >= startIndex && i < startIndex + count)
			{
				this.dirs = new List<bool>(data[i].dirs);
				this.position = data[i].position;
			
				return i;
			}
		}
		
		return -1;
	}
	
	public Vector3 position;
	public int id;
	public List<bool> dirs;
}

public enum NatureDamageType
{
	Physic = 0,
	Fire,
	Count
}
