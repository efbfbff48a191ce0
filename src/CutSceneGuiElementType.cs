/// <summary>
/// Тип gui элемента кат сцены
/// </summary>
public enum CutSceneGuiElementType
{
	/// <summary>
	/// Нет данных
	/// </summary>
	Nop = -1,

	/// <summary>
	/// Текстовый диалог
	/// </summary>
	TextDialog = 0,
	
	/// <summary>
	/// Кнопка скипа
	/// </summary>
	SkipButton = 1,
	
	/// <summary>
	/// Виньетка
	/// </summary>
	Vignette = 2
};
