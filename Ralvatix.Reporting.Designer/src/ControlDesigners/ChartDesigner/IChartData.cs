/*
 * Contract for chart data that lists its data fields and adds, inserts, removes or edits values by
 * index, building new values from dropped data.
 */
using Ralvatix.Reporting.Designer.DataSource;
using System;
using System.Collections.Generic;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
    internal interface IChartData
    {
        IList<string> GetDataFields();
        void AddValue(IDropData data);
        void AddValue(IDropData data, int index);
        void RemoveValue(int index);
        void EditValue(int index, IServiceProvider services);
    }
}
