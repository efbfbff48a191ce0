/*
 * Serializable camera preset holding field of view, distance, and tween duration with easing.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

[Serializable]
public class FOVPreset
{
	public float fov;
	public float distance;
	public float duration;
	public EaseType easeType;
}
