/*
 * Checks the design-time results of validating web-service tags, and the runtime I/O error and
 * trace helpers. Model<T> builds interface objects from a name-to-value dictionary through a
 * RealProxy, so endpoints and services can be passed without their real classes. Endpoint composes
 * an endpoint whose contract is a second such model. The error-list test opens the dialog through
 * UiThread.Run, reads its private controls by reflection, raises tool strip clicks, and checks the
 * clipboard text and the XML report handed to the send dialog. The other tests pin the value
 * equality of tag items, results and endpoint info, the messages of the I/O error event arguments,
 * and the single trace source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Design;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.WebServicesInterfaces
{
    // Tag-check results and their error list, the shared I/O error event and the trace.
    public class WebSvcTagCheckTests
    {
        /// <summary>
        /// Log.Create runs only while no log folder is set, so a log created earlier in the same
        /// process is kept.
        /// </summary>
        static WebSvcTagCheckTests()
        {
            if (Log.LogFileFolder == null)
            {
                Log.Create();
            }
        }

        // Model objects (037 builds them) as a caller hands them in: only the read properties answer.
        private sealed class Model<T> : RealProxy
        {
            /// <summary>
            /// The dictionary is held by reference and answers every call made on the proxy.
            /// </summary>
            private readonly IDictionary<string, object> m_Values;

            private Model(IDictionary<string, object> values) : base(typeof(T))
            {
                m_Values = values;
            }

            public static T Of(IDictionary<string, object> values)
            {
                // A transparent proxy can only represent an interface or a MarshalByRefObject
                // type, so T is used here with interfaces.
                return (T)new Model<T>(values).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object value;
                // The accessor name loses its "get_" part, so get_Name looks up "Name" and returns
                // "PlantData" for the contract. A name missing from the dictionary leaves value
                // null, and the call returns null.
                m_Values.TryGetValue(call.MethodName.Replace("get_", ""), out value);
                // The reply carries only the return value, with no out arguments.
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        private static IWebSvcEndpoint Endpoint()
        {
            IWebSvcContract contract = Model<IWebSvcContract>.Of(new Dictionary<string, object>
            {
                { "Name", "PlantData" }, { "NativeName", "IPlantData" }, { "FullName", "Plant.PlantData" },
            });
            // The endpoint's Contract property returns the contract model, whose FullName, Name
            // and NativeName appear in the copied text and the report.
            return Model<IWebSvcEndpoint>.Of(new Dictionary<string, object> { { "Name", "Main" }, { "Contract", contract } });
        }

        private static void RunOnUiThread(Action action)
        {
            UiThread.Run(action);
        }

        /// <summary>
        /// GetField returns null for a field that does not exist, so a renamed control ends in a
        /// NullReferenceException at GetValue.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void ErrorListShowsCopiesAndSendsTheTagErrors()
        {
            // The true flag comes out as Error and the false one as Information in the copied text
            // and the report.
            Dictionary<WebSvcTagItem, WebSvcTagItemVerificationResult> errors = new Dictionary<WebSvcTagItem, WebSvcTagItemVerificationResult>
            {
                { new WebSvcTagItem(Guid.NewGuid(), "Pump1.Speed"), new WebSvcTagItemVerificationResult("No such operation", true) },
                { new WebSvcTagItem(Guid.NewGuid(), "Pump2.Flow"), new WebSvcTagItemVerificationResult("Type narrowed", false) },
            };
            // The report is written in the local settings folder, so that folder is created first.
            // The test reads the file while the send dialog is open and expects it gone
            // afterwards.
            string report = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "ValidateWebSvcTagItemErrors.xml");
            Directory.CreateDirectory(HostConfiguration.Instance.LocalSettingsPath);

            RunOnUiThread(delegate
            {
                using (ValidateWebSvcTagItemErrorsDialog dialog = new ValidateWebSvcTagItemErrorsDialog(errors, "Plant", Endpoint()))
                {
                    dialog.Show();
                    ListView list = Field<ListView>(dialog, "m_ListViewErrors");
                    // The list runs in virtual mode, so its size equals the number of errors.
                    Assert.Equal(2, list.VirtualListSize);
                    // The first row shows the tag name, then the message.
                    Assert.Equal(new[] { "Pump1.Speed", "No such operation" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                    // The two rows get different image indexes, set apart by their results' flags.
                    Assert.Equal(new[] { 3, 1 }, new[] { list.Items[0].ImageIndex, list.Items[1].ImageIndex });

                    // A click on a tool strip button, as the tool strip reports it (Mono's PerformClick does not).
                    ToolStrip toolStrip = Field<ToolStrip>(dialog, "m_ToolStrip");
                    MethodInfo click = typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance);
                    click.Invoke(toolStrip, new object[] { new ToolStripItemClickedEventArgs(Field<ToolStripButton>(dialog, "m_CopyToolStripButton")) });
                    // Each line is tab-separated (severity, tag name, message, contract full name,
                    // endpoint name) and ends with a newline.
                    Assert.Equal("Error\tPump1.Speed\tNo such operation\tPlant.PlantData\tMain" + Environment.NewLine +
                        "Information\tPump2.Flow\tType narrowed\tPlant.PlantData\tMain" + Environment.NewLine, Clipboard.GetText());

                    // The mail hand-off has no mail client here, so 058 offers the file in its send dialog.
                    XmlDocument sent = null;
                    // The send click blocks in a modal dialog on this thread. The timer ticks
                    // inside that dialog's message loop every 50 ms, reads the report while the
                    // dialog is up, and closes it so the click can return.
                    System.Windows.Forms.Timer closeSendDialog = new System.Windows.Forms.Timer { Interval = 50 };
                    closeSendDialog.Tick += delegate
                    {
                        // ToArray takes a snapshot because closing a form changes
                        // Application.OpenForms during the loop.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "ErrorSendFilesDialog" && f.Visible).ToArray())
                        {
                            sent = new XmlDocument();
                            sent.Load(report);
                            form.Close();
                        }
                    };
                    closeSendDialog.Start();
                    try
                    {
                        click.Invoke(toolStrip, new object[] { new ToolStripItemClickedEventArgs(Field<ToolStripButton>(dialog, "m_SendToolStripButton")) });
                    }
                    finally
                    {
                        // Disposing in finally stops the timer even if the click throws, so it
                        // cannot fire later.
                        closeSendDialog.Dispose();
                    }
                    // Null here means the send dialog never appeared and the report was never
                    // read.
                    Assert.NotNull(sent);
                    Assert.Equal("Plant", sent.SelectSingleNode("/ValidateWebSvcTagItemErrors/EndpointInfo/Service").InnerText);
                    // The contract shows as its Name followed by its NativeName in parentheses.
                    Assert.Equal("PlantData (IPlantData)", sent.SelectSingleNode("/ValidateWebSvcTagItemErrors/EndpointInfo/Contract").InnerText);
                    XmlNodeList sentErrors = sent.SelectNodes("/ValidateWebSvcTagItemErrors/Error");
                    Assert.Equal(new[] { "Error", "Information" }, sentErrors.Cast<XmlNode>().Select(e => e["Severity"].InnerText));
                    Assert.Equal("Pump2.Flow", sentErrors[1]["TagName"].InnerText);
                    // The report exists only while the send dialog is open.
                    Assert.False(File.Exists(report));
                }
            });
        }

        [Fact]
        public void TagItemsAndResultsKeyByValue()
        {
            Guid id = Guid.NewGuid();
            Dictionary<WebSvcTagItem, WebSvcTagItemVerificationResult> checkedTags = new Dictionary<WebSvcTagItem, WebSvcTagItemVerificationResult>();
            checkedTags[new WebSvcTagItem(id, "Pump1.Speed")] = new WebSvcTagItemVerificationResult("old", true);
            // The second key has the same id and name as the first, so it replaces the entry
            // instead of adding one.
            checkedTags[new WebSvcTagItem(id, "Pump1.Speed")] = new WebSvcTagItemVerificationResult("new", false);
            Assert.Single(checkedTags);
            Assert.True(checkedTags.ContainsKey(new WebSvcTagItem(id, "Pump1.Speed")));
            // Names are compared case-sensitively.
            Assert.False(checkedTags.ContainsKey(new WebSvcTagItem(id, "pump1.speed")));
            Assert.False(checkedTags.ContainsKey(new WebSvcTagItem(Guid.NewGuid(), "Pump1.Speed")));

            // The operators compare both message and flag: the same pair is equal, and a different
            // flag is not.
            Assert.True(new WebSvcTagItemVerificationResult("new", false) == checkedTags.Values.Single());
            Assert.True(new WebSvcTagItemVerificationResult("new", true) != checkedTags.Values.Single());
            // A null message and an empty one count as different results.
            Assert.NotEqual(new WebSvcTagItemVerificationResult(null, true), new WebSvcTagItemVerificationResult("", true));
            // Comparing with an object of another type gives false instead of an exception.
            Assert.False(new WebSvcTagItem(id, "Pump1.Speed").Equals("Pump1.Speed"));
        }

        [Fact]
        public void EndpointCheckInfoCopiesWholeAndBaseInfoIsANewCopy()
        {
            WebSvcEndpointCheckInfo info = new WebSvcEndpointCheckInfo(Guid.NewGuid(), "Plant", Guid.NewGuid(), "Main",
                "http://localhost:8733/plant", Guid.NewGuid(), "PlantData", "IPlantData");
            // BaseInfo makes a new object with the same field values, and equality and hash code
            // follow those values.
            WebSvcEndpointCheckInfo copy = info.BaseInfo;
            Assert.NotSame(info, copy);
            Assert.Equal(info, copy);
            Assert.Equal(info.GetHashCode(), copy.GetHashCode());
            Assert.Equal("IPlantData", copy.ContractNativeName);

            // Changing the copy leaves the original's address untouched, so the two are no longer
            // equal.
            copy.EndpointMessageAddress = "http://localhost:8733/other";
            Assert.NotEqual(info, copy);
            Assert.Equal("http://localhost:8733/plant", info.EndpointMessageAddress);
        }

        [Fact]
        public void IOErrorNamesTheServiceOrTheManager()
        {
            IWebSvcService service = Model<IWebSvcService>.Of(new Dictionary<string, object> { { "Name", "Plant" } });
            TimeoutException cause = new TimeoutException();

            // The exception is wrapped in a new one whose message names the service, with the
            // original kept as InnerException.
            WebSvcIOErrorEventArgs ofService = new WebSvcIOErrorEventArgs(cause, service);
            Assert.Equal("Web service error: 'Plant'.", ofService.ExceptionInfo.Message);
            Assert.Same(cause, ofService.ExceptionInfo.InnerException);
            Assert.Same(service, ofService.Service);
            // Without a service, the message names the manager instead.
            Assert.Equal("Web service error: 'Web service manager'.", new WebSvcIOErrorEventArgs(cause, null).ExceptionInfo.Message);

            // The text form uses the text itself as the message. An empty text or a null exception
            // is refused.
            Assert.Equal("Channel closed", new WebSvcIOErrorEventArgs("Channel closed", null).ExceptionInfo.Message);
            Assert.Throws<ArgumentException>(() => new WebSvcIOErrorEventArgs("", service));
            Assert.Throws<ArgumentNullException>(() => new WebSvcIOErrorEventArgs((Exception)null, service));
        }

        [Fact]
        public void ClientTraceIsMadeOnceAtErrorLevel()
        {
            TraceSource trace = WebServiceClientLog.Trace;
            // Repeated reads return the same instance.
            Assert.Same(trace, WebServiceClientLog.Trace);
            Assert.Equal("WebServiceClient", trace.Name);
            Assert.Equal(SourceLevels.Error, trace.Switch.Level);
        }
    }
}
