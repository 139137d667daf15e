using System;
using System.Linq.Expressions;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Names of properties taken from lambdas such as c => c.BackgroundColor, for undo records and
	/// for RDL element names (which are the property names).
	/// </summary>
	public static class PropertyNameExtensions
	{
		public static string GetPropertyName<T, TProperty>(this T item, Expression<Func<T, TProperty>> property)
		{
			System.Linq.Expressions.Expression body = property.Body;
			if (body is UnaryExpression)
			{
				body = ((UnaryExpression)body).Operand;
			}
			return ((MemberExpression)body).Member.Name;
		}

		public static string GetXmlPropertyName<T, TProperty>(this T item, Expression<Func<T, TProperty>> property)
		{
			return item.GetPropertyName(property);
		}
	}
}
