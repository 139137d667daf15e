using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.SystemComponents;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The control chooser of 014's ControlHostEditor: the current control's type is preselected, OK with another type
    // gives a new control of that type, Ignore asks for removal. Needs a display (Xvfb).
    [Collection("Ralvatix.Tools.Host")]
    public class ChooseControlFormTests
    {
        private static DialogResult Run(ChooseControlForm form, System.Action<ChooseControlForm> act)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) => { timer.Stop(); act(form); };
            timer.Start();
            DialogResult result = form.ShowDialog();
            timer.Dispose();
            return result;
        }

        [Fact]
        public void OkGivesTheChosenControl_IgnoreAsksForRemoval()
        {
            SystemComponentsInfo.ComWrappersPath = null;
            var current = new Button();
            using (var form = new ChooseControlForm { Control = current })
            {
                ListBox list = form.Controls.OfType<ListBox>().Single();
                Assert.Same(typeof(Button), list.SelectedItem);
                Assert.Contains(typeof(Label), list.Items.Cast<object>());
                Assert.DoesNotContain(typeof(Form), list.Items.Cast<object>());

                DialogResult result = Run(form, f =>
                {
                    list.SelectedItem = typeof(Label);
                    f.AcceptButton.PerformClick();
                });
                Assert.Equal(DialogResult.OK, result);
                Assert.IsType<Label>(form.Control);
            }

            using (var form = new ChooseControlForm { Control = current })
            {
                DialogResult result = Run(form, f => f.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>()
                    .Single(b => b.DialogResult == DialogResult.Ignore).PerformClick());
                Assert.Equal(DialogResult.Ignore, result);
                Assert.Same(current, form.Control);
            }
        }
    }
}
