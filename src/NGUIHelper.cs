/*
 * Measures how wide a label's text prints once NGUI wraps it to a given maximum width, rounded to
 * whole pixels.
 */
using UnityEngine;

public static class NGUIHelper {
	public static int CalculateNeedWidth(UILabel label, int maxWidth) {
		label.UpdateNGUIText();
		
		NGUIText.rectWidth = maxWidth;
		NGUIText.Update(false);
		
		string trimmedMissionTitle;
		NGUIText.WrapText(label.text, out trimmedMissionTitle);
		
		return Mathf.RoundToInt(NGUIText.CalculatePrintedSize(trimmedMissionTitle).x);
	}
}
