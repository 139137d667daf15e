using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Manager;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tests.InterfaceProvider;
using Ralvatix.Tools.UIBlocks;
using Xunit;
using EngineManager = Ralvatix.GraphicEngine.Manager.Manager;

namespace Ralvatix.Tests.GraphicEngineManager
{
    [Collection("Shell")]
    public class GraphicEngineManagerTests
    {
        // A mimic window as 047 builds it: a presentation control holding the drawing surface.
        private static EngineManager OpenWindow(out Form form, out ScrollingControl surface, out Mnemoscheme mimic)
        {
            Assert.NotNull(ShellUi.Frame);
            form = new Form { Size = new Size(400, 300) };
            surface = new ScrollingControl(new Size(380, 260)) { Dock = DockStyle.Fill };
            form.Controls.Add(surface);
            var manager = new EngineManager(form, surface, null, true);
            manager.Run(true);
            mimic = new Mnemoscheme { Name = "Screen" };
            mimic.SetWidthAndHeight(600, 400);
            manager.AttachMnemoscheme(mimic);
            return manager;
        }

        // Jobs 2 and 6: the manager refuses a null control, runs a design host the mimic is attached to,
        // leaves design mode for imitation and comes back, and closing the surface detaches the mimic.
        [Fact]
        public void ManagerRunsTheDesignWindowImitatesAndDetachesOnClose()
        {
            ShellUi.Run(delegate
            {
                Assert.Throws<ArgumentNullException>(() => new EngineManager(null, new ScrollingControl(), null, true));
                var idle = new EngineManager(new Form(), new ScrollingControl(), null, true);
                Assert.Throws<Exception>(() => idle.DesignMode);

                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                EngineManager manager = OpenWindow(out form, out surface, out mimic);
                Assert.IsType<HostOnControlDesign>(manager.HostOnControl);
                Assert.Same(manager.HostOnControl, mimic.Host);
                Assert.True(manager.DesignMode);

                manager.StartImitation();
                manager.StartImitation();
                Assert.False(manager.DesignMode);
                manager.StopImitation();
                Assert.True(manager.DesignMode);

                form.Dispose();
                Assert.Null(mimic.Host);
            });
        }

        // Jobs 1 and 3: the editor's commands reach the shell; zoom steps, copy needs a selection.
        [Fact]
        public void EditorCommandsZoomAndFollowTheSelection()
        {
            ShellUi.Run(delegate
            {
                Form form;
                ScrollingControl surface;
                Mnemoscheme mimic;
                EngineManager manager = OpenWindow(out form, out surface, out mimic);
                if (Shell.Instance.GetCommand(UICommandsRegistrator.ViewZoomInCommandId) == null)
                {
                    new Ralvatix.GraphicEngine.Manager.AssemblyInitializer().Initialize();
                }
                Command zoomIn = Shell.Instance.GetCommand(UICommandsRegistrator.ViewZoomInCommandId);
                manager.OnCommand(zoomIn);
                manager.OnCommand(zoomIn);
                Assert.Equal(2f, manager.HostOnControl.Zoom);

                var ellipse = new Ellipse();
                mimic.Items.Add(ellipse);
                Command copy = Shell.Instance.GetCommand(UICommandsRegistrator.EditCopyCommandId);
                manager.OnUIUpdate(copy);
                Assert.False(copy.Enabled);
                ((HostOnControlDesign)manager.HostOnControl).Select(ellipse, SelectModes.Reset);
                manager.OnUIUpdate(copy);
                Assert.True(copy.Enabled);
                form.Dispose();
            });
        }

        // Job 4: the creation tool places a primitive of its type at the press point and sizes it by the drag.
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
                handler.CreationType = typeof(Ellipse);
                handler.ToolTypes = ToolTypes.CreatePrimitive;
                handler.OnMouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, 20, 30, 0));
                handler.OnMouseMove(surface, new MouseEventArgs(MouseButtons.Left, 0, 70, 50, 0));
                handler.OnMouseUp(surface, new MouseEventArgs(MouseButtons.Left, 1, 70, 50, 0));

                var created = Assert.IsType<Ellipse>(mimic.Items.Single());
                Assert.Equal(new RectangleF(20, 30, 50, 20), created.Bounds);
                Assert.Same(created, ((HostOnControlDesign)mimic.Host).Selected);
                form.Dispose();
            });
        }

        // Job 5: at run time a press over a primitive raises its button reaction, and a drag of a primitive
        // whose reactions follow the drag reaches it on the handler's timer.
        [Fact]
        public void RuntimeHandlerRaisesButtonAndDragEventsOfThePrimitiveUnderTheMouse()
        {
            ShellUi.Run(delegate
            {
                var form = new Form();
                var surface = new ScrollingControl(new Size(300, 200));
                form.Controls.Add(surface);
                var host = new HostOnControlRuntime(form, surface);
                var mimic = new Mnemoscheme();
                mimic.SetWidthAndHeight(300, 200);
                var pump = new Ellipse { X = 10, Y = 10 };
                pump.SetWidthAndHeight(50, 50);
                mimic.Items.Add(pump);
                host.Mnemoscheme = mimic;
                host.Start();
                var seen = new List<string>();
                pump.MouseLeftButtonDown += (sender, e) => seen.Add("down");
                pump.Dragging += (sender, e) => seen.Add("drag " + ((DraggingEventArgs)e).MousePosition);

                var handler = new RuntimeHandlerOnControl(host, surface);
                handler.OnMouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, 30, 30, 0));
                handler.OnMouseMove(surface, new MouseEventArgs(MouseButtons.Left, 0, 40, 35, 0));
                DateTime until = DateTime.Now.AddSeconds(3);
                while (seen.Count < 2 && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
                handler.OnMouseUp(surface, new MouseEventArgs(MouseButtons.Left, 1, 40, 35, 0));
                Assert.Equal(new[] { "down", "drag {X=40,Y=35}" }, seen);

                handler.OnMouseDown(surface, new MouseEventArgs(MouseButtons.Left, 1, 200, 150, 0));
                Assert.Equal(2, seen.Count);
                host.Dispose();
                form.Dispose();
            });
        }
    }
}
