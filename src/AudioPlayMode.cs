/// <summary>
/// Ways to pick the next audio clip; ForwardLoop is 0, the default.
/// </summary>
public enum AudioPlayMode
{
	ForwardLoop,
	ForwardFromFirst,
	Shuffle,
	Random
}
