/*
 * One trail sample holding a position, its up direction and a time value.
 */
using evbenia;
using UnityEngine;

struct TronTrailSection
{
	public Vector3 point;
	public Vector3 upDir;
	public float time;
}
