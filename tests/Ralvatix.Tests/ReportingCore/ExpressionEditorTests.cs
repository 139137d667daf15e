using System;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design;
using Xunit;

namespace Ralvatix.Tests.ReportingCore
{
    // The expression editor (run under Xvfb) takes an expression, lets it be edited in its code window and
    // gives it back; the report's data sources and parameters come from the services it is handed.
    [Collection("Ralvatix.Tools.Log")]
    public class ExpressionEditorTests : IDisposable
    {
        private readonly ReportingServices services = new ReportingServices();

        public void Dispose()
        {
            services.Dispose();
        }

        [Fact]
        public void EditedExpressionIsReturned()
        {
            UiThread.Run(delegate
            {
                using (var form = new ExpressionEditorExpandedForm(services, "=Fields!Value.Value"))
                {
                    form.Show();
                    Assert.Equal("=Fields!Value.Value", form.Expression);

                    form.Expression = "=Parameters!Area.Value";
                    Assert.Equal("=Parameters!Area.Value", form.Expression);

                    form.Expression = string.Empty;
                    Assert.Equal(string.Empty, form.Expression);
                    form.Close();
                }
            });
        }
    }
}
