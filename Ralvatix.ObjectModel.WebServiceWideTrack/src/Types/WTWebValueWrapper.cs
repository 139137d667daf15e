using System;
using Ralvatix.ObjectModel.WebServiceWideTrack.Errors;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Обертка над WTWebService.WTValue
	/// </summary>
	internal class WTWebValueWrapper : WTWebSourceObjectBase
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		internal WTWebValueWrapper(object source)
			: base(source)
		{
		}

		/// <summary>
		/// Собственно значение
		/// </summary>
		public object Value
		{
			get
			{
				var val = WtTypeConverterHelper.ReadProperty(SourceObject, "Value");
				if (val != null && val is DateTime)
				{
					var dt = (DateTime)val;
					// Unspecified is relabelled as UTC without shifting, while Local is converted.
					// For example, 10:00 Local at UTC+3 becomes 07:00 UTC. Timestamp follows the
					// same rule.
					return dt.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dt, DateTimeKind.Utc) : dt.ToUniversalTime();
				}
				return val;
			}
		}

		/// <summary>
		/// времення метка, соответствующая полученному значению
		/// </summary>
		public DateTime Timestamp
		{
			get
			{
				var dt = (DateTime)WtTypeConverterHelper.ReadProperty(SourceObject, "Timestamp");
				// Same rule as Value, with the condition written the other way round.
				return dt.Kind != DateTimeKind.Unspecified ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
			}
		}

		/// <summary>
		/// Качество значения. 
		/// Bit 0-1 – качество; bit 2-3 – ограничения; bit 4-5 – под-статус; bit 6-7 –признак неспецифицированной
		/// конфигурации; bit 8-11 – системный статус; bit 12-15 – OPC статус.
		/// Определено 6 констант:
		/// 0 - BAD, означает неопределенное качество или особую ситуацию
		/// 64 - UNCERTAIN означает неопределенное качество
		/// 128 - UNSPECIFIED, так же означает неопределенное качество
		/// 192 - GOOD, означает определенное качество
		/// 216 - GOOD_LOCAL_OVERRIDE, означает определенное качество, но перекрытое вручную
		/// 24 - BAD_CONFIG_ERROR, bit 2 означает также наличие ошибки конфигурации (ошибка доступа к датчику и т.п.). 
		/// </summary>
		public int Quality
		{
			get { return (int)WtTypeConverterHelper.ReadProperty(SourceObject, "Quality"); }
		}

		/// <summary>
		/// Богатое отображение
		/// </summary>
		public WebSvcQuality InnerQuality
		{
			get
			{
				// The enum cast does not validate, so bit combinations without a named member
				// still pass through.
				return (WebSvcQuality)Quality;
			}
		}

		public AttributeValue BuildInnerType()
		{
			// Value, Quality and Timestamp are each read separately by reflection.
			return new AttributeValue(Value) { Quality = Quality, TimeStamp = Timestamp };
		}
	}
}
