using System;
using System.Drawing;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет элементарные операций по манипуляции с шрифтами.
	/// </summary>
	public static class FontHelper
	{
		/// <summary>
		/// Defauld font
		/// </summary>
		public static Font DefaultFont = SystemFonts.DefaultFont;

		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(string familyName, float emSize)
		{
			// Any exception falls back to DefaultFont, for example one caused by an emSize that is
			// zero, negative or infinite. The fallback ignores emSize, so the caller may get a
			// font of a different size.
			try
			{
				return new Font(familyName, emSize);

			}
			catch (Exception)
			{

				// Every fallback returns the same shared instance. A caller that disposes it
				// breaks DefaultFont for all later callers. Compare the result with DefaultFont by
				// reference before disposing.
				return DefaultFont;
			}
		}
		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(FontFamily familyName, float emSize)
		{
			try
			{
				// Same fallback rule as the string overload. DefaultFont keeps its own family and
				// size.
				return new Font(familyName,emSize);

			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}
		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="unit">Единица измерения <paramref name="emSize"/>.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(string familyName, float emSize, GraphicsUnit unit)
		{
			try
			{
				// If construction fails, the requested unit is lost as well. DefaultFont keeps its
				// own unit.
				return new Font(familyName, emSize, unit);

			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}
		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="unit">Единица измерения <paramref name="emSize"/>.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(FontFamily familyName, float emSize, GraphicsUnit unit)
		{
			try
			{
				return new Font(familyName, emSize, unit);

			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}
		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(string familyName, float emSize, FontStyle style)
		{
			try
			{
				// A family that does not support the requested style makes the constructor throw.
				// The caller then gets DefaultFont in its own style, so a request for Bold can
				// come back regular.
				return new Font(familyName, emSize, style);

			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}

		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(FontFamily familyName, float emSize, FontStyle style)
		{
			try
			{
				return new Font(familyName, emSize, style);

			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}
		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <param name="unit">Единица измерения <paramref name="emSize"/> шрифта.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit)
		{
			try
			{
				// Any mismatch in style or unit falls back in the same way. Nothing tells the
				// caller which argument was rejected.
				return new Font(familyName, emSize, style, unit);
			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}
		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <param name="unit">Единица измерения <paramref name="emSize"/> шрифта.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(FontFamily familyName, float emSize, FontStyle style, GraphicsUnit unit)
		{
			try
			{
				return new Font(familyName, emSize, style, unit);

			}
			catch (Exception)
			{
				return DefaultFont;
			}
		}

		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <param name="unit">Единица измерения <paramref name="emSize"/> шрифта.</param>
		/// <param name="gdiCharSet">Числовое значение, обозначающее кодовую страницу шрифта.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet)
		{
			try
			{
				// gdiCharSet is passed through unchanged. The fallback keeps its own character
				// set.
				return new Font(familyName, emSize, style, unit, gdiCharSet);

			}
			catch (Exception)
			{
				return DefaultFont;

			}
		}

		/// <summary>
		/// Поиск установленного в системе шрифта и создание нового объекта <see cref="Font"/>
		/// на его основе.
		/// </summary>
		/// <param name="familyName">Имя <see cref="FontFamily"/> шрифта, на основе которого необходимо создать новый объект <see cref="Font"/>.</param>
		/// <param name="emSize">Размер нового шрифта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <param name="unit">Единица измерения <paramref name="emSize"/> шрифта.</param>
		/// <param name="gdiCharSet">Числовое значение, обозначающее кодовую страницу шрифта.</param>
		/// <param name="gdiVerticalFont"><b>True</b> указывает вертикальный растровый шрифт GDI;<b>false</b> указывает горизонтальный растровый шрифт GDI. 
		/// Для TrueType-шрифтов это значение должно быть false.</param>
		/// <returns>Новый объект <see cref="Font"/> этого шрифта, имеющий указанный размер, или заменитель, если указанный шрифт недоступен.</returns>
		public static Font CreateFont(string familyName, float emSize, FontStyle style, GraphicsUnit unit, byte gdiCharSet, bool gdiVerticalFont)
		{
			try
			{
				// The fallback discards the vertical flag as well as every other argument.
				return new Font(familyName, emSize, style, unit, gdiCharSet, gdiVerticalFont);

			}
			catch (Exception)
			{

				return DefaultFont;
			}
		}

		/// <summary>
		/// Создает новый объект <see cref="Font"/> на основе указанного объекта <see cref="Font"/> и указанного нового стиля.
		/// </summary>
		/// <param name="prototype">Объект <see cref="Font"/>, от которого новый объект наследует имя семейства шрифта <see cref="FontFamily"/>, размер и единицу измерения этого объекта.</param>
		/// <param name="style">Значения <see cref="FontStyle"/>, которые представляют сочетание таких стилей, как обычный, полужирный, курсив или подчеркнутый.</param>
		/// <returns>Новый объект <see cref="Font"/> с указанными значениями стиля.</returns>
		public static Font CreateFont(Font prototype, FontStyle style)
		{
			try
			{
				// The new font keeps the prototype's family, size and unit and changes only the
				// style. Any failure, whatever the prototype, yields DefaultFont.
				return new Font(prototype, style);
			}
			catch (Exception)
			{
				return DefaultFont;
			}
		}
	}
}
