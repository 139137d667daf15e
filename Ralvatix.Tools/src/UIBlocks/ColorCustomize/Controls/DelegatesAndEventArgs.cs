namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
	/// <summary>
	/// Internal to this assembly, unlike the public colour and palette handlers below.
	/// </summary>
	internal delegate void UpdateGraphicsEventHandler(object sender, UpdateGraphicsEventArgs args);
	/// <summary>
	/// Standard sender-and-args shape, used for colour change notifications.
	/// </summary>
	public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);
	
    /// <summary>
    /// Вызывается после выбора библиотеки цветов.
    /// </summary>
    /// <param name="sender">Цветовой "редактор".</param>
    /// <param name="e">Информация о событии.</param>
    public delegate void AfterSelectPaletteEventHandler(object sender, AfterSelectPaletteEventArgs e);

    /// <summary>
    /// Вызывается до выбора библиотеки цветов.
    /// </summary>
    /// <param name="sender">Цветовой "редактор".</param>
    /// <param name="e">Информация о событии.</param>
    public delegate void BeforeSelectPaletteEventHandler(object sender, BeforeSelectPaletteEventArgs e);
}
