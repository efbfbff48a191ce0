/// <summary>
/// NONE is first, so the default value means no direction.
/// </summary>
public enum FrameDirection{ NONE, LEFT, RIGHT, UP, DOWN }; // { направления для диалоговой сцены }
