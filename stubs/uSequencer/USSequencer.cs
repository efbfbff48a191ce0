// Stand-in for uSequencer's USSequencer: takes Pause and Stop; nothing plays.
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	public void Pause()
	{
	}

	public void Stop()
	{
	}
}
