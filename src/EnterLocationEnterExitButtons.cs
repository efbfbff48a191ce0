/*
 * Drives the back, play and unlock buttons on a location-entry HUD. UpdateButtons sets the
 * localized labels and hides all three buttons, and the Visible property toggles the whole button
 * group. Back hides the HUD and runs tutorial checks. Play resets the current audio setting id,
 * starts loading through the HUD and stops the lock arrow. Open prices the location unlock in real
 * money and shows an info window carrying the buy command, the location id and the key id.
 */
using UnityEngine;
using player;

public class EnterLocationEnterExitButtons : MonoBehaviour
{
  public UIWidget btns;
  public EnterLocationHUD enterLocationHUD;
  public UISprite btnBack;
  public UILabel btnBackLabel;
  
  public UISprite btnPlay;
  public UILabel btnPlayLabel;
  
  public UISprite btnOpen;
  public UILabel btnOpenLabel;
  
  private int _locationId;
  private QuestConditionData _keyCondition;
  
  /// <summary>
  /// This starts as true, so the group counts as visible until the setter first runs.
  /// </summary>
  private bool _isVisible = true;
  public bool Visible
  {
    get { return _isVisible; }
    set
    {
      _isVisible = value;
      RSNGUITools.SetActive(btns.gameObject, _isVisible);
    }
  }
  
  public void UpdateButtons()
  {
    btnBackLabel.text = LocalizationStorage.text("enter_location_window.btn_back");
    btnPlayLabel.text = LocalizationStorage.text("enter_location_window.btn_play");
    
    RSNGUITools.SetActive(btnBack.gameObject, false);
    RSNGUITools.SetActive(btnPlay.gameObject, false);
    RSNGUITools.SetActive(btnOpen.gameObject, false);
  }
  
  public void ShowOpenButton(QuestConditionData levelCondition, QuestConditionData keyCondition, int locationId)
  {
  }

  public void OnClickBack()
  {
    AudioManager.Play("InterfaceAudioButtonClick");
    player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_clothes");
    enterLocationHUD.Hide();
    player.PlayerTutorials.Instance.CheckEquipTutorWithAndroidTv();
  }
  
  public void OnClickPlay()
  {
    AudioManager.Play("InterfaceAudioButtonClick");
    AudioManager.CurrentSettingId = -1;
    player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_start_button");
    enterLocationHUD.StartLoad();
    HelperArrow.StopArrowByName("lockarrow");
  }
  
  public void OnClickOpen()
  {
    AudioManager.Play("InterfaceAudioButtonClick");
    int cost = player.PlayerLocation.instance.GetCountRealMoneyForUnlockLocation(_locationId);
    BuyCommand buyCommand = new BuyCommand(InfoWindow.InfoType.UNLOCK_LOCATION_FOR_REAL, cost, BuyPolicy.NeedPolicy(), null);
    // The buy command, location id and key id all go into the shared
    // unlockLocationForRealParameters object before InfoWindow.Show reads it. If _keyCondition is
    // null, the key id is sent as 0.
    InfoWindowParameters.unlockLocationForRealParameters.buyCommand = buyCommand;
    // loc
    InfoWindowParameters.unlockLocationForRealParameters.value1 = _locationId;
    // key id
    InfoWindowParameters.unlockLocationForRealParameters.value2 = _keyCondition == null ? 0 : _keyCondition.value1;
    InfoWindow.Show(InfoWindowParameters.unlockLocationForRealParameters);
  }
}
