/*
 * Drives the NPC shown on the location-entry screen: the platform with its portrait, the name
 * labels and the speech bubble. UpdateNpcByQuest and UpdateNpcByLocation resolve a character id
 * and display name and hand them to UpdateNpc, which sizes the portrait and, on desktop, moves the
 * platform between two vertical positions. _isSmall persists between calls, so that move happens
 * only when the size class changes. Setting Visible toggles the bubble and platform and replays
 * their tween group 1. HideAnimated plays tween group 0 and lets NGUI disable the objects when it
 * ends.
 */
using UnityEngine;
using evbenia.plugins;
using player;

public class NPCEnterLocation : MonoBehaviour
{
    public UIPanel parentPanel;
    public UIWidget NPCPlatform;
    public UITexture npc;
    public UILabel  npcName;
    public UILabel  npcReplic;
    public UISprite npcBubble;
    public UISprite npcBubbleTail;
    public UIPlayTween PlayTweenPlatform;
    public UIPlayTween PlayTweenBubble;
    public UILabel npcNameTop;
    public UISprite npcNameTopContainer;
    
    /// <summary>
    /// True when the last shown NPC's texture height was under 1000, which places the desktop
    /// platform _delta higher.
    /// </summary>
    private bool _isSmall;
    private TweenPosition[] _npcTweenPositions;
    /// <summary>
    /// Vertical offset in NGUI anchor and tween units, added to or removed from the platform when
    /// the size class changes.
    /// </summary>
    private int _delta = 320;

    private bool _isVisible = true;
    
    public bool Visible
    {
        get        
        {
            return _isVisible;
        }
        set
        {
            _isVisible = value;
            
            if (npcBubble != null)
            {
                RSNGUITools.SetActive(npcBubble.gameObject, _isVisible);
            }
            
            if (NPCPlatform != null)
            {
                RSNGUITools.SetActive(NPCPlatform.gameObject, _isVisible);
            }
            
            if (value)
            {
                // Adjusts the tween start and end points for the panel width before the show
                // tweens play.
                ResetPlatfomAnimations();
                
                if (NPCPlatform != null)
                {
                    // DoNotDisable keeps the objects active after the show tween, undoing a
                    // DisableAfterForward left by HideAnimated.
                    PlayTweenPlatform.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
                    PlayTweenPlatform.tweenGroup = 1;
                    PlayTweenPlatform.Play(true);
                }
                
                if (npcBubble != null)
                {
                    PlayTweenBubble.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
                    PlayTweenBubble.tweenGroup = 1;
                    PlayTweenBubble.Play(true);
                }
            }
        }
    }
    
    private void ResetPlatfomAnimations()
    {
        // The cached array makes this a one-time adjustment; later calls return at once even if
        // the array came back empty.
        if (_npcTweenPositions != null) return;
        
        _npcTweenPositions = NPCPlatform.gameObject.GetComponents<TweenPosition>();
        if (_npcTweenPositions == null || _npcTweenPositions.Length == 0) return;

        // Assumed background width per device; delta centres it in the panel, e.g. a 1600 panel on
        // desktop gives (1600-2048)/2 = -224, so each x moves +224.
        int spriteSize = DeviceInfo.Get.IsMobile ? 1280 : 2048;
        int delta = (int)((parentPanel.width - spriteSize) / 2f);
        for (int i = 0; i < _npcTweenPositions.Length; i++)
        {
            Vector3 v = _npcTweenPositions[i].from;
            _npcTweenPositions[i].from = new Vector3(v.x - delta, v.y, v.z);
            v = _npcTweenPositions[i].to;
            _npcTweenPositions[i].to = new Vector3(v.x - delta, v.y, v.z);
        }
    }

