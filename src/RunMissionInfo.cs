/*
 * Shows the current mission in one of two banners: the gold one for main missions, the regular one
 * otherwise. Start gives both banners a back-reference, hides them, then fills the active one.
 * Update forwards the mission every frame for progress. The banner's completion animation calls
 * ReloadNextMission to load the next mission. Both banners are deactivated when no mission exists.
 */
using evbenia;


using UnityEngine;

public class RunMissionInfo : MonoBehaviour {
	public RunMissionInfoWidget missionInfo;
	public RunMissionInfoWidget missionInfoGold;

	private UIWidget _missionInfoWidget;
	private UIWidget _missionInfoGoldWidget;

	private RunMissionInfoWidget _currentMissionInfo;

	private Mission _currentMission;

	void Start() {
		missionInfo.missionInfo = this;
		missionInfoGold.missionInfo = this;

		missionInfo.gameObject.RSSetActive(true);
		missionInfoGold.gameObject.RSSetActive(true);

		_missionInfoWidget = missionInfo.GetComponent<UIWidget>();
		_missionInfoGoldWidget = missionInfoGold.GetComponent<UIWidget>();
		_missionInfoWidget.alpha = 0f;
		_missionInfoGoldWidget.alpha = 0f;

		SetCurrentMission();
	}

    /// <summary>
    /// Picks the banner and its minWidth, which UpdateSize adds to the measured text widths.
    /// </summary>
    private void SetCurrentMissionInfoWidget()
    {
        if (MissionsManager.instance.IsCurrentMissionMain())
        {
            _missionInfoWidget.alpha = 0f;
            _missionInfoGoldWidget.alpha = 1f;
            _currentMissionInfo = missionInfoGold;
			_currentMissionInfo.minWidth = 151;
        }
        else
        {
            _missionInfoWidget.alpha = 1f;
            _missionInfoGoldWidget.alpha = 0f;
            _currentMissionInfo = missionInfo;
			_currentMissionInfo.minWidth = 136;
        }
    }

	/// <summary>
	/// Clears the old status before filling the banner, and deactivates both banners when there is
	/// no mission.
	/// </summary>
	public void SetCurrentMission() {
        _currentMission = MissionsManager.instance.GetCurrentMission();

        if (_currentMission == null)
        {
			missionInfo.gameObject.RSSetActive(false);
			missionInfoGold.gameObject.RSSetActive(false);

            return;
        }

        SetCurrentMissionInfoWidget();

		_currentMissionInfo.ClearMissionStatusText();
        _currentMissionInfo.SetMissionText(_currentMission.getMessage());
		_currentMissionInfo.SetMissionStatus(_currentMission.getStatus());

		_currentMissionInfo.UpdateSize();
    }

	/// <summary>
	/// Unlike SetCurrentMission, this keeps the banners active and does not clear the status. It
	/// returns false when no mission is left, so the caller stops its slide-back.
	/// </summary>
	public bool ReloadNextMission() {
		_currentMission = MissionsManager.instance.GetCurrentMission();

        if (_currentMission == null)
        {
            return false;
        }

        SetCurrentMissionInfoWidget();

        _currentMissionInfo.SetMissionText(_currentMission.getMessage());
		_currentMissionInfo.SetMissionStatus(_currentMission.getStatus());

		_currentMissionInfo.UpdateSize();

		return true;
	}

	public void UpdateMission() {
		// _currentMissionInfo is set whenever _currentMission is non-null, so this check covers
		// both.
		if (_currentMission != null) {
			_currentMissionInfo.UpdateMission(_currentMission);
		}
	}
}
