using System;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Core.Model
{
	/// <summary>
	/// Параметр отчета: имя, подсказка, признак скрытого параметра, тип данных и значение.
	/// Parameters are equal by name.
	/// </summary>
	[Serializable]
	public class ReportParameter : INamed
	{
		private string m_name;
		private readonly string m_prompt;
		private readonly bool m_hidden;
		private readonly Type m_dataType;
		private object m_value;

		/// <summary>
		/// The empty parameter of the given type.
		/// </summary>
		public ReportParameter(Type dataType)
			: this(string.Empty, string.Empty, false, dataType, null)
		{
		}

		/// <summary>
		/// A parameter that is not hidden.
		/// </summary>
		public ReportParameter(string name, string prompt, Type dataType, object value)
			: this(name, prompt, false, dataType, value)
		{
		}

		public ReportParameter(string name, string prompt, bool hidden, Type dataType, object value)
		{
			m_name = name;
			m_prompt = prompt;
			m_hidden = hidden;
			m_dataType = dataType;
			m_value = value;
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public string Prompt
		{
			get { return m_prompt; }
		}

		public bool Hidden
		{
			get { return m_hidden; }
		}

		public Type DataType
		{
			get { return m_dataType; }
		}

		public object Value
		{
			get { return m_value; }
		}

		public void SetValue(object value)
		{
			m_value = value;
		}

		public string FullName
		{
			get { return Name; }
		}

		public bool IsVisibleName
		{
			get { return !Hidden; }
		}

		public override bool Equals(object obj)
		{
			ReportParameter other = obj as ReportParameter;
			return other != null && string.Equals(m_name, other.m_name);
		}

		public override int GetHashCode()
		{
			return (m_name ?? string.Empty).GetHashCode();
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(m_prompt) ? m_name : m_prompt;
		}
	}
}
