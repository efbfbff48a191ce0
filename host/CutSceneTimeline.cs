using System.Collections;
using evbenia;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The event track of a video cut scene (the film itself is art, not part of this program): it
	/// asks for the skip button and the vignette, then for each subtitle line in turn.
	/// </summary>
	public class CutSceneTimeline : MonoBehaviour
	{
		public float lineTime = 2.5f;

		private IEnumerator Start()
		{
			Show(CutSceneGuiElementType.SkipButton);
			Show(CutSceneGuiElementType.Vignette);
			while (true)
			{
				Show(CutSceneGuiElementType.TextDialog);
				yield return new WaitForSeconds(lineTime);
			}
		}

		private static void Show(CutSceneGuiElementType element)
		{
			EventManager.Get.FireEvent(EngineEventMessages.SHOW_CUT_SCENE_GUI_ELEMENT, new EventData((int)element));
		}
	}
}
