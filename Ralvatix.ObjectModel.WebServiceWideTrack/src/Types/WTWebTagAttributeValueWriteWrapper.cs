using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Обертка над WTWebService.WTTagAttributeValueWrite
	/// </summary>
	internal class WTWebTagAttributeValueWriteWrapper : WTWebSourceObjectBase
	{
		/// <summary>
		/// Значение атрибута
		/// </summary>
		private AttributeValue m_AttributeValue;

		/// <summary>
		/// Конструктор дефолтный
		/// </summary>
		internal WTWebTagAttributeValueWriteWrapper(object source)
			: base(source)
		{

		}
		
		/// <summary>
		/// Builds an outgoing write item from a raw value. SourceObject stays null, so only the
		/// Inner members and BuildOuterType have data behind them.
		/// </summary>
		internal WTWebTagAttributeValueWriteWrapper(string name, object value)
			: this(name, new AttributeValue(value))
		{
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="name"></param>
		/// <param name="attrValue">Значения атрибутов</param>
		internal WTWebTagAttributeValueWriteWrapper(string name, AttributeValue attrValue)
			: base(null)
		{
			// The Inner members need one of the name constructors. The source-only constructor
			// leaves m_AttributeValue null.
			NameInner = name;
			m_AttributeValue = attrValue;
		}

		/// <summary>
		/// Имя атрибута
		/// </summary>
		public string NameInner { get; set; }

		/// <summary>
		/// Имя атрибута
		/// </summary>
		public string NameOuter
		{
			get { return (string)WtTypeConverterHelper.ReadProperty(SourceObject, "Name"); }
			set { WtTypeConverterHelper.WriteProperty(SourceObject, "Name", value); }
		}

		/// <summary>
		/// Значение атрибута
		/// </summary>
		public object ValueInner
		{
			get { return m_AttributeValue.AsObject; }
			set { m_AttributeValue.AsObject = value; }
		}

		/// <summary>
		/// Значение атрибута
		/// </summary>
		public object ValueOuter
		{
			get { return WtTypeConverterHelper.ReadProperty(SourceObject, "Value"); }
			set { WtTypeConverterHelper.WriteProperty(SourceObject, "Value", value); }
		}

		/// <summary>
		/// Значение атрибута
		/// </summary>
		public AttributeValue ValueInnerAsAttributeValue
		{
			get { return m_AttributeValue; }
			set { m_AttributeValue = value; }
		}

		/// <summary>
		/// Значение атрибута
		/// </summary>
		public AttributeValue ValueOuterAsAttributeValue
		{
			// Each read wraps the current service value in a new AttributeValue. Changing that
			// instance does not write back. Assign the property to push a value out.
			get { return new AttributeValue(ValueOuter); }
			set { ValueOuter = value.AsObject; }
		}

		public int ErrorCodeOuter
		{
			get { return (int)WtTypeConverterHelper.ReadProperty(SourceObject, "ErrorCode"); }
		}

		/// <summary>
		/// Внутреннее представление объекта
		/// </summary>
		/// <returns></returns>
		public WtTagAttributeValue BuildInnerType()
		{
			// The single service value becomes a one-element list, together with the name and
			// error code.
			return new WtTagAttributeValue(NameOuter, new List<AttributeValue> { ValueOuterAsAttributeValue }, ErrorCodeOuter);
		}

		/// <summary>
		/// Создать объект удаленная сторона
		/// </summary>
		/// <returns></returns>
		public object BuildOuterType(Type type)
		{
			// The caller supplies the service type, so the target object is created and filled by
			// reflection.
			var src = WtTypeConverterHelper.CreateTypeInstance(type);
			WtTypeConverterHelper.WriteProperty(src, "Name", NameInner);
			// Outgoing items always carry error code 0, whatever ErrorCodeOuter holds.
			WtTypeConverterHelper.WriteProperty(src, "ErrorCode", 0);
			WtTypeConverterHelper.WriteProperty(src, "Value", ValueInner);
			return src;
		}
	}
}
