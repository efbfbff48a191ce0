/*
 * Fills the health sprite by value over total and shows "value/total", with value clamped to
 * total. The splash starts invisible.
 */
using UnityEngine;
using evbenia;

public class RunHealthBar : MonoBehaviour {
	public UISprite healthIndicator;
	public UILabel healthValue;
	public UISprite healthDropSplash;
	public UIWidget targetAnim;
	
	void Start() {
		healthDropSplash.gameObject.RSSetActive(true);
		healthDropSplash.alpha = 0f;
	}

	public void SetHealth(int value, int total) {
		if (value > total) {
			value = total;
		}
		healthIndicator.fillAmount = (float)value/(float)total;
		healthValue.text = string.Format("{0}/{1}", value, total);
	}
}
