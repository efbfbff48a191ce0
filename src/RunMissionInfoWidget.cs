/*
 * One mission banner. It shows the title and status sized to fit their text. When the mission
 * completes, it slides left by its own width, asks RunMissionInfo for the next mission and slides
 * back. _completeAnimationRunning blocks retriggering during the slide-out. The title width is
 * measured once and cached until the next reset.
 */
using evbenia;
using evbenia.plugins;


using Holoville.HOTween;
using Holoville.HOTween.Core;
using HOTween = Holoville.HOTween.HOTween;

using UnityEngine;

public class RunMissionInfoWidget : MonoBehaviour {
	public UILabel title;
	public UILabel value;
	public UISprite done;

	public int minWidth = 136;
	
	public RunMissionInfo missionInfo;

	private UISprite _container;
	/// <summary>
	/// The banner's full rest localPosition, recorded in Start.
	/// </summary>
	private Vector3 _startX;
	private Vector3 _endX;

	private bool _completeAnimationRunning;

	/// <summary>
	/// The cached title width; 0 means measure again.
	/// </summary>
	private int titleWidth;

	private void Awake() {
		_container = GetComponent<UISprite>();
	}

    private void Start() {
		_startX = _container.transform.localPosition;
		done.gameObject.RSSetActive(true);
		done.alpha = 0f;
	}

	public void UpdateMission(Mission mission) {
		UpdateMissionText(mission);

		if (mission.isComplete()) {
			AnimateMissionComplete();
		}
	}

	private void AnimateMissionComplete() {
		// UpdateMission calls this every frame while the mission is complete, so the flag keeps
		// the slide-out from restarting.
		if (_completeAnimationRunning) {
			return;
		}
		
		done.alpha = 1f;
		
		HOTween.To(_container.transform, 1f, new TweenParms()
			.Prop("localPosition", new Vector3(_startX.x - _container.width, _startX.y, _startX.z))
			.Ease(EaseType.EaseOutQuad)
			.AutoKill(true)
			.OnComplete(ResetCurrentMission)
		);
		
		_completeAnimationRunning = true;
	}

	private void ResetCurrentMission() {
		done.alpha = 0f;

		titleWidth = 0;

		// With no next mission, the banner stays off-screen and the flag stays set, so no further
		// completion animation runs.
		if (!missionInfo.ReloadNextMission()) {
			return;
		}

		HOTween.To(_container.transform, 1f, new TweenParms()
			.Prop("localPosition", _startX)
			.Ease(EaseType.EaseOutQuad)
			.OnComplete(onCheckCompleteMission)
			.AutoKill(true)
		);

		_completeAnimationRunning = false;
	}

	private void onCheckCompleteMission() {
		MissionsManager.instance.CheckCompleteMissionCollectPoints();
	}

	private void UpdateMissionText(Mission mission) {
		// An empty status leaves the previous text in place.
		if (mission.getStatus() != string.Empty) {
			SetMissionStatus(mission.getStatus());
		}
	}

	public void ClearMissionStatusText() {
		value.text = string.Empty;
	}

	public void SetMissionText(string text) {
		title.text = text;
	}

	public void SetMissionStatus(string text) {
		value.text = text;
		UpdateSize();
	}

	public void UpdateSize() {
		// The status is measured without wrapping, plus 5 pixels. The title gets what remains of
		// the limit: 560 times phoneUiScale on mobile, otherwise 700. Example: on desktop with
		// minWidth 136 and status width 45, the title may use 519, and the banner is 136 plus
		// title width plus 45.
		int valueWidth = NGUIHelper.CalculateNeedWidth(value, 10000) + 5;

		int titleWidth = this.titleWidth;

		if (this.titleWidth == 0) {
			int maxWidth = DeviceInfo.Get.IsMobile
				? (int)(560f*DeviceInfo.Get.phoneUiScale)
				: 700;
			titleWidth = NGUIHelper.CalculateNeedWidth(title, maxWidth - minWidth - valueWidth);
			this.titleWidth = titleWidth;
		}
		
		title.rightAnchor.absolute = title.leftAnchor.absolute + titleWidth;
		value.leftAnchor.absolute = value.rightAnchor.absolute - valueWidth;

		_container.width = minWidth + titleWidth + valueWidth;
	}
}
