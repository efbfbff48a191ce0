/*
 * Shows a parameter's name and value and passes NGUI clicks to an optional delegate.
 */
using UnityEngine;

public class EquipmentParameter : MonoBehaviour
{
    public UILabel parameterName;

    public UILabel parameterValue;

    //Clicks
    public EventDelegate OnClickAction; 
    private void OnClick() 
    {
        if (OnClickAction != null)
            OnClickAction.Execute();
    }
}
