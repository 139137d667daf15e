/*
 * Event arguments carrying one AttributeValue, which stays writable after construction through its
 * public setter.
 */
using System;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design
{
	public class PointInfoEventArgs : EventArgs
	{
		public PointInfoEventArgs(AttributeValue attributeValue)
		{
			AttributeValue = attributeValue;
		}

		public AttributeValue AttributeValue { get; set; }
	}
}
