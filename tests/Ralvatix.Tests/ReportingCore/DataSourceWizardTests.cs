/*
 * Drives the report data-source wizard on a UI thread, with a test kind registered once for the
 * whole class, and presses its buttons from a timer while the dialog runs. KindWizard records the
 * wizard form, the report and the action its page applied, so each test can check what reached it.
 * One test edits an existing data source of that kind and only presses OK. The other starts a new
 * one, selects the kind in the list, presses Next and then OK, and checks the name the new source
 * was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.UIBlocks.Wizard;
using Xunit;

#pragma warning disable 618 // the data-source wizard is marked obsolete; 011 still registers with it and 032 opens it

namespace Ralvatix.Tests.ReportingCore
{
    // The data-source wizard runs the pages of the wizard registered for a kind of data source, as a
    // connector registers one (011's SqlDataSourceWizard) and 032's verification service opens it (under Xvfb).
    [Collection("Ralvatix.Tools.Log")]
    public class DataSourceWizardTests : IDisposable
    {
        /// <summary>
        /// One instance shared by both tests; Create resets Applied, so each run starts without a
        /// stale action.
        /// </summary>
        private static readonly KindWizard Kind = new KindWizard();
        private readonly ReportingServices services = new ReportingServices();

        static DataSourceWizardTests()
        {
            // Registered in the static constructor, once per AppDomain, before either test opens
            // the wizard.
            ReportDataSourceWizard.Register(Kind, typeof(KindDataSource));
        }

        public void Dispose()
        {
            services.Dispose();
        }

        /// <summary>
        /// Only its type and name matter to these tests; every query throws NotSupportedException.
        /// </summary>
        private sealed class KindDataSource : ReportDataSource
        {
            public KindDataSource(string name)
                : base(name)
            {
            }

            public override DataTable QueryTable(ReportParameter[] parameters)
            {
                throw new NotSupportedException();
            }

            public override DataTable QuerySchema()
            {
                throw new NotSupportedException();
            }

            public override DataSourceDescriptor ToDataSourceDescriptor()
            {
                throw new NotSupportedException();
            }
        }

        private sealed class KindWizard : ReportDataSourceWizard
        {
            public const string PageName = "KindPage";
            public DataSourceWizard Owner;
            public Report Template;
            public WizardAction? Applied;

            public override Icon Icon
            {
                get { return null; }
            }

            public override string Name
            {
                get { return "Kind"; }
            }

            public override string Description
            {
                get { return "Kind of data source"; }
            }

            public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
            {
                Owner = wizardUI;
                Template = template;
                Applied = null;
                // Gives the wizard the single page it shows, under PageName, the same id FirstPage
                // returns.
                wizardUI.AddPages(new Dictionary<string, WizardBase.PageInfo> { { PageName, new KindPage(template, this).GetPageInfo() } });
            }

            public override string FirstPage()
            {
                return PageName;
            }

            public override void EndedPage(string endedPageID)
            {
            }
        }

        private sealed class KindPage : DataSourceWizardPage
        {
            private readonly KindWizard m_wizard;
            private readonly Label m_control = new Label();

            public KindPage(Report report, KindWizard wizard)
                : base(report, KindWizard.PageName)
            {
                m_wizard = wizard;
            }

            public override Control Control
            {
                get { return m_control; }
            }

            protected override void Initialize()
            {
            }

            protected override WizardBase.ButtonsState GetButtonState()
            {
                // Four button states for this page; the second one is disabled.
                return new WizardBase.ButtonsState(WizardBase.ButtonStateEnum.Enabled, WizardBase.ButtonStateEnum.Disabled,
                    WizardBase.ButtonStateEnum.Enabled, WizardBase.ButtonStateEnum.Enabled);
            }

            public override void ApplyChanges(IWizardPage page, WizardAction action)
            {
                // Records the action the wizard applies to the page, for example WizardAction.Ok
                // after pressing OK.
                m_wizard.Applied = action;
            }
        }

        // Shows the wizard (a dialog) on a UI thread and presses the given buttons of its form one after the other.
        private static DialogResult Run(DataSourceWizard wizard, params Action<Form>[] steps)
        {
            DialogResult result = DialogResult.None;
            // The Windows Forms timer below ticks on this UI thread's message loop, so its steps
            // run while Show keeps the dialog open.
            UiThread.Run(delegate
            {
                Exception error = null;
                int step = 0;
                using (var timer = new Timer { Interval = 300 })
                {
                    timer.Tick += delegate
                    {
                        // Until the wizard form is open, a tick does nothing and the same step
                        // waits for the next tick.
                        Form form = Application.OpenForms.OfType<WizardBaseForm>().FirstOrDefault();
                        if (form == null)
                            return;
                        try
                        {
                            // step is counted before the step runs, so the error message shows it
                            // 1-based: a failure in the second of two steps reports "Wizard step
                            // 2".
                            steps[step++](form);
                        }
                        catch (Exception exception)
                        {
                            error = exception;
                        }
                        // The timer stops after the last step or the first failure. On failure the
                        // form is closed so that Show returns and the error can be rethrown.
                        if (error != null || step == steps.Length)
                            timer.Stop();
                        if (error != null)
                            form.Close();
                    };
                    timer.Start();
                    result = wizard.Show();
                    if (error != null)
                        throw new InvalidOperationException("Wizard step " + step + " failed", error);
                }
            });
            return result;
        }

        private static void Press(Form form, string button)
        {
            // Searches all nested controls by name; Single requires exactly one button with that
            // name.
            var target = (Button)form.Controls.Find(button, true).Single();
            // Fails with the button's name if it cannot be clicked.
            Assert.True(target.Enabled && target.Visible, button);
            target.PerformClick();
        }

        [Fact]
        public void EditedDataSourceOpensTheWizardOfItsKind()
        {
            var report = new Report(services);
            var wizard = new DataSourceWizard("Edit", report) { DataSource = new KindDataSource("Pumps") };

            // Editing an existing source goes straight to the kind's page, so OK is the only step.
            DialogResult result = Run(wizard, form => Press(form, "_btnOK"));

            Assert.Equal(DialogResult.OK, result);
            // Create received this wizard and this report, which shows the edit went to the kind
            // registered for KindDataSource.
            Assert.Same(wizard, Kind.Owner);
            Assert.Same(report, Kind.Template);
            Assert.Equal(WizardAction.Ok, Kind.Applied);
        }

        [Fact]
        public void NewDataSourceIsNamedAndHandedToTheChosenKind()
        {
            var report = new Report(services);
            var wizard = new DataSourceWizard("New", report);

            DialogResult result = Run(wizard,
                form =>
                {
                    // Selects the list item keyed by the kind's name, "Kind", in the form's only
                    // ListView, wherever it is nested.
                    form.Controls.OfType<Control>().SelectMany(Descendants).OfType<ListView>().Single().Items[Kind.Name].Selected = true;
                    Press(form, "_btnNext");
                },
                form => Press(form, "_btnOK"));

            Assert.Equal(DialogResult.OK, result);
            // The new source gets the report's next free name built from "DataSource".
            Assert.Equal(report.DataSources.CreateNewName("DataSource"), Kind.DataSourceName);
            Assert.Equal(WizardAction.Ok, Kind.Applied);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Pre-order: the control itself, then all its nested children.
            return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(Descendants));
        }
    }
}
