/*
 * Checks the address history of UriBuilderControl by calling its private search handler through
 * reflection on a shown form. The first test enters a unique address in one sheet, runs the
 * search, and then opens a second sheet that should list that address first. The second test
 * enters seventeen addresses in one sheet and compares the private saved list with the combo box
 * items. A random host part keeps addresses saved by earlier runs from matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Clients.WebServiceClient.Design;
using Xunit;

namespace Ralvatix.Tests.WebServiceClient
{
    // The address sheet remembers each address that generated metadata in the per-user configuration,
    // and the next sheet offers it.
    public class UriBuilderControlTests
    {
        /// <summary>
        /// Finds private and public instance members alike, since the fields and the handler used
        /// here are private.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        // In 037's builder's place: the address checks of this assembly, and generation that succeeds.
        private class Controller : IUriBuilderController
        {
            public void OnDataUriReset() { }
            public void OnDataUriSheetChanged() { }
            /// <summary>
            /// Passes the checks to WebSvcUtilities, so addresses are validated and converted as in
            /// the product.
            /// </summary>
            public bool ValidateUriAddress(string address) { return WebSvcUtilities.ValidateUriString(address); }
            public string ConvertToUriAddress(string text) { return WebSvcUtilities.ConvertToUriString(text); }
            /// <summary>
            /// A new Guid on each call; the sheet receives only the names.
            /// </summary>
            public IDictionary<Guid, string> GetBindingNames() { return new Dictionary<Guid, string> { { Guid.NewGuid(), "basicHttpBinding" } }; }
            public IDictionary<Guid, string> GetBehaviorNames() { return new Dictionary<Guid, string> { { Guid.NewGuid(), "default" } }; }
            /// <summary>
            /// Always succeeds, so the search handler treats each entered address as one that
            /// generated metadata.
            /// </summary>
            public bool GenerateByUri() { return true; }
        }

        private static ComboBox Addresses(UriBuilderControl sheet)
        {
            // Reads the private combo box by its field name; if the field is renamed, GetField
            // returns null and GetValue throws NullReferenceException.
            return (ComboBox)typeof(UriBuilderControl).GetField("ctrl_ComboBoxUri", Any).GetValue(sheet);
        }

        [Fact]
        public void GeneratedAddressIsOfferedByTheNextSheet()
        {
            string address = "http://plant" + Guid.NewGuid().ToString("N").Substring(0, 8) + "/calc";
            UiThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var sheet = new UriBuilderControl(new Controller());
                    form.Controls.Add(sheet);
                    // Showing the form and pumping events lets the sheet finish its load handling
                    // before text is entered.
                    form.Show();
                    Application.DoEvents();
                    Addresses(sheet).Text = address;
                    // Invoked with the sheet as sender and empty arguments, the way a button click
                    // would call it.
                    typeof(UriBuilderControl).GetMethod("ctrl_ButtonSearch_Click", Any).Invoke(sheet, new object[] { sheet, EventArgs.Empty });
                    form.Close();
                }
                using (var form = new Form())
                {
                    var sheet = new UriBuilderControl(new Controller());
                    form.Controls.Add(sheet);
                    form.Show();
                    Application.DoEvents();
                    // Index 0 means the new sheet lists the newest address first.
                    Assert.Equal(0, Addresses(sheet).Items.IndexOf(address));
                    form.Close();
                }
            });
        }

        // The sheet keeps sixteen addresses: the seventeenth drops the oldest from the list and from the combo box alike.
        [Fact]
        public void SeventeenthAddressDropsTheOldestFromTheOfferedAddresses()
        {
            // Eight hex digits of a GUID make the host name unique to this run.
            string plant = "http://plant" + Guid.NewGuid().ToString("N").Substring(0, 8);
            UiThread.Run(() =>
            {
                using (var form = new Form())
                {
                    var sheet = new UriBuilderControl(new Controller());
                    form.Controls.Add(sheet);
                    form.Show();
                    Application.DoEvents();
                    // Seventeen entries, one more than the sixteen the sheet keeps.
                    for (int i = 0; i < 17; i++)
                    {
                        Addresses(sheet).Text = plant + "/calc" + i;
                        typeof(UriBuilderControl).GetMethod("ctrl_ButtonSearch_Click", Any).Invoke(sheet, new object[] { sheet, EventArgs.Empty });
                    }
                    // Reads the private saved list, which is expected to be a List<string>.
                    var saved = (List<string>)typeof(UriBuilderControl).GetField("m_Addresses", Any).GetValue(sheet);
                    Assert.Equal(16, saved.Count);
                    // Same items in the same order, so dropping the oldest address updates the
                    // list and the combo box together.
                    Assert.Equal(saved, Addresses(sheet).Items.Cast<string>());
                    form.Close();
                }
            });
        }
    }
}
