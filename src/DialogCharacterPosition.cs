/// <summary>
/// Позиция персонажа
/// </summary>
public enum DialogCharacterPosition{ BOTH, LEFT, RIGHT }; // { кто на экране, вид слева, вид справа }
