/// <summary>
/// Surfaces under the player's feet, as PlayerAnimation.FootPlace holds them.
/// </summary>
public static class FootID
{
	public const PlayerAnimation.FootPlaceType None = PlayerAnimation.FootPlaceType.None;
	public const PlayerAnimation.FootPlaceType Water = PlayerAnimation.FootPlaceType.Water;
	public const PlayerAnimation.FootPlaceType Wood = PlayerAnimation.FootPlaceType.Wood;
	public const PlayerAnimation.FootPlaceType Stone = PlayerAnimation.FootPlaceType.Stone;
}
