/*
 * Checks that two OLE DB providers' EditConnectionString methods show the given string in the Data
 * Link Properties dialog and return what the dialog leaves: the edited text on OK, and the input
 * unchanged on Cancel. EditedAndCancelled runs both dialog passes inside UiThread.Run and asserts
 * only after Run returns, relying on the delegate having run by then.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ralvatix.Tests.ConnectorsSQLConnector
{
    /// <summary>
    /// Editing a set OLE DB connection string (011's and 035's providers): the string goes into an ADO connection
    /// (the ole32 stand-in's Connection class), the Data Links dialog edits it there, and it is read back.
    /// </summary>
    public class OleDbPromptEditTests
    {
        private const string Plant = "Provider=SQLOLEDB;Data Source=plant";

        /// <summary>
        /// edit is called once per pass with Plant. The OK pass records what the box showed and
        /// appends a catalog. The Cancel pass overwrites the box with another provider, so the
        /// cancelled result equals Plant only if the typed text is discarded.
        /// </summary>
        private static void EditedAndCancelled(Func<string, string> edit)
        {
            string edited = null, cancelled = null, shown = null;
            UiThread.Run(delegate
            {
                edited = ConnectorsSQLConnectorHostRunner.WithDialog("Data Link Properties", delegate(Form form)
                {
                    TextBox text = form.Controls.OfType<TextBox>().Single();
                    shown = text.Text;
                    text.Text = Plant + ";Initial Catalog=scada";
                    form.DialogResult = DialogResult.OK;
                }, () => edit(Plant));
                cancelled = ConnectorsSQLConnectorHostRunner.WithDialog("Data Link Properties", delegate(Form form)
                {
                    form.Controls.OfType<TextBox>().Single().Text = "Provider=other";
                    form.DialogResult = DialogResult.Cancel;
                }, () => edit(Plant));
            });
            Assert.Equal(Plant, shown);
            Assert.Equal(Plant + ";Initial Catalog=scada", edited);
            Assert.Equal(Plant, cancelled);
        }

        [Fact]
        public void ConnectorsOleDbEditShowsTheStringAndGivesTheEditedOne_CancelGivesTheInput()
        {
            EditedAndCancelled(new Ralvatix.Connectors.SQLConnector.DataAccess.OleDbDataProvider().EditConnectionString);
        }

        [Fact]
        public void SqlConnectorOleDbEditShowsTheStringAndGivesTheEditedOne_CancelGivesTheInput()
        {
            EditedAndCancelled(new Ralvatix.ObjectModel.SQLConnector.DataAccess.OleDbDataProvider().EditConnectionString);
        }
    }
}
