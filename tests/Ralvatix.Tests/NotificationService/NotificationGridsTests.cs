/*
 * Drives the notification editors' grids the way a user would, and checks that typed values
 * survive OK, saving and reopening the project. Each xUnit fact passes a scenario name to
 * NotificationGridsRunner through HostRunner.InDomain and asserts on the named facts that the
 * scenario records. Each scenario builds a fresh project with one item and opens an editor through
 * a view-controller verb inside UiThread.Run and ModalDriver.Run. It then edits a grid cell,
 * clicks OK and records the model's values, then saves, disposes and reopens the project and
 * records them again. Every test instance creates its own temporary folder, passes it to the
 * scenario and deletes it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.NotificationService
{
    /// <summary>
    /// The grids of the "Notifications" node's editors (SMTP servers, e-mail settings sets): a name typed into a row's
    /// cell, the cell left, OK, the project saved and reopened.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class NotificationGridsTests : IDisposable
    {
        /// <summary>
        /// A fresh Guid in "N" form (32 hex digits, no hyphens) gives each instance its own folder,
        /// and xUnit builds a new instance for every fact, so scenarios never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "notifygrid-" + Guid.NewGuid().ToString("N"));

        public NotificationGridsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the saved project and anything else the scenario
            // left in the folder. It throws if the folder is already gone.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ServerNameTypedInTheGridIsKeptAfterSaveAndReopen()
        {
            // The second argument matches the name of one of the runner's private scenario
            // methods. The returned dictionary holds the facts that scenario recorded.
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationGridsRunner>(runner => runner.Run(folder, "TypeServerName"));

            // Joining the two facts lets one assertion check both the value right after OK and the
            // one read from the reopened file. Names are comma-joined, so a second server would
            // make it fail with "Srv,Mail1"-style text.
            Assert.Equal("Mail1 Mail1", facts["afterOk"] + " " + facts["reopened"]);
        }

        [Fact]
        public void SettingsSetNamedInTheManagersEmailGridIsKeptAfterSaveAndReopen()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationGridsRunner>(runner => runner.Run(folder, "TypeSettingsName"));

            // "none" is what the scenario keeps when editing the cell threw nothing. Otherwise the
            // fact carries the exception's type name and message.
            Assert.Equal("none", facts["error"]);
            Assert.Equal("Ops Ops", facts["afterOk"] + " " + facts["reopened"]);
        }

        /// <summary>OK in the manager's settings with the e-mail page never opened neither asks nor empties its sets; the SMS page names its set.</summary>
        [Fact]
        public void OkInTheManagersSettingsWithoutOpeningTheEmailPageKeepsTheEmailSets()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationGridsRunner>(runner => runner.Run(folder, "OkWithoutEmailPage"));

            // "False" means ModalDriver.Run did not take a second step, so no question box was
            // answered. "Ops" is the set added before the dialog opened, still the only one.
            Assert.Equal("False Ops", facts["asked"] + " " + facts["emailSets"]);
            Assert.Equal("Night", facts["smsPageName"]);
        }

        /// <summary>The SMS set's Phone number cell (a masked cell) takes a typed number (its editing control once failed a cast under Mono).</summary>
        [Fact]
        public void PhoneNumberTypedInTheSmsSettingsGridIsKeptAfterSaveAndReopen()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationGridsRunner>(runner => runner.Run(folder, "TypePhoneNumber"));

            Assert.Equal("none", facts["error"]);
            // The same number must come back both from the set held in memory and from the
            // reopened file.
            Assert.Equal("+12345678901 +12345678901", facts["afterOk"] + " " + facts["reopened"]);
        }

        [Fact]
        public void RecipientTypedInTheEmailSettingsGridIsKeptAfterSaveAndReopen()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<NotificationGridsRunner>(runner => runner.Run(folder, "TypeRecipient"));

            // "False" means the OK answer for a refusal box was never needed.
            Assert.Equal("False", facts["refused"]);
            Assert.Equal("Operator:operator@example.com Operator:operator@example.com", facts["afterOk"] + " " + facts["reopened"]);
        }
    }

    /// <summary>
    /// Holds one private scenario for each fact. Each scenario works in the file it is given and
    /// reports its results through Fact, which comes from NotificationHostRunner.
    /// </summary>
    public class NotificationGridsRunner : NotificationHostRunner
    {
        /// <summary>
        /// Renames an existing SMTP server through SmtpServersEditor's grid. Server "Srv" is added
        /// before the dialog opens so that row 0 exists. Typing "Mail1" over its name cell must
        /// replace the name, leaving "Mail1" as the only entry after OK.
        /// </summary>
        private void TypeServerName(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).SMTPServers.Add(new SMTPServerSettings("Srv") { SmtpServerName = "mail.local" });
            ViewController controller = ViewController.GetViewController(item.GetService(typeof(NotificationManager)));
            // The verb is expected to show a PropertySheetSimpleDialog, and the handler given to
            // ModalDriver.On acts on that dialog while it is modal. The whole exchange runs
            // through UiThread.Run.
            UiThread.Run(() => ModalDriver.Run(() => controller.DoVerb(new Guid("34E3E9F0-AA52-4c17-897E-78846A0D7E1A")),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    var editor = (SmtpServersEditor)ModalDriver.Find(dialog, "SmtpServersEditor");
                    var grid = ModalDriver.Field<DataGridView>(editor, "_dataGridView");
                    // The user types into the server's name cell and leaves the cell.
                    grid.CurrentCell = grid[0, 0];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = "Mail1";
                    // Marking the cell dirty explicitly makes EndEdit commit the typed text,
                    // whatever kind of editing control the cell uses. Without it, the grid may
                    // treat the cell as unchanged.
                    grid.NotifyCurrentCellDirty(true);
                    grid.EndEdit();
                    // OK is clicked through the dialog's private button field, so the dialog's own
                    // OK handling runs just as it would for a user.
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                })));
            // Read straight from the item's service after the dialog closes, before anything is
            // saved.
            Fact("afterOk", string.Join(",", ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).SMTPServers.Cast<ISMTPServerSettings>().Select(s => s.Name)));
            // Saving, disposing and reopening from the same file drops the in-memory objects, so
            // "reopened" shows only what was written.
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            // Single() throws unless the reopened project holds exactly one local item.
            var email = (IEmailNotificationService)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single().GetService(typeof(IEmailNotificationService));
            Fact("reopened", string.Join(",", email.SMTPServers.Cast<ISMTPServerSettings>().Select(s => s.Name)));
        }

        /// <summary>
        /// Names an e-mail settings set in the manager's multi-page settings dialog.
        /// </summary>
        private void TypeSettingsName(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ViewController controller = ViewController.GetViewController(item.GetService(typeof(NotificationManager)));
            // This first verb runs before the modal driver starts and outside it. Its effect is
            // checked only through the grid's rows.
            controller.DoVerb(new Guid("138CC2D6-B5D1-492f-ADBF-22A66D2EBE02"));
            string error = "none";
            UiThread.Run(() => ModalDriver.Run(() => controller.DoVerb(new Guid("{40CAF739-C3D0-40dd-911D-FE153BFFDA71}")),
                ModalDriver.On<PropertySheetsDialog>(dialog =>
                {
                    // The user picks the e-mail page in the dialog's tree (the SMS page is shown first).
                    TreeView tree = dialog.PropertySheetContainerControl.PropertySheetTree;
                    // Selecting the last top-level node switches to the e-mail page. The grid is
                    // looked up only after the switch.
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Last();
                    var grid = ModalDriver.Field<DataGridView>(ModalDriver.Find(dialog, "NotificationManagerMailEditor"), "_dataGridView_settings");
                    // Pumps messages until the grid has filled to two rows, so row 0 exists when
                    // it is edited.
                    ModalDriver.PumpUntil(() => grid.Rows.Count == 2);
                    // Catching here records a failure as the "error" fact instead of letting it
                    // escape the handler. OK is still clicked and the dialog still closes.
                    try
                    {
                        // The user types a name into the set's name cell and leaves the cell.
                        grid.CurrentCell = grid[0, 0];
                        grid.BeginEdit(true);
                        grid.EditingControl.Text = "Ops";
                        grid.NotifyCurrentCellDirty(true);
                        grid.EndEdit();
                    }
                    catch (Exception e)
                    {
                        error = e.GetType().Name + ": " + e.Message;
                    }
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                }),
                ModalDriver.Answer(DialogResult.Yes)));
            Fact("error", error);
            Fact("afterOk", string.Join(",", ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).Settings.Cast<IEmailNotificationSettings>().Select(s => s.Name)));
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var email = (IEmailNotificationService)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single().GetService(typeof(IEmailNotificationService));
            Fact("reopened", string.Join(",", email.Settings.Cast<IEmailNotificationSettings>().Select(s => s.Name)));
        }

        /// <summary>
        /// Opens the manager's dialog, looks only at the SMS page and clicks OK. It then checks the
        /// e-mail sets the dialog never showed.
        /// </summary>
        private void OkWithoutEmailPage(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var email = (IEmailNotificationService)item.GetService(typeof(IEmailNotificationService));
            // Both services get one set before the dialog opens: "Ops" for e-mail and "Night" for
            // SMS.
            email.Settings.Add(new EmailNotificationSettings("Ops"));
            ((ISmsNotificationService)item.GetService(typeof(ISmsNotificationService)))
                .Settings.Add(new Ralvatix.ObjectModel.NotificationService.Sms.SMSNotificationSettings("Night"));
            ViewController controller = ViewController.GetViewController(item.GetService(typeof(NotificationManager)));
            int steps = 0;
            // ModalDriver.Run returns how many steps it took. The scenario reads 2 as both the
            // dialog handler and the Answer handler having run.
            UiThread.Run(() => steps = ModalDriver.Run(() => controller.DoVerb(new Guid("{40CAF739-C3D0-40dd-911D-FE153BFFDA71}")),
                ModalDriver.On<PropertySheetsDialog>(dialog =>
                {
                    // The SMS page, shown first, is looked at; the e-mail page is never opened.
                    var grid = ModalDriver.Field<DataGridView>(ModalDriver.Find(dialog, "NotificationManagerSMSEditor"), "_dataGridView");
                    ModalDriver.PumpUntil(() => grid.Rows.Count == 2);
                    // FormattedValue is the text the cell displays, so "Night" shows that the SMS
                    // page loaded its set into row 0.
                    Fact("smsPageName", grid[0, 0].FormattedValue);
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                }),
                // "Save the changes to the settings?", had a page counted as changed.
                ModalDriver.Answer(DialogResult.Yes)));
            // Stored as a bool, and the xUnit side compares it with the text "False".
            Fact("asked", steps == 2);
            Fact("emailSets", string.Join(",", email.Settings.Cast<IEmailNotificationSettings>().Select(s => s.Name)));
        }

        /// <summary>
        /// Adds a recipient to an SMS set through that set's own editor and types a phone number
        /// into the masked cell.
        /// </summary>
        private void TypePhoneNumber(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The set is kept in a local so that "afterOk" can read it back directly, without
            // going through the service.
            var settings = new Ralvatix.ObjectModel.NotificationService.Sms.SMSNotificationSettings("Alarms");
            ((ISmsNotificationService)item.GetService(typeof(ISmsNotificationService))).Settings.Add(settings);
            string error = "none";
            UiThread.Run(() => ModalDriver.Run(() => ViewController.GetViewController(settings).DoVerb(new Guid("CEDCF2AB-3F3A-4fcf-9EA1-2DF113250931")),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    var editor = ModalDriver.Find(dialog, "SMSNotificationSettingsEditor");
                    // The add button creates the recipient row that is edited as row 0. Column 1
                    // of that row is the phone number cell.
                    ModalDriver.Field<ToolStripButton>(editor, "_button_addRecipient").PerformClick();
                    var grid = ModalDriver.Field<DataGridView>(editor, "_dataGridView_recipients");
                    try
                    {
                        // The user types the number into the new row's Phone number cell and leaves it.
                        grid.CurrentCell = grid[1, 0];
                        grid.BeginEdit(true);
                        grid.EditingControl.Text = "+12345678901";
                        grid.NotifyCurrentCellDirty(true);
                        grid.EndEdit();
                    }
                    catch (Exception e)
                    {
                        error = e.GetType().Name + ": " + e.Message;
                    }
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                })));
            Fact("error", error);
            // Comma-joins the phone numbers, so a second recipient or an empty number would show
            // up in the fact.
            Func<ISmsNotificationSettings, string> recipients = set => string.Join(",", set.Recipients.Select(r => r.PhoneNumber));
            Fact("afterOk", recipients(settings));
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var sms = (ISmsNotificationService)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single().GetService(typeof(ISmsNotificationService));
            // Single() requires exactly one SMS set after reopening.
            Fact("reopened", recipients(sms.Settings.Cast<ISmsNotificationSettings>().Single()));
        }

        /// <summary>
        /// Adds an e-mail recipient through EmailNotificationSettingsEditor and fills in its name
        /// and address.
        /// </summary>
        private void TypeRecipient(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var settings = new EmailNotificationSettings("Ops");
            ((IEmailNotificationService)item.GetService(typeof(IEmailNotificationService))).Settings.Add(settings);
            int steps = 0;
            UiThread.Run(() => steps = ModalDriver.Run(() => ViewController.GetViewController(settings).DoVerb(new Guid("A7F2829D-E9E2-4a2b-87FC-C0DB82EA8583")),
                ModalDriver.On<PropertySheetSimpleDialog>(dialog =>
                {
                    var editor = (EmailNotificationSettingsEditor)ModalDriver.Find(dialog, "EmailNotificationSettingsEditor");
                    ModalDriver.Field<ToolStripButton>(editor, "_button_add").PerformClick();
                    var grid = ModalDriver.Field<DataGridView>(editor, "_dataGridView_recipients");
                    // The user types the new row's name and address, leaving each cell.
                    foreach (var typed in new[] { "Operator", "operator@example.com" }.Select((text, column) => new { text, column }))
                    {
                        grid.CurrentCell = grid[typed.column, 0];
                        grid.BeginEdit(true);
                        grid.EditingControl.Text = typed.text;
                        grid.NotifyCurrentCellDirty(true);
                        grid.EndEdit();
                    }
                    ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_btnOk"));
                }),
                // The "data not correct" box, had the editor refused the row.
                ModalDriver.Answer(DialogResult.OK)));
            Fact("refused", steps == 2);
            Func<IEmailNotificationSettings, string> recipients = set => string.Join(",", set.Recipients.Select(r => r.Name + ":" + r.eMail));
            Fact("afterOk", recipients(settings));
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var email = (IEmailNotificationService)Project.Instance.ProjectItems.OfType<LocalProjectItem>().Single().GetService(typeof(IEmailNotificationService));
            Fact("reopened", recipients(email.Settings.Cast<IEmailNotificationSettings>().Single()));
        }
    }
}
