// Stand-in for NGUI's UIImageButton: a button that shows one of its sprite names on its target sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
}
