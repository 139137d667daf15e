using System.Collections.Generic;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// Values of one tag attribute (one for current data, several for an interval) and its error code.
	/// </summary>
	public class WtTagAttributeValue
	{
		public WtTagAttributeValue(string name, IList<AttributeValue> values, int errorCode)
		{
			Name = name;
			Values = values;
			ErrorCode = errorCode;
		}

		public string Name { get; private set; }

		public IList<AttributeValue> Values { get; private set; }

		public int ErrorCode { get; set; }
	}
}
