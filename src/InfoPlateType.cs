/// <summary>
/// Six plate triggers numbered implicitly from OnApplicationStart = 0 to OnOpenedLocation = 5.
/// </summary>
public enum InfoPlateType
{
    OnApplicationStart, 
    SlotChanged, 
    OnItemUnwear, 
    OnBoughtInShop, 
    NoLongerNeed, 
    OnOpenedLocation
};
