using System;

using Ralvatix.Tools.Scripting.Arguments;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Класс, описывающий ошибку, происходящую при привязке аргумента к
	/// значению типа <see cref="System.Object"/>.
	/// </summary>
	public class ArgumentBindingErrorInfo
	{
		//--Поля класса--
		
		/// <summary>
		/// Детали.
		/// </summary>
		private readonly string _details;
		/// <summary>
		/// Аргумент.
		/// </summary>
		private readonly Argument _argument;

		//--Конструкторы класса--

		/// <summary>
		/// Конструктор инициализирующий класс заданным аргументом и деталями.
		/// </summary>
		public ArgumentBindingErrorInfo(Argument argument, string details)
		{
			// Both values are stored as given; neither argument is checked for null, so Details
			// and Argument can be null.
			_details = details;
			_argument = argument;
		}

		//--Свойства класса--

		/// <summary>
		/// Описание ошибки.
		/// </summary>
		public string Details
		{
			get { return _details; }
		}

		/// <summary>
		/// Аргумент, описывающий привязку.
		/// </summary>
		public Argument Argument
		{
			get { return _argument; }
		}
	}
}
