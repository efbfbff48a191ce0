/*
 * Shows a popup with an item's title, an icon and a buff line taken from the player's equipment
 * grades. UpdateView caches the item and sets visible by whether a buff exists. Show opens the
 * panel only when it is visible and not already active, and fades it in with a TweenAlpha. Hide
 * and the close handler just deactivate the object.
 */
using UnityEngine;
using System.Linq;

public class EquipBuyInfoPanel : MonoBehaviour
{
	public UIWidget content;
	public UISprite arrowUp;
	public UISprite arrowDown;
	public UILabel header;
	public UILabel description;
	public UITexture iconTexture;
	public UIButton closeButton;
	
	private bool visible = true;
	private ArtikulData _artikulData;
	private EquipmentState _equipState;

	private TweenAlpha _tweenAlpha;

	/// <summary>
	/// A null argument reuses the cached item, so UpdateView() refreshes the last one; with nothing
	/// cached it returns without changing anything.
	/// </summary>
	public void UpdateView(ArtikulData artikulData = null)
	{
		if (artikulData != null)
		{
			_artikulData = artikulData;
		}
		if (_artikulData == null)
		{
			return;
		}

		header.text = _artikulData.title;

		var pair  = player.PlayerEquipmentGrades.GetBuffSkill(_artikulData.id);
		// A null buff key makes Show refuse to open; the icon and description are then left as
		// before.
		this.visible = (pair.First != null);
		if (!visible)
		{
			return;
		}

		// Any key other than the three modifiers below keeps this starting index.
		var index = 38;
		switch (pair.First)
		{
			case "MODIFIER_EXP":
				index = QuestIconStorage.EXPERIENCE_ICON;
				break;
			case "MODIFIER_GOLD":
				index = QuestIconStorage.GOLD_ICON;
				break;
			case "MODIFIER_MANA":
				index = QuestIconStorage.MANA_ICON;
				break;
		}
		iconTexture.mainTexture = QuestIconStorage.Get.getGeneralIcon(index).GetTexture();
		var textNum = player.PlayerEquipmentGrades.GetBuffDescription(pair.First, pair.Second);
		// NGUI color markup: [000000] draws the value in black and [-] ends the color.
		description.text = string.Format("[000000]+{0}[-]", textNum);
	}


	public void Show()
	{
		// Skipping when already active keeps a repeated Show from restarting the fade.
		if (!visible || gameObject.activeSelf)
		{
			return;
		}

		if (_tweenAlpha == null)
		{
			_tweenAlpha = GetComponent<TweenAlpha>();
		}
		RSNGUITools.SetActive(gameObject, true);
		RSNGUITools.SetActive(_tweenAlpha.gameObject, true);

		// Rewinding first makes every opening fade in from the tween's start value.
		_tweenAlpha.ResetToBeginning();
		_tweenAlpha.PlayForward();
	}


	public void OnExitClick()
	{
		Hide();
	}


	public void Hide()
	{
		RSNGUITools.SetActive(gameObject, false);
	}
}
