/*
 * Shows one reward item's texture and opens an item info window for it on click. A null item
 * leaves the texture and the stored id unchanged.
 */
using UnityEngine;
using player;

public class HolidayEventRewardSlot : MonoBehaviour
{
    public UITexture image;
    public UILabel NextRewadrd;

    private int _artikulId;

    public void SetSlotData(ArtikulData artikul)
    {
        if (artikul == null) return;
        _artikulId = artikul.id;
        image.mainTexture = artikul.GetTexture();
    }

    public void OnInfoClick(){
        InfoWindowParameters.itemInfoParamaters.value1 = _artikulId;
        InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
    }
}
