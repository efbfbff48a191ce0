/*
 * Carries a drop position and a command result; it starts at the origin with no result.
 */
using UnityEngine;

public class ArtifactsDropEventAnimated
{
	public ArtifactsDropEventAnimated ()
	{
		this.position = Vector3.zero;
		commandResult = null;
	}

    public Vector3 position { get; set;}

    public evbenia.network.CommandResult commandResult { get; set;}
}
