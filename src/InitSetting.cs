/*
 * Acts as a trigger that, on the player's first entry per activation, loads setting resources for
 * the SettingId of the parent maze element. In a centre-line run it also moves the player to lane
 * 1 and disables strafing until exit.
 */
using UnityEngine;

public class InitSetting : MonoBehaviour
{
    private bool _isCenterLineRun;
    private bool _isTriggered;
    private PlayerMotor _playerMotor;

    private void OnTriggerEnter(Collider collider)
    {
        if (!collider.gameObject.CompareTag("Player"))
            return;

        if (_isTriggered)
            return;

        // Set before the lookups below, so even an entry that loads nothing blocks re-entry until
        // the player exits.
        _isTriggered = true;

        MazeObjTracker mazeObjTracker = GetComponent<MazeObjTracker>();

        if (mazeObjTracker == null ||
          mazeObjTracker.MObj == null ||
          mazeObjTracker.MObj.ParentMazeElement == null)
          return;
        
        SettingListData settingListData = SettingListStorage.Get.GetSettingListData(mazeObjTracker.MObj.ParentMazeElement.SettingId);
        if (settingListData == null)
            return;

        _playerMotor = collider.gameObject.GetComponent<PlayerMotor>();

        if (_isCenterLineRun)
        {
          int currentStrafePosition = (int)_playerMotor.CurrentStrafePosition;
          // Lane 1 is the centre. From lane 0 the delta is 1 and from lane 2 it is -1. From lane 1
          // nothing changes and strafing stays enabled.
          int delta = 1 - currentStrafePosition;

          if (delta != 0)
          {
            _playerMotor.PlayerController.Strafe(delta);
            _playerMotor.isStrafeEnable = false;
          }
        }

        LevelResourceManager.LoadSettingsSpec(settingListData);
    }

    private void OnTriggerExit(Collider collider)
    {
        if (!collider.gameObject.CompareTag("Player"))
          return;

        if (_isCenterLineRun)
          _playerMotor.isStrafeEnable = true;

        _isTriggered = false;
    }

    private void OnPoolActivate()
    {
        _isTriggered = false;
        StartCoroutine(CheckCenterRun());
    }

    /// <summary>
    /// Reads the flag one frame after activation. An MObj.Value above 0 marks a centre-line run.
    /// </summary>
    private System.Collections.IEnumerator CheckCenterRun()
    {
        yield return null;

        MazeObjTracker mazeObjTracker = GetComponent<MazeObjTracker>();

        if (mazeObjTracker == null ||
          mazeObjTracker.MObj == null ||
          mazeObjTracker.MObj.ParentMazeElement == null)
          yield break;

        _isCenterLineRun = mazeObjTracker.MObj.Value > 0f;
        yield break;
    }
}
