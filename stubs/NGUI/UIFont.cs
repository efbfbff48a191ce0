// Stand-in for NGUI's UIFont: a plain font holder.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
