/*
 * Adds a ForEach extension for EventFilterDescriptor sequences. It copies the sequence into a
 * List, then applies the action to each item in order.
 */
namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    using System;
    using System.Collections.Generic;

    using Ralvatix.SCADA.WebControl.Lib.Events;

    internal static class EventFilterDescriptorExtensions
    {
        public static void ForEach(this IEnumerable<EventFilterDescriptor> items, Action<EventFilterDescriptor> action)
        {
            new List<EventFilterDescriptor>(items).ForEach(action);
        }
    }
}
