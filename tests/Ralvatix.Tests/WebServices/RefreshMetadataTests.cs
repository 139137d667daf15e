/*
 * Checks that the refresh-metadata verb on an empty service "Svc1" reruns the create-service
 * wizard over a newly written proxy file and leaves that service holding the imported contract and
 * endpoint. Each test instance gets its own temp folder, and the runner records string facts
 * inside HostRunner.InDomain that the test then asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.Tests.WebServiceBase;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.WebServices
{
    /// <summary>
    /// A service's "Refresh metadata" verb (039's service view controller): the create-service wizard imports the
    /// proxy file again, and the service of that name is replaced by the imported one.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class RefreshMetadataTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format keeps the folders of separate test instances apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcr-" + Guid.NewGuid().ToString("N"));

        public RefreshMetadataTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RefreshMetadataVerbReplacesTheServiceByTheReimportedOne()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<RefreshMetadataHostRunner>(runner => runner.Run(folder, "Refresh"));

            // Before the wizard runs, "Svc1" has no contract or endpoint, so both parts after its
            // name are empty.
            Assert.Equal("Svc1::", facts["before"]);
            Assert.Equal("8", facts["steps"]);
            Assert.Equal("Svc1:ICalculator.Add:BasicHttpBinding_ICalculator", facts["services"]);
        }
    }

    public class RefreshMetadataHostRunner : CreateServiceWizardHostRunner
    {
        /// <summary>
        /// Id passed to DoVerb on the service's view controller to start the refresh.
        /// </summary>
        private static readonly Guid RefreshMetadataVerb = new Guid("{5A779469-49D1-41a6-AD1C-0C8F05A168D6}");

        private void Refresh(string folder, string file)
        {
            WebSvcManager manager = CreateProject(file);
            var service = new ServiceDescriptor(manager, "Svc1");
            manager.ServicesCollection.Add(service);
            Fact("before", Services(manager));
            string proxy = WriteProxy(folder);
            // RunWizard starts the verb and feeds it the wizard pages built for the proxy path;
            // the step count it returns is asserted as 8.
            int steps = RunWizard(() => ViewController.GetViewController(service).DoVerb(RefreshMetadataVerb), WizardPages(proxy));
            Fact("steps", steps);
            Fact("services", Services(manager));
        }
    }
}
