/*
 * Drives the brush and colour editors as a user would, then checks the value that comes back.
 * Modal dialogs are reached through WhenShown, which polls the open forms from a timer so the test
 * can act after ShowDialog has blocked. Drop-downs are opened either through small subclasses that
 * expose ShowDropDown or through DropDownService, which stands in for the property grid. Controls
 * are located by name with Find, and each editor is ended with its OK or Cancel button or by a
 * pick. Other tests cover the GDI brushes a BrushX gives, gradient serialization in both formats,
 * nearest palette colour and palette loading.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Tools.BrushXDialog;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.Colors.BrushXDialog;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.ColorCustomize;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Controls;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes;
using Ralvatix.Tools.UITypeEditors.BrushXDialog;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    /// <summary>
    /// Colour and brush editing (needs a display: run under xvfb-run).
    /// </summary>
    public class ColorsTests
    {
        /// <summary>
        /// Runs the action on the form of type T once a modal ShowDialog has shown it.
        /// </summary>
        private static void WhenShown<T>(Action<T> action) where T : Form
        {
            // A Windows Forms timer ticks from the message loop of the UI thread, so its Tick also
            // fires inside the nested loop of a modal ShowDialog; that is what lets the action run
            // while EditValue is still blocked.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only a visible form counts; a form of type T that exists but is not yet shown is
                // skipped, and the next tick tries again.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // The timer is stopped and disposed before the action runs, so the action runs
                // once even if it pumps messages itself.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants by name; Single throws when the name matches no control or
            // several, so a renamed or duplicated control fails the test here.
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void HatchPickedInTheFillDialogIsTheEditedValue()
        {
            BrushX original = BrushX.CreateSolid(Color.Red);
            WhenShown<BrushXEditor>(form =>
            {
                Find<HatchStylesControl>(form, "hatchStylesControl").SelectedBrush = BrushX.CreateHatch(HatchStyle.Cross, Color.Navy, Color.White);
                ((Button)form.Controls["buttonOk"]).PerformClick();
            });

            // EditValue is called with no context and no service provider; the BrushXEditor it
            // shows is the form the WhenShown action above works on, and the call returns after OK
            // is clicked.
            var edited = (BrushX)new BrushXUITypeEditor().EditValue(null, null, original);

            Assert.Equal(BrushXTypes.Hatch, edited.BrushXType);
            Assert.Equal(HatchStyle.Cross, edited.HatchStyle);
            // Colours are compared as ARGB because a named Color and one built from channels are
            // not equal under Color's equality, even with the same channels.
            Assert.Equal(Color.Navy.ToArgb(), edited.ForegroundColor.ToArgb());
            Assert.Equal(Color.White.ToArgb(), edited.BackgroundColor.ToArgb());
        }

        [Fact]
        public void GradientPickedInTheFillDialogIsTheEditedValueAndCancelKeepsTheOldOne()
        {
            BrushX original = BrushX.CreateSolid(Color.Red);
            WhenShown<BrushXEditor>(form =>
            {
                // Clicking this radio button turns the brush into a vertical gradient, as the
                // asserts below check.
                Find<RadioButton>(form, "radioHatchingVertical").PerformClick();
                ((Button)form.Controls["buttonOk"]).PerformClick();
            });
            var edited = (BrushX)new BrushXUITypeEditor().EditValue(null, null, original);

            Assert.Equal(BrushXTypes.Gradient, edited.BrushXType);
            Assert.Equal(LinearGradientMode.Vertical, edited.GradientBrushInfo.Mode);

            // The same edit again, but ended with Cancel.
            WhenShown<BrushXEditor>(form =>
            {
                Find<RadioButton>(form, "radioHatchingVertical").PerformClick();
                ((Button)form.Controls["buttonCancel"]).PerformClick();
            });
            // Assert.Same requires the very object passed in, not an equal copy.
            Assert.Same(original, new BrushXUITypeEditor().EditValue(null, null, original));
        }

        /// <summary>
        /// Exposes the protected ShowDropDown so the test can open the drop-down without a mouse
        /// click.
        /// </summary>
        private class OpenableBrushXComboBox : BrushXComboBox
        {
            public void Open()
            {
                ShowDropDown(DropDownControl);
            }
        }

        [Fact]
        public void FillPickedInTheComboBoxDropDownIsItsValue()
        {
            using (var form = new Form())
            {
                var combo = new OpenableBrushXComboBox();
                form.Controls.Add(combo);
                form.Show();
                // The brush is set before the handler is attached, so this assignment is not
                // counted in changed.
                combo.BrushX = BrushX.CreateSolid(Color.Red);
                int changed = 0;
                combo.BrushXChanged += (s, e) => changed++;

                combo.Open();
                // The open drop-down appears as a visible DropDownHolder among the open forms,
                // with a FillEditor inside it.
                FillEditor editor = Application.OpenForms.OfType<DropDownHolder>().Single(h => h.Visible).Controls.OfType<FillEditor>().Single();
                Find<HatchStylesControl>(editor, "hatchStylesControl").SelectedBrush = BrushX.CreateHatch(HatchStyle.DiagonalCross, Color.Navy, Color.White);
                ((Button)editor.Controls["buttonOk"]).PerformClick();
                // Lets the messages queued by closing the drop-down run before the asserts.
                Application.DoEvents();

                // The editor is rebuilt after each close; the brush picked stays the combo box's value.
                Assert.Equal(1, changed);
                Assert.Equal(BrushXTypes.Hatch, combo.BrushX.BrushXType);
                Assert.Equal(HatchStyle.DiagonalCross, combo.BrushX.HatchStyle);
            }
        }

        [Fact]
        public void BrushGivesTheGdiBrushOfItsKind()
        {
            var rect = new RectangleF(0, 0, 10, 10);
            // Each cast throws InvalidCastException if GetBrush returns a brush of another kind.
            using (var solid = (SolidBrush)BrushX.CreateSolid(Color.Red).GetBrush(rect))
                Assert.Equal(Color.Red.ToArgb(), solid.Color.ToArgb());
            using (var hatch = (HatchBrush)BrushX.CreateHatch(HatchStyle.Cross, Color.Red, Color.Blue).GetBrush(rect))
                Assert.Equal(HatchStyle.Cross, hatch.HatchStyle);
            // A default BrushX gives a SolidBrush with alpha 0, which is fully transparent.
            using (var none = (SolidBrush)new BrushX().GetBrush(rect))
                Assert.Equal(0, none.Color.A);

            // An inverse gradient starts with its second colour; a negative size counts from the
            // other side (VolumeRectangle draws its bevels that way).
            var info = new GradientBrushInfo(Color.Red, Color.Blue, LinearGradientMode.Horizontal, GradientDir.Inverse, false);
            // The rectangle starts at x = 10 with width -10 and comes back normalized to (0, 0,
            // 10, 5).
            using (var gradient = (LinearGradientBrush)BrushX.CreateGradient(info).GetBrush(new RectangleF(10, 0, -10, 5)))
            {
                Assert.Equal(Color.Blue.ToArgb(), gradient.LinearColors[0].ToArgb());
                Assert.Equal(new RectangleF(0, 0, 10, 5), gradient.Rectangle);
            }
        }

        [Fact]
        public void OneColourGradientTakesItsSecondColourFromTheBrightnessAndSurvivesSerialization()
        {
            // The second colour is derived rather than given: from (255, 0, 0) and brightness 51
            // it comes out as (51, 0, 0).
            var info = new GradientBrushInfo(Color.FromArgb(255, 0, 0), 51, LinearGradientMode.Vertical, GradientDir.Normal, true);
            Assert.True(info.IsOneColorGradient);
            Assert.Equal(Color.FromArgb(51, 0, 0).ToArgb(), info.Color2.ToArgb());

            // Projects store brushes both ways: binary formatter and the custom serializer.
            var stream = new MemoryStream();
            // Each format serializes its own freshly created brush, so the two round trips are
            // independent.
            new BinaryFormatter().Serialize(stream, BrushX.CreateGradient(info));
            stream.Position = 0;
            var copy = (BrushX)new BinaryFormatter().Deserialize(stream);
            var customStream = new MemoryStream();
            new CustomSerializer().Serialize(customStream, BrushX.CreateGradient(info));
            customStream.Position = 0;
            var customCopy = new CustomSerializer().Deserialize<BrushX>(customStream);

            // Both copies must keep the kind, the brightness, the derived second colour and the
            // from-center flag.
            foreach (BrushX brushX in new[] { copy, customCopy })
            {
                Assert.Equal(BrushXTypes.Gradient, brushX.BrushXType);
                Assert.Equal(51, brushX.GradientBrushInfo.Brightness);
                Assert.Equal(info.Color2, brushX.GradientBrushInfo.Color2);
                Assert.True(brushX.GradientBrushInfo.FromCenter);
            }
        }

        /// <summary>
        /// The property grid's side of a drop-down editor, as Mono's grid does it: the control goes into a window of the
        /// grid's own, which is shown, and DropDownControl returns once that window is hidden (by a pick, or by a click
        /// outside); closing hides the window and takes the control out.
        /// </summary>
        private class DropDownService : IServiceProvider, IWindowsFormsEditorService
        {
            /// <summary>
            /// Each test sets this before EditValue. It is called once the control is in the window
            /// and must end the wait, either by picking or by calling CloseDropDown.
            /// </summary>
            public Action<Control> OnDropDown;
            /// <summary>
            /// A borderless form kept out of the taskbar, reused for every drop-down of this
            /// service.
            /// </summary>
            private readonly Form window = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false };

            public object GetService(Type serviceType)
            {
                // Returns itself only for IWindowsFormsEditorService; an editor asking for any
                // other service gets null.
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }

            /// <summary>
            /// Blocks the way the grid's drop-down does: messages are pumped until the window is
            /// hidden, so the editor's EditValue stays inside this call until a pick or
            /// CloseDropDown hides it.
            /// </summary>
            public void DropDownControl(Control control)
            {
                window.Controls.Add(control);
                window.Show();
                OnDropDown(control);
                while (window.Visible)
                    Application.DoEvents();
            }

            public void CloseDropDown()
            {
                window.Hide();
                // Clearing removes the control, so the next DropDownControl can add the editor's
                // control again.
                window.Controls.Clear();
            }

            public DialogResult ShowDialog(Form dialog)
            {
                return dialog.ShowDialog();
            }
        }

        // A colour row's drop-down in the property grids shows the palette, a colour picked there is the
        // edited value, and a drop-down closed without a pick gives back the old colour.
        [Fact]
        public void ColourRowsDropDownShowsThePaletteReturnsThePickedColourAndTheOldOneWhenClosed()
        {
            // The ForeColor row of a Label seen through CustomTypeDescriptorWrapper supplies the
            // colour editor under test.
            var editor = (UITypeEditor)TypeDescriptor.GetProperties(new CustomTypeDescriptorWrapper(new Label()))["ForeColor"].GetEditor(typeof(UITypeEditor));
            bool shown = false;
            var service = new DropDownService();
            service.OnDropDown = popup =>
            {
                // Recorded before the pick, because the pick can close and hide the drop-down.
                shown = Find<CtrlStandardColor>(popup, "ctrlStandardColor").Visible;
                Find<CtrlStandardColor>(popup, "ctrlStandardColor").SelectedColor = Color.Teal;
            };
            // The very Teal set in the palette must come back, compared with Color's own equality.
            Assert.Equal(Color.Teal, editor.EditValue(null, service, Color.Red));
            Assert.True(shown);

            // Closed as by a click outside. Should the editor still wait, a pick of black after a while ends it.
            CtrlStandardColor palette = null;
            service.OnDropDown = popup =>
            {
                palette = Find<CtrlStandardColor>(popup, "ctrlStandardColor");
                // Hides the window without a pick, as a click outside would.
                service.CloseDropDown();
            };
            // If the editor still waits after 2 s, picking black ends it, so the Red assert fails
            // instead of the test hanging.
            var timer = new Timer { Interval = 2000 };
            timer.Tick += (s, e) => palette.SelectedColor = Color.Black;
            timer.Start();
            object edited = editor.EditValue(null, service, Color.Red);
            // Disposed so the timer cannot fire during later code.
            timer.Dispose();
            Assert.Equal(Color.Red, edited);
        }

        // A ColorX row (a colour combo box's ColorX) takes the colour picked in its drop-down.
        [Fact]
        public void ColorXRowTakesTheColourPickedInItsDropDown()
        {
            using (var combo = new ColorXComboBox())
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(combo)["ColorX"];
                var service = new DropDownService { OnDropDown = popup => Find<CtrlStandardColor>(popup, "ctrlStandardColor").SelectedColor = Color.Teal };
                // The value returned by EditValue is written back through the property descriptor,
                // as a grid would do after editing.
                property.SetValue(combo, ((UITypeEditor)property.GetEditor(typeof(UITypeEditor))).EditValue(null, service, combo.ColorX));
                Assert.Equal(Color.Teal, combo.ColorX.Color);
            }
        }

        // A colour row's swatch, painted as Mono's property grid paints it (with no context), is in the row's colour.
        [Fact]
        public void ColourRowsSwatchIsPaintedInItsColour()
        {
            var editor = (UITypeEditor)TypeDescriptor.GetProperties(new CustomTypeDescriptorWrapper(new Label()))["ForeColor"].GetEditor(typeof(UITypeEditor));
            // The bitmap matches the painted rectangle; the pixel at (10, 7) is its centre, away
            // from any border the editor draws.
            using (var swatch = new Bitmap(20, 14))
            using (Graphics graphics = Graphics.FromImage(swatch))
            {
                // The overload without an ITypeDescriptorContext, as used when no context is
                // available.
                editor.PaintValue(Color.Teal, graphics, new Rectangle(0, 0, 20, 14));
                Assert.Equal(Color.Teal.ToArgb(), swatch.GetPixel(10, 7).ToArgb());
            }
        }

        /// <summary>
        /// Exposes ShowDropDown, like the brush combo box subclass above.
        /// </summary>
        private class OpenableColorXComboBox : ColorXComboBox
        {
            public void Open()
            {
                ShowDropDown(DropDownControl);
            }
        }

        [Fact]
        public void ColourPickedInTheComboBoxDropDownIsItsValue()
        {
            using (var form = new Form())
            {
                var combo = new OpenableColorXComboBox();
                form.Controls.Add(combo);
                form.Show();
                int changed = 0;
                combo.ColorXChanged += (s, e) => changed++;

                combo.Open();
                // Single fails if the drop-down is not shown or if more than one holder is
                // visible.
                DropDownHolder holder = Application.OpenForms.OfType<DropDownHolder>().Single(h => h.Visible);
                // No OK button here: picking in the palette alone sets the value and closes the
                // holder, as the three asserts below check.
                Find<CtrlStandardColor>(holder, "ctrlStandardColor").SelectedColor = Color.Teal;

                Assert.Equal(Color.Teal, combo.ColorX.Color);
                // Only requires the event to have fired at least once, not an exact count.
                Assert.NotEqual(0, changed);
                Assert.False(holder.Visible);
            }
        }

        [Fact]
        public void ColourTakenWithTheDropperIsTheSelectedColour()
        {
            // The control writes the picked colour into this same ColorX instance, which is what
            // the last assert reads.
            var colorX = new ColorX(Color.Empty);
            using (var control = new ColorXSelectionControl(colorX))
            using (var form = new Form())
            {
                form.Controls.Add(control);
                bool painted = false;
                form.Paint += (s, e) => painted = true;
                form.Show();
                // The dropper takes the colour under the cursor: the cursor goes onto this form's own background, and the
                // click waits until the form has painted it (else the read is of whatever other window lies there).
                Cursor.Position = form.PointToScreen(new Point(form.ClientSize.Width - 10, form.ClientSize.Height - 10));
                // Waits up to 500 rounds of 10 ms, about 5 s, for the first Paint, and stops early
                // once it has happened.
                for (int i = 0; i < 500 && !painted; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                bool picked = false;
                control.SelectedChanged += (s, e) => picked = true;
                // The button opens a ColorDropperDialog; Single fails if none or several are open.
                Find<Button>(control, "pipetkaButton").PerformClick();
                var dropper = Application.OpenForms.OfType<ColorDropperDialog>().Single();

                // A left click anywhere ends the dropper with the colour under the cursor.
                Message click = Message.Create(dropper.Handle, 0x201, IntPtr.Zero, IntPtr.Zero);
                // The message goes straight to the dialog's PreFilterMessage, its message filter,
                // rather than through the message queue.
                dropper.PreFilterMessage(ref click);
                // Waits up to about 2 s for SelectedChanged.
                for (int i = 0; i < 200 && !picked; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.True(picked);
                Assert.Equal(DialogResult.OK, control.Result);
                // The expected colour is read by the dropper's own GetScreenShot as one pixel at
                // the cursor, so the test does not depend on the form's background colour.
                using (Bitmap screen = dropper.GetScreenShot(Cursor.Position, new Size(1, 1)))
                    Assert.Equal(screen.GetPixel(0, 0).ToArgb(), colorX.Color.ToArgb());
            }
        }

        [Fact]
        public void ColourTunedInTheColourDialogComesBack()
        {
            using (var dialog = new ColorCustomizeDialog())
            {
                // Alpha 200 is set so the test can show it is kept through the red edit.
                dialog.ColorX = new ColorX(Color.FromArgb(200, 10, 20, 30));
                dialog.Show();
                Application.DoEvents();

                // Setting Value updates ColorX at once; only red changes, and alpha stays 200.
                Find<NumericUpDown>(dialog, "updwnRed").Value = 250;
                Assert.Equal(Color.FromArgb(200, 250, 20, 30), dialog.ColorX.Color);

                // The palettes tab picks the default palette's colour nearest to the tuned one.
                Find<TabControl>(dialog, "tabColorPicker").SelectedIndex = 1;
                Application.DoEvents();
                // The nearest default colour to (200, 250, 20, 30) is Red; the ARGB match also
                // shows that alpha is now 255.
                Assert.Equal(Color.Red.ToArgb(), dialog.ColorX.Color.ToArgb());
                dialog.Close();
            }
        }

        // A hue typed after an RGB edit that left the hue as shown (grey to reddish: 0 both) takes effect, and the RGB
        // boxes follow it.
        [Fact]
        public void HueTypedInTheColourDialogAfterAnRgbEditTakesEffectAndShowsInTheRgbBoxes()
        {
            using (var dialog = new ColorCustomizeDialog())
            {
                dialog.ColorX = new ColorX(Color.FromArgb(255, 100, 100, 100));
                dialog.Show();
                Application.DoEvents();

                // Grey (100, 100, 100) becomes (150, 100, 100); both have hue 0, so the hue box
                // shows no change before 120 is typed.
                Find<NumericUpDown>(dialog, "updwnRed").Value = 150;
                Find<NumericUpDown>(dialog, "updwnHue").Value = 120;
                Color tuned = dialog.ColorX.Color;
                // Green above red shows that the hue of 120 was applied.
                Assert.True(tuned.G > tuned.R, tuned.ToString());
                // The RGB boxes must show the channels of the tuned colour.
                Assert.Equal(tuned.R, Find<NumericUpDown>(dialog, "updwnRed").Value);
                Assert.Equal(tuned.G, Find<NumericUpDown>(dialog, "updwnGreen").Value);
                dialog.Close();
            }
        }

        [Fact]
        public void NearestPaletteColourIsFoundRoundTheHueCircle()
        {
            var palette = new Palette();
            // An empty palette has no nearest colour and returns null.
            Assert.Null(palette.GetNearestPaletteColor(Color.Red));

            palette.Add("Blue", Color.Blue);
            palette.Add("Rose", Color.FromArgb(255, 0, 40));
            palette.Add("Green", Color.Green);

            // By hue the target lies near 7° and Rose near 351°, which is 16° apart across 0° but
            // 344° the other way; Green at 120° is 113° away and Blue at 240° farther still.
            Assert.Equal("Rose", palette.GetNearestPaletteColor(Color.FromArgb(255, 30, 0)).Name);
        }

        // The palettes tree: a palette clicked after the default palette was selected again (while selected) loads.
        [Fact]
        public void PaletteClickedAfterTheDefaultPaletteWasSelectedAgainLoads()
        {
            // A fresh folder under the temp path, so only Mine.palette is found as a user palette.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // An empty file is enough for the list; the tree shows it as Mine, without its
            // extension.
            File.WriteAllText(Path.Combine(folder, "Mine.palette"), "");
            using (var form = new Form())
            {
                var browser = new PaletteBrowser { UserPalettesPath = folder };
                form.Controls.Add(browser);
                form.Show();
                browser.LoadPaletteList();
                browser.SelectDefaultPalette();
                browser.SelectDefaultPalette();
                string loaded = null;
                // Attached after both default selections, so only the later load is recorded.
                browser.AfterSelectPalette += (s, e) => loaded = e.FileName;

                // Setting SelectedNode selects the node as a click would; Flatten is used because
                // the node may sit under a group node.
                browser.SelectedNode = Flatten(browser.Nodes).Single(n => n.Text == "Mine");
                Assert.Equal(Path.Combine(folder, "Mine.palette"), loaded);
            }
            Directory.Delete(folder, true);
        }

        private static TreeNode[] Flatten(TreeNodeCollection nodes)
        {
            // Depth-first, with each parent listed before its children.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes))).ToArray();
        }
    }
}
