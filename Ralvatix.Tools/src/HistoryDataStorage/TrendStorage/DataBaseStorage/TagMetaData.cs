/*
 * Carries a tag's name, name id and attribute type code as settable properties.
 */
using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage
{
		public struct TagMetaData
		{
				public string Name { get; set; }
				public string NameId { get; set; }
				public AttributeValue.TypeCode AttributeType { get; set; }
		}
}
