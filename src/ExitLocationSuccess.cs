/*
 * Drives the success panel shown when leaving a location: an NPC on a platform with a speech
 * bubble, plus a tap-to-continue label. Setting Visible to true shows the panel and plays the
 * platform and bubble tweens forward in group 1, while HideAnimated plays group 0 and disables
 * them when finished. UpdateNPC picks the quest's character and sizes it for the device. For short
 * characters on non-mobile devices it also lifts the platform and its tweens. SetNPCReplic grows
 * the bubble for long text, and SetPVPMode hides the NPC parts.
 */
using UnityEngine;


using player;
using evbenia.plugins;

public class ExitLocationSuccess : MonoBehaviour
{
	/// <summary>
	/// Vertical lift added to the platform anchors and tween positions for small characters.
	/// </summary>
	private const int _delta         = 320;
	/// <summary>
	/// Baseline bubble height that SetNPCReplic compares the text height against.
	/// </summary>
	private const int _bubbleMinHeight    = 320;

	public UIPanel parentPanel;

	public UIWidget missionSuccess;

	public UIWidget NPCPlatform;
	public UITexture npc;
	public UILabel   npcName;

	public UILabel   npcReplic;
	public UISprite npcBubble;
	public UISprite npcBubbleTail;

	public UILabel ContinueLabel;

    public UIPlayTween PlayTweenPlatform;
    public UIPlayTween PlayTweenBubble;

    public UILabel npcNameTop;
    public UISprite npcNameTopContainer;    

    /// <summary>
    /// True when the character's stored height is under 1000; set in UpdateNPC.
    /// </summary>
    bool _isSmall;

    /// <summary>
    /// Filled on the first ResetPlatfomAnimations call, and non-null means the horizontal
    /// correction was already applied.
    /// </summary>
    TweenPosition[] _npcTweenPositions;

	private bool _isVisible = true;
	public bool Visible
	{
		set
		{
			_isVisible = value;
			
			RSNGUITools.SetActive(missionSuccess.gameObject, _isVisible);

			if(_isVisible)
			{
                // Adjusts the tween positions to the current panel width before they play.
                ResetPlatfomAnimations();

                PlayTweenPlatform.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
                PlayTweenPlatform.tweenGroup = 1;                
                PlayTweenPlatform.Play(true);

                PlayTweenBubble.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
                PlayTweenBubble.tweenGroup = 1;
                PlayTweenBubble.Play(true);

                ContinueLabel.text = LocalizationStorage.text("exit_location_window.tap_anywhere_success");
			}
		}
		get
		{
			return _isVisible;
		}
	}

    public void SetPVPMode(bool isPVP)
    {
        if (isPVP)
        {
            RSNGUITools.SetActive(NPCPlatform.gameObject, false);
            RSNGUITools.SetActive(npcBubble.gameObject, false);
        }
    }

    private void ResetPlatfomAnimations()
    {
        // Returns early so the offset is applied once; a second pass would shift the tweens again.
        if (_npcTweenPositions != null)
        {
            return;
        }
        _npcTweenPositions = NPCPlatform.gameObject.GetComponents<TweenPosition>();
        if (_npcTweenPositions == null || _npcTweenPositions.Length == 0)
        {
            return;
        }

        int offsetPositionX = DeviceInfo.Get.IsMobile ? 1280 : 2048;
        // Half the gap between the panel width and 1280 on mobile or 2048 otherwise; e.g. a
        // 2560-wide panel on desktop gives 256, and every from and to x drops by 256.
        int offset = (int)((parentPanel.width - offsetPositionX) / 2.0f);
        
        for (int i = 0; i < _npcTweenPositions.Length; i++)
        {
            Vector3 from = _npcTweenPositions[i].from;
            _npcTweenPositions[i].from = new Vector3(from.x - offset, from.y, from.z);

            Vector3 to = _npcTweenPositions[i].to;
            _npcTweenPositions[i].to = new Vector3(to.x - offset, to.y, to.z);
        }
    }

	public void UpdateNPC(int questId)
	{
        QuestData questData = player.PlayerQuest.Instance.GetQuestData(questId);
		if(questData == null)
		{
			return;
		}
        
        // npc2Id wins when positive; otherwise the quest's npcId is used.
        int characterId = questData.npc2Id > 0 ? questData.npc2Id : questData.npcId;
        QuestCharacterData character = QuestCharacterStorage.Get.getCharacter(characterId);
        if (character == null)
        {
            return;
        }

        // Mobile shows the NPC at 70% of its stored size, e.g. a character 1200 tall becomes 840.
        double zoom = DeviceInfo.Get.IsMobile ? 0.7f : 1.0f;

        npc.mainTexture = character.GetTexture(TypeNpcImage.ENTER_LOCATION_SCREEN);
        npc.width  = (int)(character.width * zoom);
        npc.height = (int)(character.height * zoom);

        npcName.text = LocalizationStorage.text(character.title);
        // Uses the stored height, not the zoomed one, so the same character counts as small on
        // every device.
        _isSmall = character.height < 1000f;

        // On mobile the top name plate is shown only for characters that are not small.
        if (DeviceInfo.Get.IsMobile)
        {
            npcNameTop.text = LocalizationStorage.text(character.title);
            RSNGUITools.SetActive(npcNameTopContainer.gameObject, !_isSmall);
            RSNGUITools.SetActive(npcNameTop.gameObject, !_isSmall);
        }
        
		if(_isSmall && !DeviceInfo.Get.IsMobile)
		{
			// Anchors and tween positions are raised by the same amount, so the tweens keep the
			// platform at the new height.
			NPCPlatform.topAnchor.absolute += _delta;
			NPCPlatform.bottomAnchor.absolute += _delta;
			NPCPlatform.UpdateAnchors();

			TweenPosition[] tweenPositions = NPCPlatform.GetComponents<TweenPosition>();

			for(int i = 0; i < tweenPositions.Length; i++)
			{
				Vector3 from = tweenPositions[i].from;
				tweenPositions[i].from = new Vector3(from.x, from.y + _delta, 0);

				Vector3 to = tweenPositions[i].to;
				tweenPositions[i].to = new Vector3(to.x, to.y + _delta, 0);
			}

			// Flips the bubble tail vertically to match the raised platform.
			npcBubbleTail.gameObject.transform.localScale = new Vector3(1, -1, 1);
		}
	}

	public void SetNPCReplic(string text)
	{
		npcReplic.text = text;

		int height = NGUIText.CalcHeightForLabelWithFixedWidth(npcReplic, npcReplic.width);
		int offset = _bubbleMinHeight;
		
		// Text taller than the baseline minus one line adds one font size; e.g. with font 30 and
		// text 300 high, 300 > 290, so the bottom anchor drops by 30, and otherwise it stays
		// unchanged.
		if(height > offset - npcReplic.fontSize)
		{
			offset += npcReplic.fontSize;
		}

		// Subtracts from the current anchor value, so each call adds on top of the previous ones.
		npcBubble.bottomAnchor.absolute -= offset - _bubbleMinHeight;
	}

    public void HideAnimated()
    {
        PlayTweenPlatform.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
        PlayTweenPlatform.tweenGroup = 0;
        PlayTweenPlatform.Play(true);

        PlayTweenBubble.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
        PlayTweenBubble.tweenGroup = 0;
        PlayTweenBubble.Play(true);

        // The continue label is hidden at once rather than animated out.
        RSNGUITools.SetActive(ContinueLabel.gameObject, false);
    }
}
