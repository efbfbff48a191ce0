/*
 * Shows a row of controller-button prompts, one cloned widget per ability. CacheAbilityClips
 * clones the template for each eligible ability and gives it the sprite for the first button of
 * its QTE sequence. ShowAbilities fades in the listed clips, fades out those no longer listed and
 * centres the row. Showing and hiding work through widget alpha, and the shown map and list change
 * together, so layout follows first-shown order.
 */
using evbenia.network;
using UnityEngine;
using System.Collections.Generic;

public class RunAbilitiesQTE : MonoBehaviour
{
    private const int gap = 0;
    public UIWidget abilityExample;
    public UIWidget abilitiesHolder;

    private Dictionary<int, RunAbilityQTE> _abilityClipCache;
    private Dictionary<int, RunAbilityQTE> _abilityIdToShownAbilityClip;
    private List<RunAbilityQTE> _shownAbilityClips;

    private bool _isShown;
    private RunAbilityQTE runAbility;
    private List<int> forRemove;
	/// <summary>
	/// Maps a QTE button letter to the sprite name drawn for it.
	/// </summary>
	private Dictionary<string, string> _qteButtonMap;

    void Awake()
    {
        _abilityClipCache = new Dictionary<int, RunAbilityQTE>();
        _abilityIdToShownAbilityClip = new Dictionary<int, RunAbilityQTE>();
        _shownAbilityClips = new List<RunAbilityQTE>();
		
		_qteButtonMap = new Dictionary<string, string> ();
		_qteButtonMap.Add ("A", "btnA");
		_qteButtonMap.Add ("B", "btnB");
		_qteButtonMap.Add ("X", "btnX");
		_qteButtonMap.Add ("Y", "btnY");

        RSNGUITools.SetActive(abilitiesHolder.gameObject, true);
        RSNGUITools.SetActive(abilityExample.gameObject, true);

        abilitiesHolder.alpha = 0f;
        abilityExample.alpha = 0f;
        _isShown = false;
    }

    public void CacheAbilityClips(List<AbilityData> abilities)
    {
        // Rebuilds the index. Abilities with GroupId 3 are skipped, and an ability with no QTE
        // entries only logs a warning and gets no index entry.
        _abilityClipCache = new Dictionary<int, RunAbilityQTE>();
		string spriteName = string.Empty;

        for (int i = 0; i < abilities.Count; i++)
        {
			if (abilities[i].GroupId == 3) continue;
			
            GameObject newGo = NGUITools.AddChild(abilitiesHolder.gameObject, abilityExample.gameObject);
			List<QTEData> qteList = QTEStorage.Get.GetAbilityQTE(abilities[i].Id);
			
			if (qteList == null || qteList.Count == 0)
			{
				Debug.LogWarning("No Button QTE for ability: " + abilities[i].Title + " (id:" + abilities[i].Id + ")");
				continue;
			}

			// spriteName is declared outside the loop, so a letter missing from the map keeps the
			// name set for an earlier ability, or the empty string for the first.
			if (_qteButtonMap.ContainsKey(qteList[0].button))
			{
				spriteName = _qteButtonMap[qteList[0].button];	
			}
			
            RunAbilityQTE ability = newGo.GetComponent<RunAbilityQTE>();
            ability.SetAbility(abilities[i].Id, abilities[i].Title, spriteName);
            if (!_abilityClipCache.ContainsKey(abilities[i].Id))
            {
                _abilityClipCache.Add(abilities[i].Id, ability);
            }
        }
    }

    /// <summary>
    /// Every listed Id must be in the cache or the lookup throws; no filtering is applied before
    /// it.
    /// </summary>
    public void ShowAbilities(List<AbilityData> abilities)
    {
        if (!_isShown)
        {
            abilitiesHolder.alpha = 1f;
            _isShown = true;
        }
		
        for (int i = 0; i < abilities.Count; i++)
        {         
			runAbility = _abilityClipCache[abilities[i].Id];
			
            if (_abilityIdToShownAbilityClip.ContainsKey(abilities[i].Id))
            {
                continue;
            }
            runAbility.GetComponent<UIWidget>().alpha = 1f;
            _abilityIdToShownAbilityClip.Add(abilities[i].Id, runAbility);
            _shownAbilityClips.Add(runAbility);
        }

        // Stale ids are collected first and removed afterwards, since the Keys collection can't
        // change while it is being enumerated.
        forRemove = new List<int>();

        foreach (int id in _abilityIdToShownAbilityClip.Keys)
        {
            int totalCount = 0;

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
    /// Same centred layout as RunAbilities: with cellWidth 80 and two clips, offset = 80 - 160 =
    /// -80, giving x = -40 and 40.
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
    /// Only the holder is hidden; the shown clips persist for the next call.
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
