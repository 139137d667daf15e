/*
 * Generates the code for one service operation and puts a description block into the comments of
 * its synchronous method. The block is built from the base documentation text, a return-value
 * description and one line per parameter description. Callers fill DisplayReturn and DisplayParams
 * before generation; GenerateOperation then adds the ToString text and lets the base class
 * generate the method itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Description;
using System.Text;

using Ralvatix.ObjectModel.WebServiceBase.Metadata;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Metadata
{
	/// <summary>
	/// Генератор кода методов сервиса
	/// </summary>
	internal sealed class WtWebServiceOperationCodeGenerator : WsdlDocumentOperationCodeGenerator
	{
		#region Переменные и константы

		/// <summary>
		/// Описание возвращаемого значения
		/// </summary>
		public String m_DisplayReturn = String.Empty;
		/// <summary>
		/// Описания параметров метода 
		/// </summary>
		private readonly IDictionary<String, String> m_DisplayParams = new Dictionary<String, String> ();

		#endregion //Переменные и константы

		#region Инициализация и завершение

		/// <summary>
		/// Конструктор
		/// </summary>
		public WtWebServiceOperationCodeGenerator ()
			: base () { }

		public WtWebServiceOperationCodeGenerator (String displayname)
			: base (displayname) { }

		/// <summary>
		/// CountParams is set only here; the other constructors leave it at zero.
		/// </summary>
		public WtWebServiceOperationCodeGenerator (String displayname, Int32 countopers)
			: base (displayname) { this.CountParams = countopers; }

		#endregion //Инициализация и завершение

		#region ОБЩЕДОСТУПНЫЕ СВОЙСТВА

		public Int32 CountParams { get; private set; }

		public String DisplayReturn
		{
			get { return m_DisplayReturn; }
			set { m_DisplayReturn = value; }
		}

		/// <summary>
		/// Returns the generator's own dictionary rather than a copy, so callers add parameter
		/// descriptions to it directly; there is no setter.
		/// </summary>
		public IDictionary<String, String> DisplayParams
		{
			get { return m_DisplayParams; }
		}

		#endregion //ОБЩЕДОСТУПНЫЕ СВОЙСТВА

		#region ПЕРЕОПРЕДЕЛЕННЫЕ МЕТОДЫ

		/// <summary>
		/// Генерирует код методов, представляющих операции
		/// </summary>
		/// <param name="context">Контекст генерации</param>
		public override void GenerateOperation (OperationContractGenerationContext context)
		{
			// Only the synchronous method receives the description comments.
			context.SyncMethod.Comments.AddRange (
				CodeGenerationUtility.FormatComments (this.ToString ()));
			base.GenerateOperation (context);
		}

		/// <summary>
		/// Возвращает строку, описывающую метод сервера
		/// </summary>
		/// <returns>Строку, описывающую метод сервера</returns>
		public override String ToString ()
		{
			var builder = new StringBuilder ();
			// The text is built in a fixed order: description, then return value, then the
			// parameters, each followed by a line break.
			builder.Append (
				"Описание - " + base.DocumText);
			builder.Append (
				Environment.NewLine);
			builder.Append (
				"Возвращаемое значение - " + m_DisplayReturn);
			builder.Append (
				Environment.NewLine);
			// Parameters appear in dictionary enumeration order. For example, a key "id" with
			// value "tag identifier" adds the line: Параметр "id" - tag identifier. With an empty
			// dictionary the text ends after the return-value line.
			foreach (var param in m_DisplayParams)
			{
				builder.Append (
					String.Format ("Параметр \"{0}\" - {1}",
									param.Key,
									param.Value));
				builder.Append (Environment.NewLine);
			}
			return builder.ToString ();
		}

		#endregion //ПЕРЕОПРЕДЕЛЕННЫЕ МЕТОДЫ
	}
}
