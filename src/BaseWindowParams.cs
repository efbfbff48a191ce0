/*
 * Groups one window's settings into a single struct, including modality, id, depth, priority,
 * layer and an event, which is copied on assignment.
 */
using UnityEngine;

public struct BaseWindowParams
{
	public bool isModal;
	public int windowId;
	public float depth;
	public int priority;
	public int showInScreen;
	public int layer;
	public bool isDelayed;
	public bool needRelease;
	public bool wholeScreen;
	public GameEvent inEvent;
};
