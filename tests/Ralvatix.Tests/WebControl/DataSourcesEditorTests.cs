/*
 * Runs DataSourcesEditorRunner through HostRunner.InDomain on a UI thread and checks the string
 * facts it returns. The runner starts a host on a fresh temp folder, writes a configuration with
 * one link, Plant, loads it, and clicks the sheet's add button while ModalDriver fills the add
 * form with Boiler and port 8101 and accepts it. The source list is read before and after the
 * configuration is loaded again, and Boiler's URL is read through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.SCADA.WebControl;
using Ralvatix.SCADA.WebControl.Design;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.WebControl
{
    /// <summary>
    /// The data-source sheet of the web-control server's window (053): a source added through its dialog is saved to
    /// the server's configuration and listed by GetDataSources, also after the configuration is read again.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DataSourcesEditorTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, removed with its contents in Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webcontrolsources-" + Guid.NewGuid().ToString("N"));

        public DataSourcesEditorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SourceAddedInTheSheetIsSavedAndListed()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DataSourcesEditorRunner>(runner => runner.Run(folder)));

            // One modal form was handled by the driver.
            Assert.Equal("1", facts["steps"]);
            Assert.Equal("Plant,Boiler", facts["sources"]);
            Assert.Equal("Plant,Boiler", facts["reloaded"]);
            // Boiler's URL keeps Plant's path but takes port 8101 from the form.
            Assert.Equal("tcp://localhost:8101/Ralvatix.ObjectModel.ProjectServer.31rem", facts["uri"]);
        }
    }

    public class DataSourcesEditorRunner : HostRunner
    {
        public string[] Run(string folder)
        {
            StartHost(folder, "WebControlSources", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.SCADA.WebControl");
            string config = Path.Combine(folder, "server.config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""dataSources"" type=""Ralvatix.SCADA.WebControl.Linking.LinksSection, Ralvatix.SCADA.WebControl"" />
  </configSections>
  <dataSources>
    <links>
      <addLink name=""Plant"" uri=""tcp://localhost:8100/Ralvatix.ObjectModel.ProjectServer.31rem"" />
    </links>
  </dataSources>
</configuration>");
            WebControlApplication server = WebControlApplication.Instance;
            // Loaded from the file written above, so Plant is the only source before the edit.
            server.LoadConfiguration(HostConfiguration.OpenCustomConfiguration(config));
            using (var sheet = new WebControlConfigurationControl())
            {
                var sources = ModalDriver.Field<UserControl>(sheet, "dataSourcesControl");
                sheet.CreateControl();
                // Run returns the count of handled forms, recorded as steps.
                int steps = ModalDriver.Run(() => ModalDriver.Field<Button>(sources, "addSourceButton").PerformClick(),
                    ModalDriver.On("AddEditSourceForm", form =>
                    {
                        ModalDriver.Field<TextBox>(form, "_nameTextBox").Text = "Boiler";
                        ModalDriver.Field<NumericUpDown>(form, "_portUpDown").Value = 8101;
                        // The form's AcceptButton is clicked as a user would accept it.
                        ModalDriver.Click((Button)form.AcceptButton);
                    }));
                Fact("steps", steps);
            }
            Fact("sources", string.Join(",", server.GetDataSources()));
            // Loaded again with no argument; Boiler still listed afterwards shows it was saved.
            server.LoadConfiguration();
            Fact("reloaded", string.Join(",", server.GetDataSources()));
            // InternalDataSources is non-public, so it and GetDataSourceUrl are reached by
            // reflection.
            object links = typeof(WebControlApplication).GetProperty("InternalDataSources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            Fact("uri", links.GetType().GetMethod("GetDataSourceUrl").Invoke(links, new object[] { "Boiler" }));
            // Disposed before the facts are returned.
            server.Dispose();
            return Facts;
        }
    }
}
