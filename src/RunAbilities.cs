/*
 * Shows on-screen gesture hints for a set of abilities, one cloned widget per ability.
 * CacheAbilityClips must run first: it clones the template under the holder for each ability that
 * has a gesture and indexes the clones by ability Id. ShowAbilities then fades in clips for the
 * listed abilities, fades out the ones no longer listed and lays the shown clips out in a centred
 * row. Visibility is driven by widget alpha rather than activation.
 */
using evbenia.network;
using evbenia.plugins;
using UnityEngine;
using System.Collections.Generic;

public class RunAbilities : MonoBehaviour
{
    private const int gap = 0;
    public UIWidget abilityExample;
    public UIWidget abilitiesHolder;

    /// <summary>
    /// Clone per ability Id; when an Id repeats, only the first clone is stored.
    /// </summary>
    private Dictionary<int, RunAbility> _abilityClipCache;
    /// <summary>
    /// The map and the list below always gain and lose the same clips together: the map answers
    /// whether an Id is already shown, and the list fixes left-to-right order by first appearance.
    /// </summary>
    private Dictionary<int, RunAbility> _abilityIdToShownAbilityClip;
    private List<RunAbility> _shownAbilityClips;

    private bool _isShown;
    private RunAbility runAbility;
    private List<int> forRemove;

    /// <summary>
    /// Objects are activated once and hidden with alpha 0, so later showing and hiding only change
    /// alpha. Clones made from the template copy its alpha of 0 until ShowAbilities raises it.
    /// </summary>
    void Awake()
    {
        _abilityClipCache = new Dictionary<int, RunAbility>();
        _abilityIdToShownAbilityClip = new Dictionary<int, RunAbility>();
        _shownAbilityClips = new List<RunAbility>();

        RSNGUITools.SetActive(abilitiesHolder.gameObject, true);
        RSNGUITools.SetActive(abilityExample.gameObject, true);
        RSNGUITools.SetActive(abilityExample.GetComponent<RunAbility>().abilitySpriteBig.gameObject, true);

        abilitiesHolder.alpha = 0f;
        abilityExample.alpha = 0f;
        abilityExample.GetComponent<RunAbility>().abilitySpriteBig.alpha = 0f;

        _isShown = false;
    }

    public void CacheAbilityClips(List<AbilityData> abilities)
    {
        // Rebuilds the index from scratch. Abilities without a gesture get no clone, so
        // ShowAbilities skips them in the same way.
        _abilityClipCache = new Dictionary<int, RunAbility>();
        for (int i = 0; i < abilities.Count; i++)
        {
            if (abilities[i].Gesture == null)
            {
                continue;
            }

            GameObject newGo = NGUITools.AddChild(abilitiesHolder.gameObject, abilityExample.gameObject);
            RunAbility ability = newGo.GetComponent<RunAbility>();
            ability.SetAbility(abilities[i]);
            if (!_abilityClipCache.ContainsKey(abilities[i].Id))
            {
                _abilityClipCache.Add(abilities[i].Id, ability);
            }
        }
    }

    /// <summary>
    /// Picks the help clip name from the gesture type and adds a Mobile suffix on mobile devices;
    /// the clip is played only when the resulting name is not empty.
    /// </summary>
    private void ShowAnimationHelpDrawGesture(RunAbility currentAbility, GestureType gestureType)
    {
        string temp = string.Empty;
        switch (gestureType)
        {
            case GestureType.GESTURE_RAGE_PUNCH:
                temp = "handleRage";
                break;
            case GestureType.GESTURE_VERTICAL_LINE:
                temp = "handleVerticalLine";
                break;
            case GestureType.GESTURE_WAVE:
                temp = "handleWave";
                break;
            case GestureType.GESTURE_ZIGZAG:
                temp = "handleZigzag";
                break;
        }
        if (DeviceInfo.Get.IsMobile)
        {
            temp += "Mobile";
        }
        if (!string.IsNullOrEmpty(temp))
        {
            ActiveAnimation.Play(currentAbility.animationGestureHelp, temp, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
        }
    }

    /// <summary>
    /// Every listed ability with a gesture must already be in the cache, or the dictionary lookup
    /// throws.
    /// </summary>
    public void ShowAbilities(List<AbilityData> abilities, bool showBigSprite)
    {
        if (!_isShown)
        {
            abilitiesHolder.alpha = 1f;
            _isShown = true;
        }
        for (int i = 0; i < abilities.Count; i++)
        {
            if (abilities[i].Gesture == null)
            {
                continue;
            }
            runAbility = _abilityClipCache[abilities[i].Id];
            // The big sprite and help animation are refreshed on every call, even for clips
            // already shown, because this runs before the already-shown check.
            runAbility.abilitySpriteBig.alpha = showBigSprite ? 1f : 0f;
            if (showBigSprite)
            {
                ShowAnimationHelpDrawGesture(runAbility, (GestureType)abilities[i].GestureId);
            }
            if (_abilityIdToShownAbilityClip.ContainsKey(abilities[i].Id))
            {
                continue;
            }
            runAbility.GetComponent<UIWidget>().alpha = 1f;
            _abilityIdToShownAbilityClip.Add(abilities[i].Id, runAbility);
            _shownAbilityClips.Add(runAbility);
        }

        // Ids are gathered first and removed afterwards, since removing from the dictionary while
        // enumerating its Keys would throw.
        forRemove = new List<int>();

        foreach (int id in _abilityIdToShownAbilityClip.Keys)
        {
            int totalCount = 0;

            // An Id is stale when this search runs off the end, leaving totalCount equal to
            // abilities.Count.
            for (totalCount = 0; totalCount < abilities.Count; totalCount++)
            {
                if (abilities[totalCount].Id == id)
                {
                    break;
                }
            }

            if (totalCount == abilities.Count)
            {
                forRemove.Add(id);
            }
        }

        for (int i = 0; i < forRemove.Count; i++)
        {            
            runAbility = _abilityIdToShownAbilityClip[forRemove[i]];
            runAbility.GetComponent<UIWidget>().alpha = 0f;			
            _abilityIdToShownAbilityClip.Remove(forRemove[i]);
			_shownAbilityClips.Remove(runAbility);
		}

        ReorderAbilities();    
    }

    /// <summary>
    /// Centres the row on zero: offset is one cell minus the total row width, and half of it is the
    /// first x. With cellWidth 100 and three clips, offset = 100 - 300 = -200, so x = -100, 0, 100;
    /// a single clip sits at 0.
    /// </summary>
    private void ReorderAbilities()
    {
        int cellWidth = (int)abilityExample.width;
        int offset = cellWidth - (cellWidth * _shownAbilityClips.Count + gap * (_shownAbilityClips.Count - 1));

        for (int i = 0; i < _shownAbilityClips.Count; i++)
        {
            _shownAbilityClips[i].transform.localPosition = new Vector3(offset * 0.5f + cellWidth * i,
                    _shownAbilityClips[i].transform.localPosition.y,
                    _shownAbilityClips[i].transform.localPosition.z);
        }
    }

    /// <summary>
    /// Only the holder is hidden; shown clips and their order persist, so the next ShowAbilities
    /// resumes from the same state.
    /// </summary>
    public void Hide()
    {
        if (_isShown)
        {
            abilitiesHolder.alpha = 0f;
            _isShown = false;
        }
    }
}
