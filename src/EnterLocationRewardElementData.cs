/// <summary>
/// Дата-класс для одного элемента награды на карточке входа в локацию.
/// </summary>
public class EnterLocationRewardElementData
{
	/// <summary>
	/// Данные о предмете.
	/// </summary>
	public BonusItemData ItemData;

	/// <summary>
	/// Квестовый предмет?
	/// </summary>
	public bool IsQuest;

	/// <summary>
	/// Минимальное значение предмета. Вместо него может использоваться поле MaxValue в случае, когда нужен просто константный показатель (например шмотки).
	/// </summary>
	public int MinValue;

	/// <summary>
	/// Максимальное значение предмета. Также может использоваться три MinValue = 0.
	/// </summary>
	public int MaxValue;

	/// <summary>
	/// MinValue and MaxValue start at 0, and with both at 0 the picker hides the value label.
	/// </summary>
	public EnterLocationRewardElementData()
	{
	}
}
