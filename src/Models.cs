/// <summary>
/// The player's model views by their character names.
/// </summary>
public static class Models
{
	public const PlayerMotor.ModelViewType Highlander = PlayerMotor.ModelViewType.Hero;
	public const PlayerMotor.ModelViewType Eagle = PlayerMotor.ModelViewType.Eagle;
}
