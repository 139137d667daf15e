using System;
using System.Reflection;
using Ralvatix.SCADA.WebControl.Lib;
using Xunit;

namespace Ralvatix.Tests.WebControlSite
{
    /// <summary>
    /// The site's chart helper, which the chart page applies to its chart area before each drawing. The site and its chart
    /// library are loaded from bin/ by name, as the deployed site loads them (the tests do not reference the site).
    /// </summary>
    public class ChartAreaHelperTests
    {
        [Fact]
        public void TheTimeAxisShowsAtTheEdgeItsOrientationNames()
        {
            Type helper = Assembly.Load("Ralvatix.SCADA.WebControl.Site").GetType("Ralvatix.SCADA.WebControl.Site.Code.ChartAreaHelper", true);
            Type areaType = Assembly.Load("Dundas.Charting.WebControl").GetType("Dundas.Charting.WebControl.ChartArea", true);
            Func<AxisXOrientation, string> shown = orientation =>
            {
                object area = Activator.CreateInstance(areaType);
                helper.GetMethod("UpdateTimeAxisEnable").Invoke(null, new[] { area, new TrendInfo { AxisTimeOrientation = (int)orientation }, false });
                // AxisX is the chart's bottom time axis, AxisX2 its top one.
                return "bottom " + Enabled(area, "AxisX") + ", top " + Enabled(area, "AxisX2");
            };
            Assert.Equal("bottom False, top True", shown(AxisXOrientation.Top));
            Assert.Equal("bottom True, top False", shown(AxisXOrientation.Bottom));
        }

        private static object Enabled(object area, string axisName)
        {
            object axis = area.GetType().GetProperty(axisName).GetValue(area, null);
            return axis.GetType().GetProperty("Enabled").GetValue(axis, null);
        }
    }
}
