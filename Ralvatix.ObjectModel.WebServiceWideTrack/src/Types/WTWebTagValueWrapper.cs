using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Обертка над WTWebService.WTTagValue
	/// </summary>
	internal class WTWebTagValueWrapper : WTWebSourceObjectBase
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		internal WTWebTagValueWrapper(object source)
			: base(source)
		{
		}

		/// <summary>
		/// Идентификатор тэга, для которого предназначены значения
		/// </summary>
		public Guid TagId
		{
			get { return (Guid)WtTypeConverterHelper.ReadProperty(SourceObject, "TagId"); }
		}

		/// <summary>
		/// Признак ошибки для данного тэга
		/// </summary>
		public int ErrorCode
		{
			get { return (int)WtTypeConverterHelper.ReadProperty(SourceObject, "ErrorCode"); }
		}

		/// <summary>
		/// Коллекция значений атрибутов
		/// </summary>
		public IList<WTWebTagAttributeValueWrapper> AttributesValues
		{
			get
			{
				// The service property holding the values is named "Attributes". A null collection
				// gives an empty list.
				var src = (IEnumerable)WtTypeConverterHelper.ReadProperty(SourceObject, "Attributes");
				var lst = new List<WTWebTagAttributeValueWrapper>();

				if (src != null)
				{
					lst.AddRange(src.Cast<object>().Select(_attrV => new WTWebTagAttributeValueWrapper(_attrV)));
				}

				return lst;
			}
		}

		/// <summary>
		/// Количество атрибутов в массиве
		/// </summary>
		public int AttributesCount
		{
			get { return WtTypeConverterHelper.GetCountArray(WtTypeConverterHelper.ReadProperty(SourceObject, "Attributes")); }
		}

		/// <summary>
		/// Внутреннее представление объекта
		/// </summary>
		/// <returns></returns>
		public WtTagValues BuildInnerType()
		{
			// Each attribute value is converted by its own BuildInnerType, which reads name, value
			// and error code by reflection.
			return new WtTagValues(TagId, ErrorCode,
								   AttributesValues.Select(t => t.BuildInnerType()).ToList());
		}
	}
}
