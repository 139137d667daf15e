using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Tools.Utilities;
using ReportExpressionUtils = Ralvatix.Reporting.Core.DesignerModel.Utils.ExpressionUtils;

namespace Ralvatix.Reporting.Designer.ControlDesigners.Utils
{
	#region ExpressionUtils

	/// <summary>
	///     Класс для работы с выражениями.
	/// </summary>
	internal static class ExpressionUtils
	{
		#region Methods

		/// <summary>
		///     Создает выражение, которое будет ссылаться на поле-выражение.
		/// </summary>
		/// <param name="data">Информация о поле и таблице.</param>
		/// <returns>Выражение.</returns>
		public static string CreateFieldValueExpression(IDropData data)
		{
			return "=Fields!" + data.Field + ".Value";
		}

		/// <summary>
		///     Создает выражение, которое будет выводить значение из таблицы.
		/// </summary>
		/// <param name="data">Информация о таблице и колонке.</param>
		/// <returns>Выражение.</returns>
		public static string CreateValueExpression(IDropData data)
		{
			// Numeric fields use Sum and other fields use First, both scoped to the table. For
			// example, Amount in Orders gives =Sum(Fields!Amount.Value, "Orders").
			string expression = "Fields!" + data.Field + ".Value";
			expression = (data.IsNumeric ? "Sum" : "First") + "(" + expression;
			expression = expression + ", \"" + data.TableName + "\"";
			expression += ")";
			return "=" + expression;
		}

		/// <summary>
		///     Creates a expression for a chart control.
		/// </summary>
		/// <param name="data">Information about table and column.</param>
		/// <returns>Expression.</returns>
		public static string CreateValueExpressionForChart(IDropData data)
		{
			string expression = "Fields!" + data.Field + ".Value";
			// The chart variant uses Count for fields that are not numeric, so a text field yields
			// a count of rows.
			expression = (data.IsNumeric ? "Sum" : "Count") + "(" + expression;
			expression = expression + ", \"" + data.TableName + "\"";
			expression += ")";
			return "=" + expression;
		}

		/// <summary>
		/// No dataset scope is added, and fieldType is not read.
		/// </summary>
		public static string CreateSumValueExpressionForChart(string field, Type fieldType)
		{
			string expression = "Fields!" + field + ".Value";
			expression = "Sum(" + expression;
			expression += ")";
			return "=" + expression;
		}

		public static string CreateCountValueExpressionForChart(string field, Type fieldType)
		{
			string expression = "Fields!" + field + ".Value";
			expression = "Count(" + expression;
			expression += ")";
			return "=" + expression;
		}


		public static string CreateFieldValueExpression(string field)
		{
			return "=Fields!" + field + ".Value";
		}

		/// <summary>
		///     Получает имя поля, в выражении. Например, вернет X выражения: '=Field!X.Value'
		/// </summary>
		/// <param name="expression">Выражение.</param>
		/// <returns>Имя поля.</returns>
		public static string GetFieldName(string expression)
		{
			return ReportExpressionUtils.GetFieldName(expression);
		}

		/// <summary>
		///     Запускает диалоговое окно редактирования выражения.
		/// </summary>
		/// <param name="expression">Выражение.</param>
		/// <param name="provider">Провайдер сервисов.</param>
		/// <returns>Если была нажата OK, тогда будет возвращено новое выражение.</returns>
		public static string EditExpression(string expression, IServiceProvider provider)
		{
			return EditExpression(expression, provider, null);
		}

		/// <summary>
		///     Запускает диалоговое окно редактирования выражения.
		/// </summary>
		/// <param name="expression">Выражение.</param>
		/// <param name="provider">Провайдер сервисов.</param>
		/// <param name="constants">Список констант.</param>
		/// <returns>Если была нажата OK, тогда будет возвращено новое выражение.</returns>
		public static string EditExpression(string expression, IServiceProvider provider,
			ExtendExpressionPart[] constants)
		{
			using (var form = new ExpressionEditorExpandedForm(provider, expression))
			{
				form.StartPosition = FormStartPosition.CenterScreen;

				// A null or empty constants array leaves the editor's constant list as it is.
				if (constants != null && constants.Length > 0)
				{
					form.LoadConstList(constants);
				}

				// Cancel returns the input expression unchanged, so callers cannot tell cancel
				// from no edit.
				if (form.ShowDialog() == DialogResult.OK)
				{
					return form.Expression;
				}

				return expression;
			}
		}

		/// <summary>
		///     Загружает список из указанного перечисления.
		/// </summary>
		/// <typeparam name="T">Тип перечисления.</typeparam>
		/// <returns>Список выражений.</returns>
		public static ExtendExpressionPart[] GetConstList<T>() where T : struct
		{
			var list = new List<ExtendExpressionPart>();

			Type enumType = typeof (T);
			foreach (object enumValue in Enum.GetValues(enumType))
			{
				string displayName = TypeUtilities.GetEnumValueDisplayName(enumValue, enumType);
				// The display name serves as both name and description, while the inserted value
				// is the enum's code name.
				list.Add(new ExtendExpressionPart(displayName,
					enumValue.ToString(), displayName, false));
			}

			return list.ToArray();
		}

		/// <summary>
		///     Возвращает true, когда тип числовый, в противоположном случае - false.
		/// </summary>
		/// <param name="type">Тип параметра.</param>
		/// <returns>true, когда тип числовый, в противоположном случае - false.</returns>
		public static bool IsNumericType(Type type)
		{
			if (type == null)
			{
				return false;
			}

			// && binds tighter than ||, so this means (primitive but not Boolean) or Decimal.
			// Char, IntPtr and UIntPtr count as numeric.
			return type != typeof (Boolean) && type.IsPrimitive || type == typeof (Decimal);
		}

		#endregion
	}

	#endregion ExpressionUtils
}
