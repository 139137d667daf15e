using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Tools;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks.ColorCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.ControlDesigners.Utils
{
	#region Utilites

	/// <summary>
	///     Утилиты для дизайнера.
	/// </summary>
	internal static class Utilites
	{
		#region Fields

		private static Font m_watermarkFont;

		#endregion

		#region Methods

		/// <summary>
		///     Вычисляет цвет подсказки.
		/// </summary>
		/// <param name="color">Основной цвет.</param>
		/// <param name="backColor">Цвет фона.</param>
		/// <returns>Цвет встроенной подсказки.</returns>
		public static Color GetWatermarkColor(Color color, Color backColor)
		{
			float colorB = color.GetBrightness();
			float backColorB = backColor.GetBrightness();
			// If the background is not at least 0.25 brighter than the colour, the colour switches
			// to white on dark backgrounds or black on light ones.
			if (backColorB < colorB + 0.25)
			{
				color = backColorB < 0.5 ? Color.White : Color.Black;
			}
			return color;
		}

		/// <summary>
		///     Gets a builtin watermark font.
		/// </summary>
		public static Font WatermarkFont
		{
			get
			{
				// The font is created once and cached for the process, so callers must not dispose
				// it.
				if (m_watermarkFont == null)
				{
					m_watermarkFont = FontHelper.CreateFont(FontFamily.GenericSansSerif, 10, GraphicsUnit.Point);
				}
				return m_watermarkFont;
			}
		}

		/// <summary>
		///     Возвращает локализованный список.
		/// </summary>
		/// <typeparam name="T">Тип перечисления.</typeparam>
		/// <returns>Список.</returns>
		public static string[] GetLocalizeList<T>() where T : struct
		{
			var list = new List<String>();

			Type enumType = typeof (T);
			foreach (object enumValue in Enum.GetValues(enumType))
			{
				list.Add(TypeUtilities.GetEnumValueDisplayName(enumValue, enumType));
			}

			return list.ToArray();
		}

		/// <summary>
		///     Возвращает локализованное значение перечисления.
		/// </summary>
		/// <typeparam name="T">Тип перечисления.</typeparam>
		/// <param name="value">Значение перечисления.</param>
		/// <returns>Локализованное значение перечисления.</returns>
		public static string GetLocalize<T>(object value) where T : struct
		{
			return TypeUtilities.GetEnumValueDisplayName(value, typeof (T));
		}

		/// <summary>
		///     Возвращает значение перечисления по локализованному значению.
		/// </summary>
		/// <typeparam name="T">Тип перечисления.</typeparam>
		/// <param name="value">Значение перечисления.</param>
		/// <returns>Значение перечисления по локализованному значению.</returns>
		public static object GetEnumValue<T>(string value) where T : struct
		{
			Type enumType = typeof (T);
			foreach (object enumValue in Enum.GetValues(enumType))
			{
				// The first enum value whose display name matches wins, so duplicate display names
				// resolve to the earliest one. No match returns null.
				if (TypeUtilities.GetEnumValueDisplayName(enumValue, enumType) == value)
				{
					return enumValue;
				}
			}
			return null;
		}

		/// <summary>
		///     Редактирует цвет
		/// </summary>
		/// <param name="reportColor">Цвет</param>
		/// <returns>Отредактированный цвет</returns>
		public static ReportColor EditColor(ReportColor reportColor)
		{
			using (var dialog = new ColorCustomizeDialog())
			{
				var colorX = new ColorX(reportColor.ColorRgb);
				dialog.ColorX = colorX;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return new ReportColor(dialog.ColorX.Color);
				}
			}
			return reportColor;
		}

		/// <summary>
		///     Редактирует выражение цвета
		/// </summary>
		/// <param name="color">Цвет</param>
		/// <param name="provider">Провайдер</param>
		/// <returns>Отредактированный цвет</returns>
		public static ReportColor EditColorExpression(ReportColor color, IServiceProvider provider)
		{
			// The expression dialog returns the old text on cancel, which still goes through
			// parsing.
			string expression = ExpressionUtils.EditExpression(color.ToString(), provider);
			try
			{
				return new ReportColor(expression);
			}
			catch (ReportingException exp)
			{
				MessageBox.Show(exp.Message, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			return color;
		}

		/// <summary>
		///     Преобразует локализованный текст в выражение.
		/// </summary>
		/// <typeparam name="T">Тип перечисления.</typeparam>
		/// <param name="text">Текст выражения.</param>
		/// <returns>Полученное выражение.</returns>
		public static string ConvertToExpression<T>(string text) where T : struct
		{
			// Text that is not a known display name is passed through unchanged as a raw
			// expression.
			var enumValue = (T?) GetEnumValue<T>(text);
			if (enumValue == null)
			{
				return text;
			}

			return enumValue.Value.ToString();
		}

		/// <summary>
		///     Возвращает отображаемое имя, для введенного выражения.
		/// </summary>
		/// <typeparam name="T">Тип перечисления.</typeparam>
		/// <param name="expression">Выражение.</param>
		/// <returns>Отображаемое имя, для введенного выражения</returns>
		public static string GetDisplayName<T>(string expression) where T : struct
		{
			object enumValue = null;
			Type enumType = typeof (T);

			try
			{
				// Enum.Parse is case-sensitive here and also accepts numeric strings. Null input
				// throws ArgumentNullException, which is not caught.
				enumValue = Enum.Parse(enumType, expression);
			}
			catch (ArgumentException)
			{
			}

			return enumValue == null ? expression : GetLocalize<T>(enumValue);
		}

		/// <summary>
		///     Возвращает таблицу по её имени.
		/// </summary>
		/// <param name="name">Имя таблицы.</param>
		/// <param name="dataSources">Коллекция источников данных.</param>
		/// <returns>Таблица данных.</returns>
		public static DataTable GetTableByName(string name, Tools.DataSources.IDataSourceDescriptorsCollection dataSources)
		{
			foreach (DataSourceDescriptor dataSourceInfo in dataSources)
			{
				// The first descriptor whose name matches wins, and its schema is queried on every
				// call.
				if (dataSourceInfo.Name == name)
				{
					return dataSourceInfo.QuerySchema();
				}
			}
			return null;
		}

		/// <summary>
		///     Возвращает список выражений, исходя из структуры переданной таблицы.
		/// </summary>
		/// <param name="table">Таблица с описанными полями.</param>
		/// <returns>Массив выражений.</returns>
		public static string[] GetFieldExpressionList(DataTable table)
		{
			if (table == null)
			{
				// A null table gives an empty array rather than null.
				return new string[0];
			}
			var list = new string[table.Columns.Count];
			int index = 0;
			foreach (DataColumn column in table.Columns)
			{
				list[index++] = ExpressionUtils.CreateFieldValueExpression(column.ColumnName);
			}
			return list;
		}

		#endregion
	}

	#endregion Utilites
}
