/*
 * Checks that ReportParamsControl, shown on a live form in an isolated designer run, edits only
 * visible parameters. It reloads with one visible and one hidden parameter, then applies a
 * non-reloading update and a Commit, after which Parameters must hold the single visible one with
 * the new value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Designer.Parameters;
using Xunit;

namespace Ralvatix.Tests.ReportingDesigner
{
    // Parameter values entered for a report, as a host hands the report's parameters to ReportParamsControl.
    [Collection("Ralvatix.Tools.Log")]
    public class ParametersTests
    {
        [Fact]
        public void VisibleParametersAreEditedAndHiddenOnesLeftOut()
        {
            DesignerServices.RunIsolated(VisibleParametersAreEditedAndHiddenOnesLeftOutTest);
        }

        private static void VisibleParametersAreEditedAndHiddenOnesLeftOutTest()
        {
            using (var form = new Form())
            {
                var control = new ReportParamsControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                control.SetParameters(new[]
                {
                    new ReportParameter("Shift", "Shift number", typeof(int), 2),
                    new ReportParameter(ReportParametersHelper.CreationTimeParameter, "Created", true, typeof(DateTime), null)
                }, true);
                // Without reload, values are copied by name onto the rows already shown.
                control.SetParameters(new[] { new ReportParameter("Shift", "Shift number", typeof(int), 3) }, false);
                control.Commit();

                // Single fails if the creation-time parameter, built with the extra true flag, was
                // kept. Because Commit ran first, the value comes back from the shown row: 3, not
                // the reloaded 2.
                ReportParameter shift = control.Parameters.Single();
                Assert.Equal("Shift", shift.Name);
                Assert.Equal("Shift number", shift.Prompt);
                Assert.Equal(3, shift.Value);
            }
        }
    }
}
