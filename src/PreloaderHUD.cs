using UnityEngine;

/// <summary>
/// The loading screen: progress bar, step text and the support id.
/// </summary>
public class PreloaderHUD : MonoBehaviour
{
	public UILabel supportId;

	public UISprite progressBar;

	public UILabel progressLabel;

	public UILabel descriptionLabel;

	public void UpdateProgress(float progress, string textDescription)
	{
		progress = Mathf.Clamp01(progress);

		if (progressBar != null)
		{
			progressBar.fillAmount = progress;
		}

		if (progressLabel != null)
		{
			progressLabel.text = Mathf.RoundToInt(progress * 100f) + "%";
		}

		if (descriptionLabel != null)
		{
			descriptionLabel.text = textDescription;
		}
	}
}