    private void UpdateNpc(int npcId, string nameNpc)
    {
        QuestCharacterData chData = QuestCharacterStorage.Get.getCharacter(npcId);
        if (chData == null) return;
        
        // Mobile portraits are drawn at 70% of the stored size, e.g. 800x1200 becomes 560x840.
        double scaleFactor = DeviceInfo.Get.IsMobile ? 0.7f : 1f;
        npc.mainTexture = chData.GetTexture(TypeNpcImage.ENTER_LOCATION_SCREEN);
        npc.width = (int)(chData.width * scaleFactor);
        npc.height = (int)(chData.height * scaleFactor);
        
        npcName.text = nameNpc;
        
        // The previous size class is kept so the desktop offset below is applied or removed only
        // on a transition, never stacked.
        bool oldVal = _isSmall;
        _isSmall = chData.height < 1000;
        
        if (DeviceInfo.Get.IsMobile)
        {
            npcNameTop.text = nameNpc;
            
            // On mobile the top name plate is shown only for tall NPCs and no platform offset is
            // applied.
            RSNGUITools.SetActive(npcNameTopContainer.gameObject, !_isSmall);
            RSNGUITools.SetActive(npcNameTop.gameObject, !_isSmall);
        }
        
        // Small NPC on desktop: raise the anchors and both tween endpoints by _delta so the
        // slide-in ends at the new position; tween z is reset to 0.
        if (_isSmall && !DeviceInfo.Get.IsMobile && oldVal != _isSmall)
        {
            NPCPlatform.topAnchor.absolute += _delta;
            NPCPlatform.bottomAnchor.absolute += _delta;
            NPCPlatform.UpdateAnchors();
            TweenPosition[] components = NPCPlatform.GetComponents<TweenPosition>();
            for (int i = 0; i < components.Length; i++)
            {
                Vector3 v = components[i].from;
                components[i].from = new Vector3(v.x, v.y + _delta, 0f);
                v = components[i].to;
                components[i].to = new Vector3(v.x, v.y + _delta, 0f);
            }

            // The bubble tail is flipped vertically for the raised platform position.
            npcBubbleTail.gameObject.transform.localScale = new Vector3(1f, -1f, 1f);
        }
        else if (oldVal != _isSmall && oldVal && !DeviceInfo.Get.IsMobile)
        {
            NPCPlatform.topAnchor.absolute -= _delta;
            NPCPlatform.bottomAnchor.absolute -= _delta;
            NPCPlatform.UpdateAnchors();
            TweenPosition[] components = NPCPlatform.GetComponents<TweenPosition>();
            for (int i = 0; i < components.Length; i++)
            {
                Vector3 v = components[i].from;
                components[i].from = new Vector3(v.x, v.y - _delta, 0f);
                v = components[i].to;
                components[i].to = new Vector3(v.x, v.y - _delta, 0f);
            }

            npcBubbleTail.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void UpdateNpcByQuest(int questId)
    {
        QuestData questData = player.PlayerQuest.Instance.GetQuestData(questId);
        if (questData == null)   return;
        
        // The quest supplies the NPC id, and the display name comes from the location-entry screen
        // controller.
        UpdateNpc(questData.npcId, EnterLocationScreenController.instance.GetNpcName(questId));
    }
    
    public void UpdateNpcByLocation(int locationId)
    {
        QuestCharacterData characterData = PlayerLocation.instance.GetNpcData(locationId);
        if (characterData == null) return;
        
        // The character's title is a localization key, resolved here to the displayed name.
        UpdateNpc(characterData.id, LocalizationStorage.text(characterData.title));
    }

    public void SetNPCReplic(string text)
    {
        npcReplic.text = text;
    }

    public void HideAnimated()
    {
        // DisableAfterForward turns the platform and bubble off once the hide tween finishes;
        // Visible = true later re-enables them.
        PlayTweenPlatform.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
        PlayTweenPlatform.tweenGroup = 0;
        PlayTweenPlatform.Play(true);

        PlayTweenBubble.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;
        PlayTweenBubble.tweenGroup = 0;
        PlayTweenBubble.Play(true);
    }
}
