/*
 * Shows a price as its amount plus a currency icon: price type 2 uses rubySpriteName, while 1 and
 * every other value use coinSpriteName.
 */
using UnityEngine;

public class UIPriceView {
	public string coinSpriteName = "icon_gold";
	public string rubySpriteName = "icon_ruby";
	private UILabel _priceLabel;
	private UISprite _iconSprite;

	public UIPriceView(UILabel label, UISprite sprite) {
		_priceLabel = label;
		_iconSprite = sprite;
	}

	public void UpdateData(int priceType, int amount) {
		_priceLabel.text = amount.ToString();
		switch (priceType) {
		case 1:
			_iconSprite.spriteName = coinSpriteName;
			break;
		case 2:
			_iconSprite.spriteName = rubySpriteName;
			break;
		default:
			_iconSprite.spriteName = coinSpriteName;
			break;
		}
	}
}
