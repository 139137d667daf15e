/*
 * Drives the helper's script calls from a runner inside the host, against the service the base
 * class provides. Script creates a project with a library item and a normal item, imports the
 * service into the item's manager, and leaves design mode. It then calls ExecuteOperationSequence,
 * ExecuteOperations with a prepared list and with a null list, and ExecuteOperation on an unknown
 * endpoint, each with a project holding time. Each outcome is recorded as a text fact, and the
 * test compares those facts and the holding times the service recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.Runtime;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.Tests.WebServiceWideTrack;
using WideTrackWebService;
using Xunit;

namespace Ralvatix.Tests.WebServicesInterfaces
{
    /// <summary>
    /// The WideTrack script API as a user script calls it while the project runs, against the WideTrack
    /// web-service stand-in on loopback: a sequence and a prepared operation list, each request with the holding time.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WtRuntimeHelperTests : WideTrackStandInTests
    {
        public WtRuntimeHelperTests()
            : base("wthelper-")
        {
        }

        [Fact]
        public void SequenceAndOperationListRunOnTheWideTrackEndpointWithTheHoldingTime()
        {
            // The runner's facts come back as a dictionary keyed by the names given to Fact.
            IDictionary<string, string> facts = HostRunner.InDomain<WtRuntimeHelperHostRunner>(runner => runner.Run(folder, "Script"));

            // Returned joins the operation name with its string array, so the elements "WideTrack
            // runtime" and "Plant" read as that pipe-separated pair.
            Assert.Equal("CheckConnectionWebServiceRuntime=WideTrack runtime|Plant", facts["sequence"]);
            Assert.Equal("CheckConnectionWebServiceRuntime=WideTrack runtime|Plant", facts["operations"]);
            // "none" shows that a null list returned without an exception, even for a service name
            // that does not exist.
            Assert.Equal("none", facts["nullOperations"]);
            // The failure for an unknown endpoint is recorded as text starting with the
            // exception's type name.
            Assert.StartsWith("WebSvcException", facts["unknownEndpoint"]);
            // Distinct leaves a single value only when every request the service saw carried the
            // same holding time.
            Assert.Equal(new[] { "450000000" }, service.HoldingTimes.Distinct());
        }
    }

    public class WtRuntimeHelperHostRunner : WideTrackHostRunner
    {
        private const string Endpoint = "WSHttpBinding_IWTWebServiceRuntime";

        private void Script(string folder, string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            IWebSvcService service = Import(folder, (WebSvcManager)item.GetService(typeof(IWebSvcManager)));
            // The holding time goes in as an extension parameter on each of the calls below.
            var extParams = new Dictionary<WtExtensionParam, object> { { WtExtensionParam.ProjectHoldingTime, 45 } };
            // The helper calls are made outside design mode, and the finally block restores design
            // mode even if a call throws.
            Project.Instance.IsDesignMode = false;
            try
            {
                var sequence = new Dictionary<string, IDictionary<string, object>> { { "CheckConnectionWebServiceRuntime", new Dictionary<string, object>() } };
                Fact("sequence", Call(() => Returned(WtWebServiceRuntimeHelper.ExecuteOperationSequence(item, null, service.Name, Endpoint, sequence, extParams))));
                var operations = new WebRuntimeNamedOperations();
                operations.Add("CheckConnectionWebServiceRuntime");
                Fact("operations", Call(() =>
                {
                    WtWebServiceRuntimeHelper.ExecuteOperations(item, null, service.Name, Endpoint, operations, extParams);
                    // ExecuteOperations fills the return values into the list passed in, so they
                    // are read from that list afterwards.
                    return Returned(operations.ReturnValuesToDictionary);
                }));
                Fact("nullOperations", Call(() =>
                {
                    WtWebServiceRuntimeHelper.ExecuteOperations(item, null, "NoSuchService", Endpoint, null, extParams);
                    return "none";
                }));
                Fact("unknownEndpoint", Call(() => WtWebServiceRuntimeHelper.ExecuteOperation(item, null, service.Name, "NoSuchEndpoint", "CheckConnectionWebServiceRuntime", new Dictionary<string, object>(), extParams)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        private static string Returned(IDictionary<string, object> values)
        {
            // Each return value must be a string array or the cast throws. Pairs are joined with
            // commas and array elements with pipes.
            return string.Join(",", values.Select(pair => pair.Key + "=" + string.Join("|", (string[])pair.Value)));
        }
    }
}
