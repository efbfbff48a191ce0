/// <summary>
/// Типы анимаций камеры (анимации должны называться такими именами).
/// </summary>
public enum CameraAnimations
{
	/// <summary>
	/// Members up to PrepareTrick take implicit values from 0 through 58 in declaration order, so
	/// inserting or moving one renumbers every later implicit member.
	/// </summary>
	Idle,
	Jump,
	Subroll,
	MoveLeft,
	MoveRight,
	BridgeBegin,
	BridgeIdle,
	BridgeEnd,
	TrapFallingRocks,
	Damage,
	StartGame,
	Death,
	CrossBarStart,
	CrossBarIdle,
	CrossBarEnd,
	FightBegin,
	FightIdle,
	FightEnd,
	PitfallFallingBegin,
	PitfallFallingIdle,
	PitfallFallingEnd,
	TurnLeft,
	TurnRight,
	DeathIdle,
	KillTwoGuardsBegin,
	KillTwoGuardsEnd,

	FightFatality,
	PitfallFallingEndLong,

	CrossBarSlideUp,
	CrossBarSlideDown,

	FinalGateDragon,
	
	BigHole,
	
	CreateTrapBegin,
	CreateTrapIdle,
	CreateTrapEnd,
	
	WallRunRight,
	WallRunLeft,
	
	Cableway,
	
	Flareroll,
	
	JumpFlipFront,
	JumpFlipRoll,
	JumpFlipSide,

	ParkurJump,
	ParkurJump2,
	ParkurJump3,
	
	WheelFlipBack,
	WheelFlipBack02,
	WheelFlipDouble,
	WheelFlipDouble02,
	
	EagleBegin,
	EagleIdle,
	EagleEnd,

	AssasinJump,
	BoxTrick,
	BoxTrick2,
	
	KillByGroveTop,

	RoofJump,
	FinalGatePortal,

	PrepareTrick,

	/// <summary>
	/// Explicit values resume at 68, leaving 59–67 unused. Nine more implicit members fit above; a
	/// tenth would silently share 68 with RageBegin.
	/// </summary>
	RageBegin = 68,
	RageIdle = 69,
	RageEnd = 70,

	AttackDown = 71,
};
