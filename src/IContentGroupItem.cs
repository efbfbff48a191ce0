	/*
	 * Interface requiring a readable and writable boolean property, isBlockedGroupContent, on
	 * implementers.
	 */
	using UnityEngine;

public interface IContentGroupItem
{
	bool isBlockedGroupContent
	{
		get;
		set;
	}
}
