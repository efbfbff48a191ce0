/*
 * Lays out quick-time ability prompts on a cross of four directions. Awake maps the direction
 * letters to container and arrow widgets and maps four ability types to fixed prompt widgets, then
 * hides everything. ShowAbilities activates the prompt for each mapped ability, moves it onto the
 * container that matches the first QTE button of that ability and reveals that direction's arrow.
 * Hide resets the layout so the next call rebuilds it.
 */
using evbenia.network;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single-letter values compared against QTE buttons and used as keys of the direction maps.
/// </summary>
public class QTEAxisDirection
{	
	public const string LEFT = "L";
	public const string RIGHT = "R";
	public const string UP = "U";
	public const string DOWN = "D";
}

public class RunAbilitiesArrowQTE : MonoBehaviour
{
    public UIWidget abilitiesHolder;
	public RunAbilityQTE manaRegen;
    public RunAbilityQTE hpRegen;
    public RunAbilityQTE rageRegen;
    public RunAbilityQTE rageAttack;

	public UIWidget upContainer;
	public UIWidget rightContainer;
	public UIWidget leftContainer;
	public UIWidget downContainer;
	
	public UIWidget circle;
	
	public UIWidget upArrow;
	public UIWidget rightArrow;
	public UIWidget leftArrow;
	public UIWidget downArrow;
	
	private Dictionary<string, UIWidget> _containerMap;
	/// <summary>
	/// Keyed by ability type cast to int; abilities of any other type get no prompt.
	/// </summary>
	private Dictionary<int, RunAbilityQTE> _abilitySpriteMap;
	private Dictionary<string, UIWidget> _arrows;
	
    private bool _isShown;
    private RunAbilityQTE runAbility;
    private List<int> forRemove;
    private Dictionary<string, string> _qteButtonMap;
    private RunAbilityQTE runAbilityQTE;
    private string button;

    void Awake()
    {
		_containerMap = new Dictionary<string, UIWidget>();
		_containerMap.Add(QTEAxisDirection.UP, upContainer);
		_containerMap.Add(QTEAxisDirection.LEFT, leftContainer);
		_containerMap.Add(QTEAxisDirection.RIGHT, rightContainer);
		_containerMap.Add(QTEAxisDirection.DOWN, downContainer);
				
		_abilitySpriteMap = new Dictionary<int, RunAbilityQTE>();		
		_abilitySpriteMap.Add((int)AbilityType.RAGE_ATTACK, rageAttack);
		_abilitySpriteMap.Add((int)AbilityType.HP_REGENERATION, hpRegen);
		_abilitySpriteMap.Add((int)AbilityType.MANA_REGENERATION, manaRegen);
		_abilitySpriteMap.Add((int)AbilityType.RAGE_REGENERATION, rageRegen);

		_arrows =  new Dictionary<string, UIWidget>();
		_arrows.Add(QTEAxisDirection.UP, upArrow);
		_arrows.Add(QTEAxisDirection.LEFT, leftArrow);
		_arrows.Add(QTEAxisDirection.RIGHT, rightArrow);
		_arrows.Add(QTEAxisDirection.DOWN, downArrow);
		
		ShowAll(false);
    }

    /// <summary>
    /// Ignored while already shown, so a changed list takes effect only after Hide. Each mapped
    /// ability's QTE list must be non-empty, since element 0 is read directly.
    /// </summary>
    public void ShowAbilities(List<AbilityData> abilities)
    {
		if (_isShown)return;
        _isShown = true;
		
		ShowAll(false);
		RSNGUITools.SetActive(abilitiesHolder.gameObject, true);
		RSNGUITools.SetActive(circle.gameObject, true);
		
        for (int i = 0; i < abilities.Count; i++)
        {
			if (!_abilitySpriteMap.ContainsKey(abilities[i].AbilityType))continue;
			
			runAbilityQTE = _abilitySpriteMap[abilities[i].AbilityType];
			RSNGUITools.SetActive(runAbilityQTE.gameObject, true);
			runAbilityQTE.abilityName.text = abilities[i].Title;
			
			button = QTEStorage.Get.GetAbilityQTE(abilities[i].Id)[0].button;
			
			// A button that is not one of the four direction letters leaves the prompt active at
			// its current position with no arrow. _arrows has the same four keys, so this check
			// also guards the arrow lookup.
			if (!_containerMap.ContainsKey(button)) continue;
			
			runAbilityQTE.transform.position = _containerMap[button].transform.position;
			RSNGUITools.SetActive(_arrows[button].gameObject, true);
        }
    }

    /// <summary>
    /// Here visibility is controlled by activation, not alpha, unlike the clip rows built by
    /// RunAbilities and RunAbilitiesQTE.
    /// </summary>
    private void ShowAll(bool show)
    {
		RSNGUITools.SetActive(abilitiesHolder.gameObject, show);
        RSNGUITools.SetActive(manaRegen.gameObject, show);
        RSNGUITools.SetActive(rageRegen.gameObject, show);
        RSNGUITools.SetActive(hpRegen.gameObject, show);
        RSNGUITools.SetActive(rageAttack.gameObject, show);
		RSNGUITools.SetActive(upArrow.gameObject, show);
		RSNGUITools.SetActive(downArrow.gameObject, show);
		RSNGUITools.SetActive(rightArrow.gameObject, show);
		RSNGUITools.SetActive(leftArrow.gameObject, show);
		RSNGUITools.SetActive(circle.gameObject, show);
    }
	
    public void Hide()
    {
        _isShown = false;
        ShowAll(false);
    }
}
