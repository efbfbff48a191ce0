using UnityEngine;

/// <summary>
/// A resource picture flying across the run HUD: the container tween moves it along x and the
/// item tween along y, both from the hero's screen point to the counter. It goes back to
/// PoolForCollectResource when the tweens finish.
/// </summary>
public class AnimationDropItem : MonoBehaviour
{
	public UIPlayTween playTween;
	public TweenPosition containerTween;
	public TweenPosition itemTween;
	public UITexture icon;

	public void SetParamsAnimationDropContainer(int target, int start)
	{
		if (containerTween == null)
		{
			return;
		}
		containerTween.from = new Vector3(start, containerTween.from.y, containerTween.from.z);
		containerTween.to = new Vector3(target, containerTween.to.y, containerTween.to.z);
	}

	public void SetParamsAnimationDropItem(int target, int start)
	{
		if (itemTween == null)
		{
			return;
		}
		itemTween.from = new Vector3(itemTween.from.x, start, itemTween.from.z);
		itemTween.to = new Vector3(itemTween.to.x, target, itemTween.to.z);
	}

	public void SetImageDropByIconId(int iconId)
	{
		if (icon == null)
		{
			return;
		}
		QuestIconData iconData = QuestIconStorage.Get.getGeneralIcon(iconId);
		if (iconData != null)
		{
			icon.mainTexture = iconData.GetTexture();
		}
	}

	/// <summary>
	/// Set as the play tween's finish callback in the HUD prefab.
	/// </summary>
	public void OnAnimationFinished()
	{
		PoolForCollectResource.Get.ReturnElementInPool(gameObject);
	}
}
