/*
 * Plays or rewinds the TweenPosition animation on each object in positionsTweeners, and
 * PlayAnimations also activates each object before playing it forward.
 */
using UnityEngine;

public class Dialog2DWindow : MonoBehaviour
{
    public GameObject[] positionsTweeners;

    public static void ShowWindow(bool delayed = false)
    {
    }

    public void PlayAnimations()
    {
      for(int i = 0; i < positionsTweeners.Length; i++)
      {
        RSNGUITools.SetActive(positionsTweeners[i].gameObject, true);
        // Each entry needs a TweenPosition component, because the result of GetComponent is used
        // directly.
        positionsTweeners[i].gameObject.GetComponent<TweenPosition>().PlayForward();
      }
    }

    public void ReverseAnimations()
    {
      for(int i = 0; i < positionsTweeners.Length; i++)
        positionsTweeners[i].gameObject.GetComponent<TweenPosition>().PlayReverse();
    }

    public void setDialogData()
    {
    }
}
