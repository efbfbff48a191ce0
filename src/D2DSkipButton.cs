/*
 * Button that closes the whole 2D dialog by calling Dialog2D.Get.SkipAll on click.
 */
using UnityEngine;
using evbenia.plugins;

public class D2DSkipButton : MonoBehaviour {
    public void OnClick() {
        Dialog2D.Get.SkipAll();
    }
}
