/*
 * Tests the page navigation control, its header links and the task box panel on a UI thread.
 * Clicks are raised by invoking the controls' protected OnClick, OnButtonClick and OnMouseDown
 * through reflection. The Page test double records each PageShowed and PageHided call, and when
 * shown it puts its sub-page links into the task-panel container. All walks a control tree depth
 * first, so links and labels are found wherever the library placed them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.PageNavigationFramework;
using Ralvatix.Tools.UIBlocks.TaskPanel;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Page navigation and task panel: a caller of the library hands in its pages; a sub-page link in the task
    // panel shows that page (the old one is hidden, the header shows the new title), and Back returns to the first page.
    // A task box (the library's callers derive their own) collapses and expands on a click of its header.
    public class PageNavigationTests
    {
        private class Page : IPage
        {
            /// <summary>
            /// Each page keeps one label as its content, so every show returns the same control.
            /// </summary>
            private readonly Control m_control = new Label();
            public readonly List<string> Events = new List<string>();
            /// <summary>
            /// Links handed to the container when the page shows; empty unless a test sets them.
            /// </summary>
            public PageLink[] SubPages = new PageLink[0];

            public Page(string header) { Header = header; }
            public Guid Id { get; } = Guid.NewGuid();
            /// <summary>
            /// Requests the task-panel container, which the cast in PageShowed relies on.
            /// </summary>
            public Type ContentContainerControlType { get { return typeof(PageContainerWithTaskPanelControl); } }
            /// <summary>
            /// The hierarchy holds only the page itself, under its header.
            /// </summary>
            public PageLink[] Hierarhy { get { return new[] { new PageLink(Id, null, Header, null) }; } }
            public Control Control { get { return m_control; } }
            public string Header { get; }

            public void PageShowed(object data, IPageContainerControl container)
            {
                // data comes from the link that opened the page: null for the start link, so the
                // first event reads "showed ".
                Events.Add("showed " + data);
                ((PageContainerWithTaskPanelControl)container).PageLinks = SubPages;
            }

            public void PageHided() { Events.Add("hided"); }
        }

        private static IEnumerable<Control> All(Control control)
        {
            // Recursive: each child comes right before its own descendants, so a panel holding a
            // label yields the panel, then the label.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        [Fact]
        public void SubPageLinkShowsItsPageAndBackReturns()
        {
            UiThread.Run(delegate
            {
                Application.EnableVisualStyles(); // as the shell's main form does at start (018 MainForm)
                using (var form = new Form())
                {
                    var first = new Page("First");
                    var second = new Page("Second");
                    first.SubPages = new[] { new PageLink(second.Id, "from first", "Go to second", null) };
                    var navigation = new PageNavigationControl { Dock = DockStyle.Fill };
                    var host = new PageContainerHostControl();
                    form.Controls.Add(navigation);
                    form.Show();
                    // The start link names the first page, which Initialize shows at once.
                    navigation.Initialize(host, new IPage[] { first, second }, new PageLink(first.Id, null, "First", null));
                    Assert.Same(first, host.Page);

                    LinkLabel link = All(host).OfType<LinkLabel>().Single(label => label.Text == "Go to second");
                    // OnClick is protected, so reflection calls it to raise Click as a mouse click
                    // would.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { EventArgs.Empty });
                    Assert.Same(second, host.Page);
                    // Showing the second page hid the first; the second received the link's data,
                    // "from first".
                    Assert.Equal(new[] { "showed ", "hided" }, first.Events);
                    Assert.Equal(new[] { "showed from first" }, second.Events);
                    // The header shows the new title in a plain label, not in a link.
                    Assert.Contains(All(navigation).OfType<Label>(), label => label.Text == "Second" && !(label is LinkLabel));

                    ToolBar toolBar = All(navigation).OfType<ToolBar>().Single();
                    // The first enabled button is used as Back; pressing it must bring the first
                    // page back.
                    ToolBarButton back = toolBar.Buttons.Cast<ToolBarButton>().First(button => button.Enabled);
                    typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(back) });
                    Assert.Same(first, host.Page);
                    // A link to an id that matches none of the given pages throws
                    // ApplicationException.
                    Assert.Throws<ApplicationException>(() => navigation.ShowPage(new PageLink(Guid.NewGuid(), null, "", null)));
                }
            });
        }

        [Fact]
        public void HeaderLinksAssignedAgainDisposeTheOldLabels()
        {
            UiThread.Run(delegate
            {
                using (var navigation = new PageNavigationControl())
                {
                    var links = new[] { new PageLink(Guid.NewGuid(), null, "One", null), new PageLink(Guid.NewGuid(), null, "Two", null), new PageLink(Guid.NewGuid(), null, "Three", null) };
                    navigation.PageLinksOnHeader = links;
                    List<LinkLabel> old = All(navigation).OfType<LinkLabel>().ToList();
                    // The same links are assigned a second time; the three labels built the first
                    // time must then be disposed.
                    navigation.PageLinksOnHeader = links;
                    Assert.Equal(3, old.Count);
                    Assert.All(old, label => Assert.True(label.IsDisposed));
                }
            });
        }

        private class Box : TaskBox
        {
            public Box(TaskBoxPanel panel, TaskBoxSettings settings) : base(panel, settings) { }
        }

        [Fact]
        public void TaskBoxHeaderClickCollapsesAndExpands()
        {
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    var settings = new TaskBoxSettings();
                    var panel = new TaskBoxPanel(settings) { Dock = DockStyle.Fill };
                    form.Controls.Add(panel);
                    // Height 80 is the expanded height, expected before the collapse and again
                    // after the expand.
                    var box = (Box)panel.AddTask(new Box(panel, settings) { HeaderText = "Tasks", Height = 80 });
                    box.Initialize();
                    box.IsExpanded = true;
                    form.Show();
                    panel.Refresh();
                    Assert.Equal(80, box.Height);

                    var collapsed = 0;
                    box.Collapsed += delegate { collapsed++; };
                    // The click point is 5 px inside the panel's top-left padding, where the first
                    // box's header lies.
                    var click = new MouseEventArgs(MouseButtons.Left, 1, settings.TaskBoxPaddingLeft + 5, settings.TaskBoxPaddingTop + 5, 0);
                    typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { click });
                    Assert.False(box.IsExpanded);
                    // Collapsed, the box is the top padding plus HeightHiderI tall, and the
                    // Collapsed event fired once.
                    Assert.Equal(settings.TaskBoxPaddingTop + settings.HeightHiderI, box.Height);
                    Assert.Equal(1, collapsed);
                    // Refreshed again before the same click, which now expands the box back to 80.
                    panel.Refresh();
                    typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { click });
                    Assert.Equal(80, box.Height);
                }
            });
        }
    }
}
