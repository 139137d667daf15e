using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows.Forms;
using Microsoft.CSharp;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tests.Programs;
using Ralvatix.Tests.WebServiceClient;
using Ralvatix.Tests.WebServiceWideTrack;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.WebServiceBase
{
    /// <summary>
    /// The create-service wizard as a user runs it from the manager's "Create web service" verb: the new item's
    /// name, the proxy-file source, the import, the contracts, bindings, behaviours and endpoints pages, and the summary.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class CreateServiceWizardTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcw-" + Guid.NewGuid().ToString("N"));

        public CreateServiceWizardTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CreateVerbImportsTheProxyFileThroughTheWizardPages()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<CreateServiceWizardHostRunner>(runner => runner.Run(folder, "Create"));

            Assert.Equal("9", facts["steps"]);
            Assert.Equal("Unnamed:ICalculator.Add:BasicHttpBinding_ICalculator", facts["services"]);
        }
    }

    public class CreateServiceWizardHostRunner : WideTrackHostRunner
    {
        private static readonly Guid CreateWebServiceVerb = new Guid("{49A6A62E-AE64-4266-BE1E-64BF156A06C8}");

        protected override string[] PlugIns
        {
            get { return new[] { "Ralvatix.ObjectModel.WebServices" }; }
        }

        /// <summary>The client proxy of ICalculator as a generator writes it, and its config beside it under the same name.</summary>
        internal static string WriteProxy(string folder)
        {
            var exporter = new WsdlExporter();
            exporter.ExportEndpoint(new ServiceEndpoint(ContractDescription.GetContract(typeof(ICalculator)), new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/calc")));
            var unit = new CodeCompileUnit();
            var generator = new ServiceContractGenerator(unit);
            foreach (ContractDescription contract in new WsdlImporter(exporter.GetGeneratedMetadata()).ImportAllContracts())
                generator.GenerateServiceContractType(contract);
            string proxy = Path.Combine(folder, "Calculator.cs");
            using (var writer = new StreamWriter(proxy))
                new CSharpCodeProvider().GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
            File.WriteAllText(Path.ChangeExtension(proxy, "config"), @"<configuration><system.serviceModel>
  <bindings><basicHttpBinding><binding name=""BasicHttpBinding_ICalculator"" /></basicHttpBinding></bindings>
  <client><endpoint address=""http://127.0.0.1:1/calc"" binding=""basicHttpBinding"" bindingConfiguration=""BasicHttpBinding_ICalculator"" contract=""ICalculator"" name=""BasicHttpBinding_ICalculator"" /></client>
</system.serviceModel></configuration>");
            return proxy;
        }

        private static Button Button(Form wizard, WizardAction action)
        {
            return new[] { "_btnBack", "_btnNext", "_btnOK", "_btnCancel" }.Select(name => ModalDriver.Field<Button>(wizard, name))
                .FirstOrDefault(button => button.Enabled && Equals(button.Tag, action));
        }

        /// <summary>The wizard once it shows that page with the button enabled: act, then press it.</summary>
        private static ModalDriver.Step Page(string page, WizardAction action, Action<Form> act = null)
        {
            return ModalDriver.OnTop("WizardBaseForm", wizard =>
            {
                act?.Invoke(wizard);
                ModalDriver.Click(Button(wizard, action));
            }, wizard => ModalDriver.Find(ModalDriver.Field<Panel>(wizard, "_panel"), page) != null && Button(wizard, action) != null);
        }

        /// <summary>The wizard's pages as the user walks them, from the source page on, importing <paramref name="proxy"/>.</summary>
        internal static ModalDriver.Step[] WizardPages(string proxy)
        {
            return new[]
            {
                // The source page: the user picks the proxy file (the second source).
                Page("WebMetadataSourceControl", WizardAction.Next, wizard => ((ComboBox)ModalDriver.Find(ModalDriver.Find(wizard, "WebMetadataSourceControl"), "ComboBox")).SelectedIndex = 1),
                // The builder page: the file the open-file dialog gives, then "Generate"; Next once it has imported.
                ModalDriver.OnTop("WizardBaseForm", wizard =>
                {
                    Control builder = ModalDriver.Find(wizard, "ProxyFileBuilderControl");
                    ModalDriver.Field<TextBox>(builder, "ctrl_ProxyFileTextBox").Text = proxy;
                    ModalDriver.Click(ModalDriver.Field<Button>(builder, "ctrl_ButtonSearch"));
                }, wizard => ModalDriver.Find(wizard, "ProxyFileBuilderControl") != null),
                Page("ProxyFileBuilderControl", WizardAction.Next),
                Page("WebContractsControl", WizardAction.Next),
                Page("WebBindingsServiceControl", WizardAction.Next),
                Page("WebBehaviorsServiceControl", WizardAction.Next),
                Page("WebEndpointsControl", WizardAction.Next),
                Page("SummaryInformationControl", WizardAction.Ok),
            };
        }

        /// <summary>
        /// Runs <paramref name="open"/> with the steps on a UI thread. Should a page fail, the driver cancels the wizard
        /// from its timer after 20 s and the wizard asks to confirm inside that tick: a second timer answers it.
        /// </summary>
        internal static int RunWizard(Action open, params ModalDriver.Step[] steps)
        {
            int taken = 0;
            UiThread.Run(delegate
            {
                DateTime deadline = DateTime.UtcNow.AddSeconds(21);
                using (var confirm = new Timer { Interval = 500 })
                {
                    confirm.Tick += delegate
                    {
                        if (DateTime.UtcNow > deadline)
                            foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.GetType().Name == "MessageBoxForm").ToList())
                                box.DialogResult = DialogResult.Yes;
                    };
                    confirm.Start();
                    taken = ModalDriver.Run(open, steps);
                }
            });
            return taken;
        }

        /// <summary>Each service of the manager as "name:contract.operation,...:endpoint,...".</summary>
        internal static string Services(WebSvcManager manager)
        {
            return string.Join(";", manager.Services.Select(service => service.Name + ":" + string.Join(",", service.Contracts.SelectMany(contract =>
                contract.Operations.Select(operation => contract.NativeName + "." + operation.NativeName))) + ":" + string.Join(",", service.Endpoints.Select(endpoint => endpoint.Name))));
        }

        internal static WebSvcManager CreateProject(string file)
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            return (WebSvcManager)item.GetService(typeof(IWebSvcManager));
        }

        private void Create(string folder, string file)
        {
            WebSvcManager manager = CreateProject(file);
            string proxy = WriteProxy(folder);
            int steps = RunWizard(() => ViewController.GetViewController(manager).DoVerb(CreateWebServiceVerb),
                new[] { ModalDriver.On<AddNewItemDialog>(dialog => ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"))) }.Concat(WizardPages(proxy)).ToArray());
            Fact("steps", steps);
            Fact("services", Services(manager));
        }
    }
}
