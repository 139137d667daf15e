/*
 * Carries the batch of attribute values delivered with a trend data event. The list passes through
 * Constraints.CheckNotNull and is stored by reference, so handlers see later changes to it.
 */
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData
{
    public sealed class TrendDataReceivedEventArgs : EventArgs
    {
        public TrendDataReceivedEventArgs(List<AttributeValue> data)
        {
            Constraints.CheckNotNull(data, "data");

            Data = data;
        }

        public List<AttributeValue> Data
        {
            get;
            private set;
        }
    }
}
