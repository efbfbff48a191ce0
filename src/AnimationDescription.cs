/// <summary>
/// An animator state named with its layer, e.g. "Base Layer.Run" on layer 0.
/// </summary>
[System.Serializable]
public class AnimationDescription
{
	public string AnimationName;
	public int LayerIndex;
}
