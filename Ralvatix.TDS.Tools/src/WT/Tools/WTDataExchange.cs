using System;
using System.IO;
using Ralvatix.Tools.Utilities;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace Ralvatix.WT.Tools
{
	/// <summary>
	/// Creates savers and loaders, converts between XML and binary, and sends data over a server
	/// session.
	/// </summary>
	public class WTDataExchange
	{
		#region Static functions
		/// <summary>
		/// Создает Место хранения данных
		/// </summary>
		/// <param name="iSavedData">Созданное местно хранения данных.</param>
		/// <returns>Возвращает Класс для сохранения данных</returns>
		public virtual IDataSaver CreateDataSaver(out ISavedData iSavedData) { return CreateSaver(out iSavedData); }

		/// <summary>
		/// Создает загрузчик из места хранения данных
		/// </summary>
		/// <param name="iData">Структура данных сохраненных ранее процедурой сохранения данных.</param>
		/// <returns>Возвращает Готовый Класс для загрузки данных</returns>
		public virtual IDataLoader CreateDataLoader(ISavedData iData) { return CreateLoader(iData); }

		/// <summary>
		/// Выполнить запрос на загрузку данных с ранее созданной сессией
		/// </summary>
		/// <param name="iServer">Указатель на сессию.</param>
		/// <param name="vSession">GID сессии полученный при создании сессии.</param>
		/// <param name="iData">Данные для загрузки.</param>
		/// <returns>Возвращает Готовый Загрузчик данных</returns>
		public virtual IDataLoader RequestData(TDS.Tools.IServer iServer, Guid vSession, ISavedData iData)
		{
			// The reply comes back in the same format as the request.
			if (iData is XMLSavedData)
			{
				string szAnswer = iServer.RequestData(((XMLSavedData) iData).Value, vSession);
				return CreateDataLoader(new XMLSavedData(szAnswer));
			}

			if (iData is BINSavedData)
			{
				// The reply stream is copied into new saved data, so it can be disposed here.
				using (Stream sqb_data = iServer.RequestData(((BINSavedData)iData).Value, vSession))
					return CreateDataLoader(new BINSavedData(sqb_data));
			}
			// Any other saved-data type yields null instead of throwing.
			return null;
		}

		/// <summary>
		/// Выполнить запрос на сохранение данных для ранее созданной сессии
		/// </summary>
		/// <param name="iServer">Указатель на сессию.</param>
		/// <param name="vSession">GID сессии полученный при создании сессии.</param>
		/// <param name="iData">Сообщение для отсылки.</param>
		public virtual void PokeData(TDS.Tools.IServer iServer, Guid vSession, ISavedData iData)
		{
			// Other types are silently ignored.
			if (iData is XMLSavedData)
				iServer.PokeData(((XMLSavedData)iData).Value, vSession); else
			if (iData is BINSavedData)
				iServer.PokeData(((BINSavedData)iData).Value, vSession);
		}

		/// <summary>
		/// Создает класс для сохранения данных и место хранения данных
		/// </summary>
		/// <param name="iSavedData">Место хранения данных.</param>
		/// <returns>Возвращает Класс для сохранения данных</returns>
		public static IDataSaver CreateSaver(out ISavedData iSavedData) { return CreateSaver(out iSavedData, ESavedDataType.Any); }

		/// <summary>
		/// Создает класс для сохранения данных и место хранения данных
		/// </summary>
		/// <param name="nProtocolType">Тип протокола обмена: Binary / XML</param>
		/// <param name="iSavedData">Место хранения данных.</param>
		/// <returns>Возвращает Класс для сохранения данных</returns>
		public static IDataSaver CreateSaver(out ISavedData iSavedData, ESavedDataType nProtocolType)
		{
			switch (nProtocolType)
			{
				case ESavedDataType.BinaryData:
				// Any resolves to binary.
				case ESavedDataType.Any:
					return new BINDataSaver(out iSavedData);

				case ESavedDataType.XMLData:
					return new XMLDataSaver(out iSavedData);

				default:
					throw new ArgumentException("CreateSaver - Не верные типы протоколов");
			}
		}

		/// <summary>
		/// Создает загрузчик из места хранения данных
		/// </summary>
		/// <param name="iData">Структура данных сохраненных ранее процедурой сохранения данных.</param>
		/// <returns>Возвращает Класс для загрузки данных</returns>
		public static IDataLoader CreateLoader(ISavedData iData)
		{
			switch (iData.GetDataType())
			{
				case ESavedDataType.BinaryData:
					return new BINDataLoader(iData);

				case ESavedDataType.XMLData:
					return new XMLDataLoader(iData);

				default:
					throw new ArgumentException("CreateLoader - Не верный тип протокола");
			}
		}

		/// <summary>
		/// Создает загрузчик из места хранения данных
		/// </summary>
		/// <param name="iDataIn">Структура данных сохраненных ранее процедурой сохранения данных.</param>
		/// <param name="nProtocolType">Тип протокола в который необходимо преобразовать данные.</param>
		/// <returns>Возвращает Класс для загрузки данных</returns>
		public static IDataLoader Convert(ISavedData iDataIn, ESavedDataType nProtocolType)
		{
			// Loads data in nProtocolType: converts if formats differ, else wraps the input
			// directly.
			IDataLoader iDataOut = null;
			if (iDataIn.GetDataType() != nProtocolType)
			{
				switch (iDataIn.GetDataType())
				{
					case ESavedDataType.BinaryData:
						{
							ISavedData iSavedData = Convert(iDataIn as BINSavedData);
							iDataOut = new XMLDataLoader(iSavedData);
							// The loader copies the stream, so the temporary data can be disposed
							// right after.
							iSavedData.Dispose();
							break;
						}
					case ESavedDataType.XMLData:
						{
							ISavedData iSavedData = Convert(iDataIn as XMLSavedData);
							iDataOut = new BINDataLoader(iSavedData);
							iSavedData.Dispose();
							break;
						}
				}

			}
			else
			{
				switch (iDataIn.GetDataType())
				{
					case ESavedDataType.BinaryData:
						{
							iDataOut = new BINDataLoader(iDataIn);
							break;
						}
					case ESavedDataType.XMLData:
						{
							iDataOut = new XMLDataLoader(iDataIn);
							break;
						}
				}
			}
			return iDataOut;
		}

		/// <summary>
		/// Converts XML to binary. Returns null when the XML has no Document root.
		/// </summary>
		public static ISavedData Convert(XMLSavedData dataIn)
		{
			Constraints.CheckNotNull(dataIn, "dataIn");

			ISavedData dataOut;
			using (BINDataSaver binSaver = new BINDataSaver(out dataOut))
			{
				using (XMLDataLoader xmlLoader = new XMLDataLoader(dataIn))
				{
					if (xmlLoader.RootTag == null)
					{
						return null;
					}

					IDataLoadTag oRootTag = xmlLoader.RootTag;
					IDataLoadTag postTag = null;
					// Descends through nested Document tags, each step taking the last child;
					// postTag ends as the innermost Document reached.
					while (oRootTag != null && oRootTag.Name == TagName.Document)
					{
						postTag = oRootTag;
						foreach (IDataLoadTag oDataTag in oRootTag.Tags)
						{
							oRootTag = oDataTag;
						}

						// With no children the variable stays on the same tag, so this stops the
						// loop.
						if (postTag == oRootTag)
							oRootTag = null;

					}

					string str;
					if (postTag != null && postTag.Name == TagName.Document)
						foreach (IDataLoadTag oDataTag in postTag.Tags)
						{
							// The namespace is written only if it differs from the default one;
							// elsewhere the parent's namespace is the reference.
							if (oDataTag.Namespace.Name != DefaultNamespace.Instance.Name)
							{
								binSaver.WriteStartElement(oDataTag.Name, oDataTag.Namespace);
							}
							else
							{
								binSaver.WriteStartElement(oDataTag.Name);
							}

							foreach (int nAttribName in oDataTag.Attributes)
							{
								if (oDataTag.GetAttribute(nAttribName, out str))
									binSaver.WriteAttribute(nAttribName, str);
							}

							if (oDataTag.GetValue(out str))
								binSaver.WriteValue(str);

							foreach (IDataLoadTag oTag in oDataTag.Tags)
							{
								WriteTag(binSaver, oTag, oTag.Namespace);
							}
							binSaver.WriteEndElement();
						}
				}
			}
			return dataOut;
		}

		/// <summary>
		/// Converts binary to XML, the mirror of the XML-to-binary path.
		/// </summary>
		public static ISavedData Convert(BINSavedData dataIn)
		{
			if (dataIn == null)
			{
				throw new NullReferenceException("DataIn");
			}

			ISavedData dataOut;
			using (XMLDataSaver xmlSaver = new XMLDataSaver(out dataOut))
			{
				using (BINDataLoader binLoader = new BINDataLoader(dataIn))
				{
					if (binLoader.RootTag == null)
					{
						return null;
					}

					IDataLoadTag oRootTag = binLoader.RootTag;
					IDataLoadTag postTag = null;
					while (oRootTag != null && oRootTag.Name == TagName.Document)
					{
						postTag = oRootTag;
						foreach (IDataLoadTag oDataTag in oRootTag.Tags)
						{
							oRootTag = oDataTag;
						}

						if (postTag == oRootTag)
							oRootTag = null;

					}

					string str;
					if (postTag != null && postTag.Name == TagName.Document)
						foreach (IDataLoadTag oDataTag in postTag.Tags)
						{
							if (oDataTag.Namespace.Name != DefaultNamespace.Instance.Name)
							{
								xmlSaver.WriteStartElement(oDataTag.Name, oDataTag.Namespace);
							}
							else
							{
								xmlSaver.WriteStartElement(oDataTag.Name);
							}

							foreach (int nAttribName in oDataTag.Attributes)
							{
								if (oDataTag.ContainsAttributes(nAttribName))
								{
									// Empty or null attribute values are dropped in XML, so they
									// do not round-trip.
									str = (oDataTag as BINLoadTag).GetAttributeValue(nAttribName);
									if (!string.IsNullOrEmpty(str))
										xmlSaver.WriteAttribute(nAttribName, str);
								}
							}


							// Children are written before the value here, unlike the binary
							// direction.
							foreach (IDataLoadTag oTag in oDataTag.Tags)
							{
								WriteTag(xmlSaver, oTag, oTag.Namespace);
							}

							str = (oDataTag as BINLoadTag).GetValue();
							if (!string.IsNullOrEmpty(str))
								xmlSaver.WriteValue(str);

							xmlSaver.WriteEndElement();
						}
				}
			}
			return dataOut;
		}

		/// <summary>
		/// Recursive; a tag repeats its namespace only when it differs from its parent's.
		/// </summary>
		private static void WriteTag(XMLDataSaver xmlSaver, IDataLoadTag iTag, WTTagNamespace tagNamespace)
		{
			if (iTag.Namespace.Name != tagNamespace.Name)
			{
				xmlSaver.WriteStartElement(iTag.Name, iTag.Namespace);
			}
			else
			{
				xmlSaver.WriteStartElement(iTag.Name);
			}

			string str;
			foreach (int nAttribName in iTag.Attributes)
			{
				if (iTag.ContainsAttributes(nAttribName))
				{
					str = (iTag as BINLoadTag).GetAttributeValue(nAttribName);
					if (!string.IsNullOrEmpty(str))
						xmlSaver.WriteAttribute(nAttribName, str);
				}
			}


			foreach (IDataLoadTag oTag in iTag.Tags)
			{
				WriteTag(xmlSaver, oTag, iTag.Namespace);
			}

			str = (iTag as BINLoadTag).GetValue();
			if (!string.IsNullOrEmpty(str))
				xmlSaver.WriteValue(str);

			xmlSaver.WriteEndElement();
		}

		private static void WriteTag(BINDataSaver binSaver, IDataLoadTag iTag, WTTagNamespace tagNamespace)
		{
			if (iTag.Namespace.Name != tagNamespace.Name)
			{
				binSaver.WriteStartElement(iTag.Name, iTag.Namespace);
			}
			else
			{
				binSaver.WriteStartElement(iTag.Name);
			}

			string str;
			foreach (int nAttribName in iTag.Attributes)
			{
				if (iTag.GetAttribute(nAttribName, out str))
					binSaver.WriteAttribute(nAttribName, str);
			}

			// GetValue's result is ignored; an empty or null value is skipped.
			iTag.GetValue(out str);
			if (!string.IsNullOrEmpty(str))
				binSaver.WriteValue(str);

			foreach (IDataLoadTag osTag in iTag.Tags)
			{
				WriteTag(binSaver, osTag, iTag.Namespace);
			}

			binSaver.WriteEndElement();
		}
		#endregion

		/// <summary>
		/// Shared instance; the name holds a Cyrillic "с", so Latin spelling will not find it.
		/// </summary>
		public static readonly WTDataExchange Instanсe = new WTDataExchange();
	}
}
