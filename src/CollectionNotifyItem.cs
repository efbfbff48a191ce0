/*
 * Shows one item icon with a count, dimming the icon and colouring the count when the count is
 * zero or less. Setup binds an item record and reads its count from the player's inventory.
 * UpdateItem reads that count again later, so Setup must run first. SetData skips the inventory
 * and shows a given texture and number directly.
 */
using UnityEngine;
using player;

public class CollectionNotifyItem : MonoBehaviour
{
    public UITexture    itemTexture;
    public UILabel      itemQuantity;

    private ArtikulData _currentData;

    public void Setup(ArtikulData artikulData)
    {
        _currentData = artikulData;
        itemTexture.mainTexture = _currentData.GetTexture();
        UpdateItem();
    }

    public void UpdateItem()
    {
        int quantity = PlayerInventory.Get.ItemCount(_currentData.id);
        itemQuantity.text = quantity.ToString();
        if (quantity <= 0)
        {
            itemTexture.alpha = 0.5f;
            // The count is wrapped in an NGUI colour tag, and [-] ends the tag.
            itemQuantity.text = string.Format("[b32304]{0}[-]", quantity);
        }
        else
        {
            itemTexture.alpha = 1f;
            itemQuantity.text = quantity.ToString();
        }
    }

    public void SetData(Texture2D imageTexture, int count)
    {
        itemTexture.mainTexture = imageTexture;
        if (count <= 0)
        {
            itemTexture.alpha = 0.5f;
            itemQuantity.text = string.Format("[b32304]{0}[-]", count);
        }
        else
        {
            itemTexture.alpha = 1f;
            itemQuantity.text = count.ToString();
        }
    }
}
