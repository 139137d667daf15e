using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.PropertyGridCustomize;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The property grid reads a wrapped object through CustomTypeDescriptorWrapper: localized display
    // names, text values converted on the way in, and each edit handed to the shell's transaction manager (which
    // opens the undo transaction); a value the object refuses is shown as a warning, cancels that transaction and is
    // not thrown at the grid.
    [Collection("Ralvatix.Tools.Log")]
    public class PropertyGridWrapperTests
    {
        private sealed class Transactions : ITransactionManager
        {
            public readonly List<string> Calls = new List<string>();
            public void DoCommit(string propertyName) => Calls.Add("commit " + propertyName);
            public void DoCancel() => Calls.Add("cancel");
        }

        [Fact]
        public void WrappedPropertiesShowLocalizedNamesAndHandEachEditToTheTransactionManager()
        {
            Log.Create();
            var replacement = new NumberReplacement();
            var wrapper = new CustomTypeDescriptorWrapper(replacement);
            PropertyDescriptor start = TypeDescriptor.GetProperties(wrapper)["StartNumber"];
            Assert.Equal("Start number", start.DisplayName);

            var transactions = new Transactions();
            PropertyGridTransactionManager.TransactionManager(transactions);
            try
            {
                start.SetValue(wrapper, "12");
                Assert.Equal(12, replacement.StartNumber);
                Assert.Equal("12", start.Converter.ConvertToString(start.GetValue(wrapper)));

                // Refused (above the end number): the warning is shown, the value stays.
                string warning = null;
                UiThread.Run(delegate
                {
                    var timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += delegate
                    {
                        var dialog = System.Windows.Forms.Application.OpenForms.OfType<MessageDialog>().FirstOrDefault();
                        if (dialog == null)
                            return;
                        timer.Stop();
                        warning = dialog.GetType().Name;
                        dialog.Close();
                    };
                    timer.Start();
                    start.SetValue(wrapper, "5000");
                    timer.Dispose();
                });
                Assert.Equal("MessageDialog", warning);
                Assert.Equal(12, replacement.StartNumber);
                Assert.Equal(new[] { "commit Start number", "commit Start number", "cancel" }, transactions.Calls);
            }
            finally
            {
                PropertyGridTransactionManager.TransactionManager(null);
            }
        }

        // The property window's grid, refreshed (as after each change of the shown object) once its rows have been read
        // (as they are painted), still shows the wrapper's rows, not the wrapped object's own.
        [Fact]
        public void ShellGridRefreshedShowsTheWrappersRowsAgain()
        {
            UiThread.Run(delegate
            {
                using (var grid = new ShellPropertyGrid())
                {
                    grid.SelectedObject = new CustomTypeDescriptorWrapper(new Label());
                    _ = grid.SelectedGridItem.Value;
                    grid.Refresh();
                    GridItem root = grid.SelectedGridItem.Parent.Parent;
                    Assert.All(root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()),
                        row => Assert.IsAssignableFrom<PropertyDescriptorWrapper>(row.PropertyDescriptor));
                }
            });
        }
    }
}
