// Stand-in for NGUI's UIImageButton: a component the game only looks up; none of its members is called.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
