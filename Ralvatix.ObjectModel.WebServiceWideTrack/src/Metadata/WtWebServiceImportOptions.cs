using System;

using Ralvatix.ObjectModel.WebServiceBase.Metadata;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Metadata
{
	/// <summary>
	/// Класс передачи параметров для WSDL файлов из web-сервиса немецкого специализированного ПО WideTrack
	/// </summary>
	internal class WtWebServiceImportOptions : WebServiceImportOptions
	{
		#region КОНСТРУКТОРЫ

		/// <summary>
		/// Defaults to synchronous import, matching IsAsyncMethodsSupported being false in the
		/// metadata provider.
		/// </summary>
		internal WtWebServiceImportOptions ()
			: this (false)
		{ }

		internal WtWebServiceImportOptions (Boolean isAsync)
			: base (isAsync)
		{
			// Clears the mappings set up by the base so that only the wildcard entry remains. "*"
			// maps every target namespace to the empty CLR namespace.
			m_NamespaceMappings.Clear ();
			m_NamespaceMappings.Add ("*", String.Empty);
			// Swaps in the extension that filters the port types and bindings of this service.
			m_WsdlExtension = new WtWebServiceWsdlDocumentImportExtension ();
			m_DataSurrogate = null;
		}

		#endregion //КОНСТРУКТОРЫ
	}
}
