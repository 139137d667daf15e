using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Wraps source implementation of a tag attribute value
	/// </summary>
	internal class WTWebTagAttributeValueWrapper : WTWebSourceObjectBase
	{
		internal WTWebTagAttributeValueWrapper(object source) : base(source) { }
		/// <summary>
		/// Tag attribute name
		/// </summary>
		public string Name
		{
			get { return (string)WtTypeConverterHelper.ReadProperty(SourceObject, "Name"); }
		}
		/// <summary>
		/// Tag attribute values
		/// </summary>
		public IList<WTWebValueWrapper> Values
		{
			get
			{
				// A new list of new wrappers on each read; a null Values gives an empty list.
				var value = (IEnumerable)WtTypeConverterHelper.ReadProperty(SourceObject, "Values");
				var list = new List<WTWebValueWrapper>();
				if (value != null)
				{
					list.AddRange(value.Cast<object>().Select(_value => new WTWebValueWrapper(_value)));
				}
				return list;
			}
		}
		/// <summary>
		/// Values count
		/// </summary>
		public int ValuesCount
		{
			// Uses Length, so Values must be an array or null (0).
			get { return WtTypeConverterHelper.GetCountArray(WtTypeConverterHelper.ReadProperty(SourceObject, "Values")); }
		}
		/// <summary>
		/// Error code
		/// </summary>
		public int ErrorCode
		{
			// Unboxing cast, so the source must hold a boxed int.
			get { return (int)(WtTypeConverterHelper.ReadProperty(SourceObject, "ErrorCode")); }
		}
		/// <summary>
		/// Build inner type
		/// </summary>
		/// <returns>Inner type</returns>
		public Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagAttributeValue BuildInnerType()
		{
			// Reads Values once and converts each wrapped value into its configuration form.
			var valuesItem = Values.Select(a => a.BuildInnerType()).ToList();

			return new Ralvatix.ObjectModel.WebServiceWideTrack.Configuration.WtTagAttributeValue(Name, valuesItem, ErrorCode);
		}
	}
}
