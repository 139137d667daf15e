/*
 * Checks small WinForms dialogs and the data carriers shared between components: time correction,
 * XmlWrapper query and response text, and point queues stored in a compound file. The UI tests
 * create forms without user input, pump queued messages with Application.DoEvents, and drive
 * buttons and toolbar items through PerformClick.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralvatix.TDS.Tools;
using Ralvatix.TDS.Tools.Points;
using Ralvatix.TDS.Tools.Time;
using Ralvatix.TDS.Tools.Verification;
using Ralvatix.Tools.CompoundFile;
using Xunit;

namespace Ralvatix.Tests.TDSTools
{
    // Small WinForms UI (under Xvfb) and the shared types that carry data.
    public class SharedTypesTests
    {
        [Fact]
        public void ConfirmTagDeletingFormShowsTheTagsAndItsToolbarUnticksThem()
        {
            // The tags are given in B, A order, and the form lists them sorted, so form.Tags[0] is
            // "A".
            var tags = new List<TagToDelete> { new TagToDelete("B", "user", "g1"), new TagToDelete("A", "user", "g2") };
            using (var form = new ConfirmTagDeletingForm())
            {
                form.Tags = tags;
                form.Show();
                // DoEvents runs the queued window messages before the grid's rows are counted.
                Application.DoEvents();
                var control = form.Controls.OfType<ConfirmTagDeletingControl>().Single();
                var grid = control.Controls.OfType<DataGridView>().Single();
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("A", form.Tags[0].Name);

                ToolStrip bar = control.Controls.OfType<ToolStrip>().Single();
                // "Uncheck all" clears Checked on every tag that form.Tags returns.
                bar.Items.Cast<ToolStripItem>().Single(i => i.Text == "Uncheck all").PerformClick();
                Assert.All(form.Tags, t => Assert.False(t.Checked));

                // Clicking "Yes" sets the form's DialogResult to Yes.
                form.Controls.OfType<Button>().Single(b => b.Text == "Yes").PerformClick();
                Assert.Equal(DialogResult.Yes, form.DialogResult);
            }
        }

        [Fact]
        public void TimeCorrectionAddsOnlyAPositiveCorrection()
        {
            var local = new DateTime(2021, 6, 1, 12, 0, 0, DateTimeKind.Unspecified);
            // With true, the unspecified time is treated as local and converted: the result equals
            // the same ticks marked Local, passed through ToUniversalTime.
            DateTime utc = new TimeCorrectionTools(true, TimeSpan.Zero).Correct(local);
            Assert.Equal(DateTimeKind.Utc, utc.Kind);
            Assert.Equal(new DateTime(local.Ticks, DateTimeKind.Local).ToUniversalTime(), utc);

            // With false, the offset is added and the kind is set to Utc, so 12:00 becomes 14:00
            // with no zone conversion.
            DateTime shifted = new TimeCorrectionTools(false, TimeSpan.FromHours(2)).Correct(local);
            Assert.Equal(DateTimeKind.Utc, shifted.Kind);
            Assert.Equal(local.AddHours(2).Ticks, shifted.Ticks);
            // A negative offset leaves the ticks unchanged, so only a positive correction is ever
            // applied.
            Assert.Equal(local.Ticks, new TimeCorrectionTools(false, TimeSpan.FromHours(-2)).Correct(local).Ticks);

            using (var control = new TimeCorrectionControl(true, TimeSpan.FromMinutes(5)))
            {
                // CreateControl builds the control and its children without showing them, so the
                // check box caption can be read.
                control.CreateControl();
                Assert.Equal("Convert local time to UTC", control.Controls.OfType<CheckBox>().Single().Text);
            }
        }

        [Fact]
        public void XmlWrapperCarriesQueriesAndResponses()
        {
            // MakeQuery wraps code 7 and whatever the callback writes into one query string.
            string query = XmlWrapper.MakeQuery(7, writer =>
            {
                writer.WriteAttributeString("ID", "42");
                XmlWrapper.WriteStringsList(writer, new[] { "a", "b" });
                XmlWrapper.WriteObject(writer, new DateTime(2020, 1, 1));
            });
            // ParseQuery hands the code and a reading wrapper to the callback, and the string the
            // callback returns becomes the answer.
            string answer = XmlWrapper.ParseQuery(query, (code, wrapper) =>
            {
                Assert.Equal(7, code);
                Assert.Equal(new List<string> { "a", "b" }, XmlWrapper.ReadStringsList(wrapper));
                Assert.Equal(new DateTime(2020, 1, 1), XmlWrapper.ReadObject(wrapper));
                return XmlWrapper.MakeResponse(writer => writer.WriteAttributeString("ID", wrapper.ReadAttributeValue("ID")));
            });
            string id = null;
            XmlWrapper.ParseResponse(answer, wrapper => id = wrapper.ReadAttributeValue("ID"));
            Assert.Equal("42", id);
            // Reading an absent attribute throws KeyNotFoundException, and ParseResponse passes it
            // through.
            Assert.Throws<KeyNotFoundException>(() => XmlWrapper.ParseResponse(answer, wrapper => wrapper.ReadAttributeValue("Missing")));
        }

        [Fact]
        public void QueuePointsSurviveACompoundFileAndLeaveIt()
        {
            // The file name is unique, and the finally block removes the file even when an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "queue-" + Guid.NewGuid().ToString("N") + ".cfs");
            try
            {
                var queue = new QueuePoints("Queue1");
                queue.EnqueuePoints(new[]
                {
                    new PointWT(1.5, VarEnum.VT_R8, new DateTime(2020, 1, 1), 192, true),
                    new PointWT(2.5, VarEnum.VT_R8, new DateTime(2020, 1, 2), 192, true)
                });
                using (Storage storage = Storage.OpenCompoundFile(file, Storage.OpenMode.CreateNew, Storage.AccessMode.ReadWrite))
                {
                    // The queue is stored under its name "Queue1", and Commit writes it out before
                    // the storage is disposed.
                    queue.Serialize(storage);
                    storage.Commit();
                }

                var restored = new QueuePoints("Queue1");
                using (Storage storage = Storage.OpenCompoundFile(file, Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite))
                {
                    // Deserialize reads the queue and removes its entry, so the file no longer
                    // holds "Queue1" afterwards.
                    restored.Deserialize(storage);
                    Assert.False(storage.IsExist("Queue1"));
                }
                Assert.Equal(2, restored.Count);
                // The queue is first in, first out, so the 1.5 point enqueued first comes out
                // first.
                PointWT first = restored.DequeuePoint();
                Assert.Equal(1.5, first.Value);
                Assert.Equal(new DateTime(2020, 1, 1), first.Time);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
