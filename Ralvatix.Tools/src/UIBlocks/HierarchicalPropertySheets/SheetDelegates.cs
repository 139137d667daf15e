namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	/// <summary>
	/// Вызывается после выбора страницы свойств.
	/// </summary>
	/// <param name="newSheet"> Выбранная страница.</param>
	public delegate void AfterSelectSheetDelegate(ISheet newSheet);

	/// <summary>
	/// Вызывается до выбора страницы свойств.
	/// </summary>
	/// <param name="oldSheet"> Текущая страница.</param>
	/// <param name="newSheet"> Выбираемая страница.</param>
	public delegate bool BeforeSelectSheetDelegate(ISheet oldSheet, ISheet newSheet);

	/// <summary>
	/// Обработчик события изменения редактора.
	/// </summary>
	public delegate void EditorChangedEventHandler(object sender, EditorChangedEventArgs e);
}
