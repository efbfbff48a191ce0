/// <summary>
/// Actions a character can perform, numbered from 0 in order of declaration; None is 0, the value
/// of an unset field.
/// </summary>
public enum Action
{
	None,
	JumpSmall,
	JumpMiddle,
	JumpBig,
	SubRoll,
	JumpObstacle,
	JumpObstacleDop,
	StrafeRight,
	StrafeLeft,
	TurnLeft,
	TurnRight,
	SwordAttackTop1,
	SwordAttackDown1,
	SwordAttackRight1,
	SwordAttackLeft1,
	SwordAttackSimple1,
	JumpFromFireHall,
	CrossbowShoot,
	GetDamageUp,
	RightStrafeJump,
	LeftStrafeJump,
	KnifeThrow,
	BombThrow,
	Pitfall,
	HouseFallDown,
	HouseFallUp,
	GetDamageDown,
	JumpPortal,
	RunFaleWall_Left,
	RunFaleWall_Right,
	JumpLanding,
}
