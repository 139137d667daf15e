using System;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Обертка над WTWebService.WTTagVerificationResult
	/// </summary>
	internal class WTWebTagVerificationResultWrapper : WTWebSourceObjectBase
	{
		internal WTWebTagVerificationResultWrapper(object source)
			: base(source)
		{
		}

		/// <summary>
		/// Идентификатор тэга, для которого предназначен результат
		/// </summary>
		public Guid TagId
		{
			get { return (Guid)WtTypeConverterHelper.ReadProperty(SourceObject, "TagId"); }
		}

		/// <summary>
		/// Признак ошибки для данного тэга.
		/// 0 - отстутсвие ошибки
		/// если значение не равно 0, то Nodes может не содержать значимых данных
		/// </summary>
		public int ErrorCode
		{
			get { return (int)WtTypeConverterHelper.ReadProperty(SourceObject, "ErrorCode"); }
		}

		/// <summary>
		/// Коллекция имен узлов, которые не были распознаны как корректные (так же коллекция содержит имя тега с атрибутом)
		/// </summary>
		public string[] Nodes
		{
			get
			{
				// A null property, or any type other than string[], yields null rather than an
				// exception.
				return WtTypeConverterHelper.ReadProperty(SourceObject, "Nodes") as string[];
			}
		}

		/// <summary>
		/// Внутреннее представление объекта
		/// </summary>
		/// <returns></returns>
		public WtTagItemVerificationResult BuildInnerType()
		{
			// Nodes is passed on even when it may be null or, with a nonzero ErrorCode, not
			// meaningful.
			return new WtTagItemVerificationResult(TagId, Nodes, ErrorCode);
		}
	}
}
