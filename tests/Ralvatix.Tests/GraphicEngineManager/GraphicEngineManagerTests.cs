/*
 * Tests the graphic engine's manager, its design and runtime hosts, and their mouse and keyboard
 * handlers, with each test body passed to ShellUi.Run as a delegate. Most tests use OpenWindow to
 * build a form with a docked ScrollingControl, a manager run in design mode, and an attached
 * 600x400 mimic. They then drive the manager's OnCommand and OnUIUpdate, the host's Select, or the
 * handler's mouse and key methods directly, and check the mimic's items, selection, geometry and
 * mode flags. Commands come from Shell.Instance and are registered through AssemblyInitializer
 * when the zoom-in command is missing. Tests dispose their forms at the end, which detaches the
 * mimic from the host.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Manager;
using Ralvatix.GraphicEngine.PropertyTabs;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tests.InterfaceProvider;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using TD.SandBar;
using Xunit;
using EngineManager = Ralvatix.GraphicEngine.Manager.Manager;

namespace Ralvatix.Tests.GraphicEngineManager
{
    /// <summary>
    /// The xUnit collection attribute keeps these tests from running in parallel with other tests
    /// in the "Shell" collection, since they all read and change Shell.Instance, its property
    /// window and its registered commands.
    /// </summary>
    [Collection("Shell")]
    public class GraphicEngineManagerTests
    {
        // A mimic window as 047 builds it: a presentation control holding the drawing surface.
        private static EngineManager OpenWindow(out Form form, out ScrollingControl surface, out Mnemoscheme mimic)
        {
            // This is a precondition: without a shell frame the rest of the setup has nothing to
            // run against, so the test fails here with a clear message.
            Assert.NotNull(ShellUi.Frame);
            form = new Form { Size = new Size(400, 300) };
            surface = new ScrollingControl(new Size(380, 260)) { Dock = DockStyle.Fill };
            form.Controls.Add(surface);
            // Passing true here and calling Run(true) gives a design host. The runtime case below
            // passes false and calls Run(false) to get a HostOnControlRuntime.
            var manager = new EngineManager(form, surface, null, true);
            // Run must come before AttachMnemoscheme and before DesignMode is read. The first
            // tests show that DesignMode throws before Run, and that StartImitation does too.
            manager.Run(true);
            mimic = new Mnemoscheme { Name = "Screen" };
            // The scheme is larger than the 380x260 surface, so the scroll test below has content
            // to move over.
            mimic.SetWidthAndHeight(600, 400);
            manager.AttachMnemoscheme(mimic);
            return manager;
        }

        // The manager refuses a null control, runs a design host the mimic is attached to,
        // leaves design mode for imitation and comes back, and closing the surface detaches the mimic.
        [Fact]
        public void ManagerRunsTheDesignWindowImitatesAndDetachesOnClose()
        {
            ShellUi.Run(delegate
            {
                // A null form is rejected when the manager is constructed, not later.
                Assert.Throws<ArgumentNullException>(() => new EngineManager(null, new ScrollingControl(), null, true));
                var idle = new EngineManager(new Form(), new ScrollingControl(), null, true);
                // xUnit's Assert.Throws matches the exact type, so this checks for a plain
                // Exception, not a subclass, when DesignMode is read on a manager that was never
                // run.
                Assert.Throws<Exception>(() => idle.DesignMode);

                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                EngineManager manager = OpenWindow(out form, out surface, out mimic);
                Assert.IsType<HostOnControlDesign>(manager.HostOnControl);
                Assert.Same(manager.HostOnControl, mimic.Host);
                Assert.True(manager.DesignMode);

                manager.StartImitation();
                // A second StartImitation must not throw. The manager simply stays out of design
                // mode.
                manager.StartImitation();
                Assert.False(manager.DesignMode);
                manager.StopImitation();
                Assert.True(manager.DesignMode);

                // A move of the window's scroll bar scrolls the host.
                typeof(ScrollingControl).GetMethod("OnScroll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(surface, new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, 0, 50, ScrollOrientation.HorizontalScroll) });
                // The host's horizontal scroll position follows the new value, which is 50.
                Assert.Equal(50, manager.HostOnControl.ScrollPosition.X);

                // OnLoad gives primitives the animation and reaction tabs on the property window, not the mimic.
                manager.OnLoad();
                var ellipse = new Ellipse();
                mimic.Items.Add(ellipse);
                Shell.Instance.PropertyWindow.DisplayProperty(ellipse, false);
                Assert.Contains(typeof(ReactionsTabPage), Tabs());
                Assert.Contains(typeof(TransformationsTabPage), Tabs());
                Shell.Instance.PropertyWindow.DisplayProperty(mimic, false);
                Assert.DoesNotContain(typeof(ReactionsTabPage), Tabs());
                // Displaying null clears the property window, so a later test sharing the shell
                // does not start with this mimic shown.
                Shell.Instance.PropertyWindow.DisplayProperty(null, false);

                form.Dispose();
                // Disposing the form also disposes the surface, and the manager reacts by clearing
                // the mimic's Host.
                Assert.Null(mimic.Host);
            });
        }

        // The editor's commands reach the shell; zoom steps, copy needs a selection.
        [Fact]
        public void EditorCommandsZoomAndFollowTheSelection()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                EngineManager manager = OpenWindow(out form, out surface, out mimic);
                // Commands are registered once per shell. The initializer runs only when the
                // zoom-in command is absent, because an earlier test may already have registered
                // the commands.
                if (Shell.Instance.GetCommand(UICommandsRegistrator.ViewZoomInCommandId) == null)
                {
                    new Ralvatix.GraphicEngine.Manager.AssemblyInitializer().Initialize();
                }
                Command zoomIn = Shell.Instance.GetCommand(UICommandsRegistrator.ViewZoomInCommandId);
                manager.OnCommand(zoomIn);
                manager.OnCommand(zoomIn);
                // Two zoom-in steps from a fresh window end at a zoom of exactly 2.
                Assert.Equal(2f, manager.HostOnControl.Zoom);

                var ellipse = new Ellipse();
                mimic.Items.Add(ellipse);
                Command copy = Shell.Instance.GetCommand(UICommandsRegistrator.EditCopyCommandId);
                // The ellipse exists but nothing is selected, so copy stays disabled.
                manager.OnUIUpdate(copy);
                Assert.False(copy.Enabled);
                ((HostOnControlDesign)manager.HostOnControl).Select(ellipse, SelectModes.Reset);
                // Enabled changes only when OnUIUpdate runs again after the selection changes.
                manager.OnUIUpdate(copy);
                Assert.True(copy.Enabled);
                form.Dispose();
            });
        }

        // The creation tool places a primitive of its type at the press point and sizes it by the drag.
        [Fact]
        public void CreationToolPlacesAndSizesThePrimitive()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                OpenWindow(out form, out surface, out mimic);
                var handler = (DesignHandler)((HostOnControlDesign)mimic.Host).Handler;
                // Both the creation type and the tool mode must be set before the press, or the
                // drag is handled as some other action.
                handler.CreationType = typeof(Ellipse);
                handler.ToolTypes = ToolTypes.CreatePrimitive;
                handler.OnMouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, 20, 30, 0));
                handler.OnMouseMove(surface, new MouseEventArgs(MouseButtons.Left, 0, 70, 50, 0));
                // Press at (20,30) and release at (70,50) give a rectangle of width 70-20=50 and
                // height 50-30=20 at the press point.
                handler.OnMouseUp(surface, new MouseEventArgs(MouseButtons.Left, 1, 70, 50, 0));

                // Single also asserts that the drag created exactly one item.
                var created = Assert.IsType<Ellipse>(mimic.Items.Single());
                Assert.Equal(new RectangleF(20, 30, 50, 20), created.Bounds);
                // The new primitive becomes the host's selected item.
                Assert.Same(created, ((HostOnControlDesign)mimic.Host).Selected);
                form.Dispose();
            });
        }

        // A text primitive's string set through its property (as the property window sets it) is what the
        // scheme's window draws, not the old "Text": past where "Text" ends, the screen gains the new string's ink.
        [Fact]
        public void TextSetThroughItsPropertyIsWhatTheSchemeDraws()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                OpenWindow(out form, out surface, out mimic);
                // The form must be shown, because CopyFromScreen captures real screen pixels.
                form.Show();
                var text = new TextString();
                mimic.Items.Add(text);
                // The helper counts dark pixels, with brightness below 0.3, in a 300x40 strip at
                // the surface's top-left. It skips the first 70 columns, where the default text is
                // drawn.
                Func<int> ink = () =>
                {
                    // Message pumping for about 200 ms lets the surface repaint before the
                    // capture.
                    for (int i = 0; i < 20; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    using (var shot = new Bitmap(300, 40))
                    {
                        using (Graphics g = Graphics.FromImage(shot))
                            g.CopyFromScreen(surface.PointToScreen(Point.Empty), Point.Empty, shot.Size);
                        int dark = 0;
                        for (int y = 0; y < shot.Height; y++)
                            for (int x = 70; x < shot.Width; x++)
                                if (shot.GetPixel(x, y).GetBrightness() < 0.3f)
                                    dark++;
                        return dark;
                    }
                };
                int before = ink();
                // The value is set through TypeDescriptor, which goes through the property
                // descriptor path instead of the setter called directly.
                System.ComponentModel.TypeDescriptor.GetProperties(text)["Text"].SetValue(text, "Pump 1 running");
                int after = ink();
                form.Dispose();
                // At least 100 new dark pixels are required. The message reports both counts when
                // the check fails.
                Assert.True(after > before + 100, before + " " + after);
            });
        }

        // At run time a press over a primitive raises its button reaction, and a drag of a primitive
        // whose reactions follow the drag reaches it on the handler's timer.
        [Fact]
        public void RuntimeHandlerRaisesButtonAndDragEventsOfThePrimitiveUnderTheMouse()
        {
            ShellUi.Run(delegate
            {
                var form = new Form();
                var surface = new ScrollingControl(new Size(300, 200));
                form.Controls.Add(surface);
                // The runtime host is built directly here, with no manager, and given the scheme
                // before Start.
                var host = new HostOnControlRuntime(form, surface);
                var mimic = new Mnemoscheme();
                mimic.SetWidthAndHeight(300, 200);
                var pump = new Ellipse { X = 10, Y = 10 };
                // The pump covers (10,10) to (60,60), so a press at (30,30) hits it and a press at
                // (200,150) does not.
                pump.SetWidthAndHeight(50, 50);
                mimic.Items.Add(pump);
                host.Mnemoscheme = mimic;
                host.Start();
                var seen = new List<string>();
                pump.MouseLeftButtonDown += (sender, e) => seen.Add("down");
                // The drag position is formatted by Point.ToString, which produces "{X=40,Y=35}"
                // for the move below.
                pump.Dragging += (sender, e) => seen.Add("drag " + ((DraggingEventArgs)e).MousePosition);

                var handler = new RuntimeHandlerOnControl(host, surface);
                handler.OnMouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, 30, 30, 0));
                handler.OnMouseMove(surface, new MouseEventArgs(MouseButtons.Left, 0, 40, 35, 0));
                // The drag event arrives on the handler's timer, so the loop pumps messages for up
                // to 3 seconds until both events have been recorded.
                DateTime until = DateTime.Now.AddSeconds(3);
                while (seen.Count < 2 && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
                // The release ends the drag before the recorded sequence is compared.
                handler.OnMouseUp(surface, new MouseEventArgs(MouseButtons.Left, 1, 40, 35, 0));
                Assert.Equal(new[] { "down", "drag {X=40,Y=35}" }, seen);

                handler.OnMouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, 200, 150, 0));
                // A press over empty space raises nothing, so the count stays at 2.
                Assert.Equal(2, seen.Count);
                host.Dispose();
                form.Dispose();
            });
        }

        /// <summary>
        /// Walks the property window's control tree depth-first with an explicit stack and returns
        /// the type of each TD.SandDock.TabPage found. A type appears once for each matching page.
        /// </summary>
        private static List<Type> Tabs()
        {
            var pages = new List<Type>();
            // This cast assumes the property window is a WinForms Control.
            var window = (Control)Shell.Instance.PropertyWindow;
            var pending = new Stack<Control>(new[] { window });
            while (pending.Count > 0)
            {
                Control control = pending.Pop();
                if (control is TD.SandDock.TabPage)
                    pages.Add(control.GetType());
                // Children of every control are pushed, tab pages included, so nested pages are
                // found too.
                foreach (Control child in control.Controls)
                    pending.Push(child);
            }
            return pages;
        }

        /// <summary>
        /// Uses the zoom-in command as a marker that the manager's commands are registered, runs
        /// the initializer once if it is not, and then looks up the requested id. The lookup can
        /// still return null for an id that was never registered.
        /// </summary>
        private static Command Registered(Guid id)
        {
            if (Shell.Instance.GetCommand(UICommandsRegistrator.ViewZoomInCommandId) == null)
            {
                new Ralvatix.GraphicEngine.Manager.AssemblyInitializer().Initialize();
            }
            return Shell.Instance.GetCommand(id);
        }

        // 014's "copy reactions" copies the focused primitive's reactions, animations and arguments
        // to the other selected one; "clean" shows the wizard, which removes what its pages tick; the context menu
        // offers the Order and Group submenus over a primitive and the mimic's verbs, which run through OnCommand.
        [Fact]
        public void ActionsCopyAndCleanReactionsAndTheContextMenuRunsTheMimicsVerbs()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                EngineManager manager = OpenWindow(out form, out surface, out mimic);
                var host = (HostOnControlDesign)manager.HostOnControl;
                var source = new Ellipse { Name = "Source", X = 10, Y = 10 };
                source.SetWidthAndHeight(40, 40);
                var target = new Ellipse { Name = "Target", X = 100, Y = 10 };
                target.SetWidthAndHeight(40, 40);
                mimic.Items.Add(source);
                mimic.Items.Add(target);
                // Gives the source a Single-typed argument named Level, which the copy must carry
                // over to the target.
                source.ScriptModule.ArgumentEngine.Arguments.Add(new Argument("Level", Ralvatix.Tools.AttributeValue.TypeCode.Single));
                var reaction = new Reaction { Name = "Start" };
                source.Reactions.Add(reaction);
                reaction.Algorithm = new AlgorithmUserScript();
                Transformation rotation = Transformation.Create(source, "RotationAngle");
                source.Transformations.Add(rotation);
                rotation.Algorithm = new AlgorithmUserScript();
                // The target already has a rotation transformation with no algorithm, and the copy
                // fills in an AlgorithmUserScript for it.
                target.Transformations.Add(Transformation.Create(target, "RotationAngle"));

                Command copyReactions = Registered(UICommandsRegistrator.ActionCopyReactionsCommandId);
                host.Select(target, SelectModes.New);
                manager.OnUIUpdate(copyReactions);
                Assert.False(copyReactions.Enabled);   // two items needed
                host.Select(source, SelectModes.Add);  // the focused one is the source
                manager.OnUIUpdate(copyReactions);
                Assert.True(copyReactions.Enabled);
                manager.OnCommand(copyReactions);
                Reaction copied = Assert.Single(target.Reactions);
                // The copied reaction is a new object bound to the target as its Client.
                Assert.NotSame(reaction, copied);
                Assert.Same(target, copied.Client);
                Assert.IsType<AlgorithmUserScript>(target.Transformations[0].Algorithm);
                // After the copy the target holds exactly one argument, and its name is Level.
                Assert.Equal("Level", Assert.Single(target.ScriptModule.ArgumentEngine.Arguments).Name);

                // Clean: the pages come ticked; keep the target's ticks (first page), untick the source's (second), then OK.
                Action<Form, bool> tick = (wizard, value) =>
                {
                    foreach (string list in new[] { "_listViewReactions", "_listViewTransformations" })
                        foreach (ListViewItem item in ((ListView)wizard.Controls.Find(list, true).Single()).Items)
                            item.Checked = value;
                };
                // Clicks the named button as a user would, and expects exactly one control with
                // that name.
                Action<Form, string> press = (wizard, button) => ((Button)wizard.Controls.Find(button, true).Single()).PerformClick();
                Action<Form>[] steps =
                {
                    wizard => { tick(wizard, true); press(wizard, "_btnNext"); },
                    wizard => { tick(wizard, false); press(wizard, "_btnNext"); },
                    wizard => press(wizard, "_btnOK"),
                };
                int step = 0;
                // OnCommand is expected to return only after the wizard closes, so a WinForms
                // timer drives the wizard while the command runs. Each tick performs one step on
                // whichever WizardBaseForm is open.
                using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
                {
                    timer.Tick += delegate
                    {
                        Form wizard = Application.OpenForms.OfType<WizardBaseForm>().FirstOrDefault();
                        if (wizard == null)
                            return;
                        if (step < steps.Length)
                            steps[step++](wizard);
                        else
                            wizard.Close();
                    };
                    timer.Start();
                    manager.OnCommand(Registered(UICommandsRegistrator.ActionCleanReactionsAnimationsCommandId));
                }
                // Only the ticked target lost its data. The reaction list is emptied and the
                // transformation loses its algorithm.
                Assert.Empty(target.Reactions);
                Assert.Null(target.Transformations[0].Algorithm);
                // The unticked source keeps its original reaction and its rotation algorithm.
                Assert.Same(reaction, Assert.Single(source.Reactions));
                Assert.NotNull(rotation.Algorithm);

                var menu = new MenuBarItem();
                // Selecting null with New clears the selection before the menu is built.
                host.Select(null, SelectModes.New);
                // The point (30,30) lies over the source, which spans 10 to 50.
                manager.OnInitContextMenu(new Point(30, 30), new ContextMenuInfo(menu));
                var texts = menu.Items.Cast<ToolbarItemBase>().Select(item => item.Text).ToList();
                Assert.Contains("Order", texts);
                Assert.DoesNotContain("Group", texts);   // nothing to group
                // The verb command is found among the menu items' MenuTag tags. Single asserts
                // that there is exactly one verb.
                Command selectAll = menu.Items.Cast<ToolbarItemBase>().Select(item => item.Tag).OfType<MenuTag>()
                    .Select(tag => tag.Command).Single(command => command.IsVerbCommand);
                Assert.True(selectAll.Enabled);
                manager.OnCommand(selectAll);
                // Running the verb selects both items on the mimic.
                Assert.Equal(2, host.Selection.Items.Count);
                form.Dispose();
            });
        }

        // The action commands follow the selection (align two items, equal spacing three, rotate only rotable
        // ones), phases set and show the mimic's VisibleMask, and a read-only scheme disables and ignores the actions.
        // A runtime manager's imitation only flips its mode flags.
        [Fact]
        public void ActionCommandsFollowTheSelectionPhasesAndAReadOnlyScheme()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                EngineManager manager = OpenWindow(out form, out surface, out mimic);
                var host = (HostOnControlDesign)manager.HostOnControl;
                // Three 20x20 ellipses sit at x 10, 60 and 150.
                var shapes = new[] { new Ellipse { X = 10, Y = 10 }, new Ellipse { X = 60, Y = 40 }, new Ellipse { X = 150, Y = 20 } };
                foreach (Ellipse shape in shapes)
                {
                    shape.SetWidthAndHeight(20, 20);
                    mimic.Items.Add(shape);
                }
                Command alignLeft = Registered(UICommandsRegistrator.ActionAlignLeftCommandId);
                Command spacing = Registered(UICommandsRegistrator.ActionHorizontAlignCommandId);
                Command rotate = Registered(UICommandsRegistrator.ActionRightRotateCommandId);
                // Refreshes the command's state through OnUIUpdate before reading Enabled.
                Func<Command, bool> enabled = command =>
                {
                    manager.OnUIUpdate(command);
                    return command.Enabled;
                };
                host.Select(shapes[0], SelectModes.New);
                // Aligning needs at least two selected items, but rotating works on one.
                Assert.False(enabled(alignLeft));
                Assert.True(enabled(rotate));
                host.Select(shapes[1], SelectModes.Add);
                Assert.True(enabled(alignLeft));
                // Equal spacing needs a third item.
                Assert.False(enabled(spacing));
                host.Select(shapes[2], SelectModes.Add);
                Assert.True(enabled(spacing));
                manager.OnCommand(alignLeft);
                Assert.All(shapes, shape => Assert.Equal(150f, shape.X));   // to the focused (last selected) one
                manager.OnCommand(rotate);
                // One right rotation leaves every selected shape at 90 degrees.
                Assert.All(shapes, shape => Assert.Equal(90f, shape.RotationAngle));

                Command phase2 = Registered(UICommandsRegistrator.PhasesShowPhase2CommandId);
                Command phase1 = Registered(UICommandsRegistrator.PhasesShowPhase1CommandId);
                manager.OnCommand(phase2);
                Assert.Equal(VisibleParam.Phase2, mimic.VisibleMask);
                manager.OnUIUpdate(phase2);
                manager.OnUIUpdate(phase1);
                // After OnUIUpdate, Pushed reflects the mimic's current mask, so only phase 2
                // shows as pushed.
                Assert.True(phase2.Pushed);
                Assert.False(phase1.Pushed);

                mimic.SetReadOnly(true);
                Assert.False(enabled(rotate));
                // While the scheme is read-only, the rotate command is ignored and the angles stay
                // at 90.
                manager.OnCommand(rotate);
                Assert.All(shapes, shape => Assert.Equal(90f, shape.RotationAngle));
                form.Dispose();

                var runtimeForm = new Form();
                var runtime = new EngineManager(runtimeForm, new ScrollingControl(), null, false);
                // A runtime manager also throws a plain Exception when imitation starts before
                // Run.
                Assert.Throws<Exception>(() => runtime.StartImitation());
                runtime.Run(false);
                Assert.IsType<HostOnControlRuntime>(runtime.HostOnControl);
                var shown = new Mnemoscheme { Name = "Shown" };
                runtime.AttachMnemoscheme(shown);
                // In a runtime manager, stopping and starting imitation only toggles the mimic's
                // and the manager's DesignMode flags.
                runtime.StopImitation();
                Assert.True(shown.DesignMode);
                runtime.StartImitation();
                Assert.False(shown.DesignMode);
                Assert.False(runtime.DesignMode);
                runtimeForm.Dispose();
            });
        }

        // A click selects the primitive under it, an arrow key moves the selection, a drag on empty space
        // selects by a band, and Delete removes the selection.
        [Fact]
        public void ClickArrowsBandAndDeleteEditTheSelection()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                OpenWindow(out form, out surface, out mimic);
                var host = (HostOnControlDesign)mimic.Host;
                var handler = (DesignHandler)host.Handler;
                // a spans 20 to 60 and c spans 100 to 140 on both axes from y 20.
                var a = new Ellipse { X = 20, Y = 20 };
                a.SetWidthAndHeight(40, 40);
                var c = new Ellipse { X = 100, Y = 20 };
                c.SetWidthAndHeight(40, 40);
                mimic.Items.Add(a);
                mimic.Items.Add(c);
                Action<MouseButtons, int, int> press = (button, x, y) => handler.OnMouseDown(surface, new MouseEventArgs(button, 1, x, y, 0));
                Action<int, int> release = (x, y) => handler.OnMouseUp(surface, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

                // A click at (40,40) lands inside a and selects only a.
                press(MouseButtons.Left, 40, 40);
                release(40, 40);
                Assert.Same(a, host.Selected);
                Assert.Single(host.Selection.Items);

                // The arrow key moves only the selected item, so a shifts right and c stays at
                // 100.
                handler.OnKeyDown(surface, new KeyEventArgs(Keys.Right));
                Assert.True(a.X > 20);
                Assert.Equal(100f, c.X);

                // The press at (5,5) misses both shapes. Dragging to (200,100) draws a band that
                // encloses both of them, including a after its move.
                press(MouseButtons.Left, 5, 5);
                handler.OnMouseMove(surface, new MouseEventArgs(MouseButtons.Left, 0, 200, 100, 0));
                release(200, 100);
                Assert.Equal(2, host.Selection.Items.Count);

                // Delete acts on key-up here, and it removes every selected item from the mimic.
                handler.OnKeyUp(surface, new KeyEventArgs(Keys.Delete));
                Assert.Empty(mimic.Items);
                form.Dispose();
            });
        }
    }
}
