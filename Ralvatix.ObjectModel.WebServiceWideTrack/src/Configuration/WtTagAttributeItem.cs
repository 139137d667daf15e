using System.Runtime.InteropServices;
using Ralvatix.ObjectModel.WebServiceWideTrack.Types;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Attribute of a WideTrack tag: name, WideTrack type id (a VARIANT type) and access.
	/// </summary>
	public class WtTagAttributeItem
	{
		public WtTagAttributeItem(string name, int typeId, bool isReadOnly)
		{
			Name = name;
			TypeId = typeId;
			IsReadOnly = isReadOnly;
		}

		public string Name { get; private set; }

		public int TypeId { get; private set; }

		public bool IsReadOnly { get; private set; }

		/// <summary>
		/// Attribute value type of the WideTrack type id.
		/// </summary>
		public TypeCode TypeCode
		{
			get { return WtTypeConverterHelper.GetAttributeValueTypeId((VarEnum)TypeId); }
		}
	}
}
