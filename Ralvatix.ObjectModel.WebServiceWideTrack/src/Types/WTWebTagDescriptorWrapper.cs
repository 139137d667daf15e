using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Обертка над WTWebService.WTTagDescriptor
	/// </summary>
	internal class WTWebTagDescriptorWrapper : WTWebSourceObjectBase
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		internal WTWebTagDescriptorWrapper(object source)
			: base(source)
		{
		}

		/// <summary>
		/// Идентификатор тега, используется для идентификации (указание тега)
		/// </summary>
		public Guid Id
		{
			get { return (Guid)WtTypeConverterHelper.ReadProperty(SourceObject, "Id"); }
		}

		/// <summary>
		/// Признак доступа к данному тегу - ReadOnly или ReadWrite, используется для запрета записи
		/// </summary>
		public bool IsReadOnly
		{
			get { return (bool)WtTypeConverterHelper.ReadProperty(SourceObject, "IsReadOnly"); }
		}

		/// <summary>
		/// Имя тега, используется для идентификации (указание тега)
		/// </summary>
		public string Name
		{
			get { return (string)WtTypeConverterHelper.ReadProperty(SourceObject, "Name"); }
		}

		/// <summary>
		/// Коллекция атрибутов тега
		/// </summary>
		public IList<WTWebTagAttributeDescriptorWrapper> Attributes
		{
			get
			{
				// Read fresh on every access. Each call builds new wrappers, and a null collection
				// gives an empty list.
				var src = (IEnumerable)WtTypeConverterHelper.ReadProperty(SourceObject, "Attributes");
				var lst = new List<WTWebTagAttributeDescriptorWrapper>();

				if (src != null)
				{
					lst.AddRange(src.Cast<object>().Select(_attr => new WTWebTagAttributeDescriptorWrapper(_attr)));
				}

				return lst;
			}
		}

		/// <summary>
		/// Количество атрибутов в массиве
		/// </summary>
		public int AttributesCount
		{
			// Counts the raw service collection without creating wrappers.
			get { return WtTypeConverterHelper.GetCountArray(WtTypeConverterHelper.ReadProperty(SourceObject, "Attributes")); }
		}

		/// <summary>
		/// Внутреннее представление объекта
		/// </summary>
		/// <returns></returns>
		public WtTagItemWithAttributes BuildInnerType()
		{
			// Each attribute keeps its own read-only flag, separate from the tag's flag.
			var lstAttr = Attributes.Select(a => new WtTagAttributeItem(a.Name, a.TypeId, a.IsReadOnly)).ToList();
			return new WtTagItemWithAttributes(new WtTagItem(Id, Name, IsReadOnly), lstAttr);
		}
	}
}
