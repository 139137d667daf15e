using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Clients.WebServiceClient.Design;
using Xunit;

namespace Ralvatix.Tests.WebServiceClient
{
    public class UriBuilderControlTests
    {
        // The part of 037's WebServiceUriMetadataBuilder that the sheet calls.
        private sealed class Controller : IUriBuilderController
        {
            public void OnDataUriReset() { }
            public void OnDataUriSheetChanged() { }
            public bool ValidateUriAddress(string address) { return true; }
            public string ConvertToUriAddress(string text) { return text; }
            public IDictionary<Guid, string> GetBindingNames() { return new Dictionary<Guid, string>(); }
            public IDictionary<Guid, string> GetBehaviorNames() { return new Dictionary<Guid, string>(); }
            public bool GenerateByUri() { return true; }
        }

        [Fact]
        public void GeneratedAddress_IsOfferedByNextSheet()
        {
            string address = "http://127.0.0.1/" + Guid.NewGuid().ToString("N") + "/";
            using (var first = new UriBuilderControl(new Controller()))
            {
                var combo = (ComboBox)typeof(UriBuilderControl).GetField("ctrl_ComboBoxUri", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(first);
                combo.Text = address;
                // The "generate" button.
                typeof(UriBuilderControl).GetMethod("ctrl_ButtonSearch_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(first, new object[] { null, EventArgs.Empty });
            }
            using (var next = new UriBuilderControl(new Controller()))
            {
                var addresses = (List<string>)typeof(UriBuilderControl).GetProperty("Addresses", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(next);
                Assert.Contains(address, addresses);
            }
        }
    }
}
