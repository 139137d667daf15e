using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// An RDL expression text (e.g. "=Fields!Name.Value") or a constant.
	/// </summary>
	[Serializable]
	public sealed class Expression : IEquatable<Expression>
	{
		private readonly string m_text;

		public Expression(string text)
		{
			m_text = text ?? string.Empty;
		}

		/// <summary>
		/// True for an expression, false for a constant.
		/// </summary>
		public bool IsExpression
		{
			get { return m_text.StartsWith("=", StringComparison.Ordinal); }
		}

		public override string ToString()
		{
			return m_text;
		}

		public bool Equals(Expression other)
		{
			return other != null && m_text == other.m_text;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Expression);
		}

		public override int GetHashCode()
		{
			return m_text.GetHashCode();
		}

		/// <summary>
		/// A string property holding an expression: edited as plain text.
		/// </summary>
		public class StringConverter : System.ComponentModel.StringConverter
		{
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return false;
			}
		}
	}
}
