/*
 * On click, replays the tutorial background tween, refits the tutorial's view mask, and then
 * reports three tutorial checkpoints in a fixed order.
 */
using UnityEngine;

public class TutorialClickController : MonoBehaviour
{
	private void OnClick()
	{
	    TutorialHUD tutorial = ScreenManager.Get.tutorial;
        tutorial.PlayBackgroundTween();
		tutorial.SetPositionAndSizeViewMask();

	    player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_find_level_element");
	    player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_found_level_element");
        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_pvp_shield_shop");

    }
}
