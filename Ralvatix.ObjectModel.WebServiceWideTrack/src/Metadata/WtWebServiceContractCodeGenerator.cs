/*
 * Generates the service contract interface for the WideTrack WSDL. It adds this generator's
 * ToString text to the comments of the generated interface and then leaves the rest of the
 * generation to the base WsdlDocumentContractCodeGenerator.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Description;

using Ralvatix.ObjectModel.WebServiceBase.Metadata;

using Strings = Ralvatix.ObjectModel.WebServiceWideTrack.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Metadata
{
	/// <summary>
	/// Генератор контракта веб-сервиса немецкого специализированного
	/// ПИ WideTrack
	/// </summary>
	internal sealed class WtWebServiceContractCodeGenerator : WsdlDocumentContractCodeGenerator
	{
		#region Инициализация и завершение

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="displayname">Показываемое в документации имя</param>
		public WtWebServiceContractCodeGenerator (String displayname)
			: base (displayname) { }
		/// <summary>
		/// Only this constructor sets CountOpers; the single-argument constructor leaves it at
		/// zero.
		/// </summary>
		public WtWebServiceContractCodeGenerator (String displayname, Int32 countopers)
			: base (displayname) { this.CountOpers = countopers; }

		#endregion //Инициализация и завершение

		#region ОБЩЕДОСТУПНЫЕ СВОЙСТВА

		public Int32 CountOpers { get; private set; }

		#endregion //ОБЩЕДОСТУПНЫЕ СВОЙСТВА
		#region ПЕРЕОПРЕДЕЛЕННЫЕ МЕТОДЫ

		/// <summary>
		/// Генерирует код интрфейса, представляющего порт
		/// </summary>
		/// <param name="context">Контекст генерации</param>
		public override void GenerateContract (ServiceContractGenerationContext context)
		{
			// The comments are added before the base call, so they precede any comments the base
			// generation appends to the same collection.
			context.ContractType.Comments.AddRange (
				CodeGenerationUtility.FormatComments (this.ToString ()));
			base.GenerateContract (context);
		}

		#endregion //ПЕРЕОПРЕДЕЛЕННЫЕ МЕТОДЫ
	}
}
