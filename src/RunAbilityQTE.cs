/*
 * Holds one button prompt: it stores the ability id and sets the button sprite and the title
 * label.
 */
using evbenia.network;
using UnityEngine;

public class RunAbilityQTE : MonoBehaviour
{
    public int abilityId;
    public UILabel abilityName;
    public UISprite abilitySprite;
	
    public void SetAbility(int id, string name, string spriteName)
    {
		abilityId = id;
		
        abilitySprite.spriteName = spriteName;
        abilityName.text = name;
    }
}
