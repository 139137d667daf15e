/*
 * Lets the user tune one color through a saturation/brightness field, a hue slider, an alpha
 * slider and seven numeric boxes, all kept in step around the single MultiColor held in
 * _pickedColor. Each input's handler writes its component into _pickedColor, then pushes the
 * resulting values out to the other views. The numeric boxes are written only through the Update
 * helpers, which raise a per-box flag so that the ValueChanged their own write triggers is ignored
 * instead of echoing back. The Color property and PickOutCurrentColor load a color from outside,
 * and the two palette buttons raise events carrying the current color as a Color. Tooltips point
 * the user at those buttons and are cleared when the button loses focus.
 */
namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
    using Ralvatix.Tools.Resources;

    /// <summary>
    /// Page control for managing color.
    /// </summary>
    public class ColorTuningPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTuningPage"/> class.
        /// </summary>
        public ColorTuningPage()
        {
            // InitializeComponent creates the child controls, so the subscriptions below must come
            // after it or they would reach null fields.
            this.InitializeComponent();
            // The SB field and the hue slider share OnUserPickedColor, which tells them apart by
            // sender.
            this.ctrlColorSBField.UserPickedColor += this.OnUserPickedColor;
            this.ctrlHueSlider.UserPickedColor += this.OnUserPickedColor;
            this.ctrlAlphaSlider.UserPickedAlpha += this.OnUserPickedAlpha;
        }

        /// <summary>
        /// Occurs when a color to add to the palette is picked.
        /// </summary>
        public event ColorChangedEventHandler ColorToAddToPalettePicked;

        /// <summary>
        /// Occurs when a color to change in the palette is picked.
        /// </summary>
        public event ColorChangedEventHandler ColorToChangePalettePicked;

        /// <summary>
        /// Gets or sets picked color.
        /// </summary>
        public Color Color
        {
            get
            {
                // The stored MultiColor is converted on each read, so the result reflects every
                // edit made through the child controls.
                return (Color)this._pickedColor;
            }

            set
            {
                // OldColor is set only here, while the handlers below change only NewColor, so the
                // reference box keeps the loaded color beside the edited one.
                this.ctrlColorRefBoxPicked.OldColor = value;
                // PickOutCurrentColor then sets NewColor to the same color, so both halves start
                // out equal.
                this.PickOutCurrentColor((MultiColor)value);
            }
        }

        /// <summary>
        /// Picks out a new color.
        /// </summary>
        /// <param name="multiColor">New color.</param>
        public void PickOutCurrentColor(MultiColor multiColor)
        {
            // Replaces the working color, then pushes its components to every view: graphical
            // controls directly, and numeric boxes through the Update helpers so their
            // ValueChanged handlers skip the echoes and do not write back into _pickedColor.
            // Example: if the red box shows 10 and the new red is 200, UpdateRGBNumericUpDowns
            // sets the red flag and writes 200, and OnRGBNumericUpDownValueChanged consumes the
            // flag and returns.
            this._pickedColor = multiColor;
            this.ctrlColorSBField.Hue = this._pickedColor.Hue;
            this.ctrlColorSBField.MarkedSaturation = this._pickedColor.Saturation;
            this.ctrlColorSBField.MarkedBrightness = this._pickedColor.Brigtness;
            this.ctrlHueSlider.MarkedHue = this._pickedColor.Hue;
            this.ctrlAlphaSlider.BaseColor = (Color)this._pickedColor;
            this.ctrlAlphaSlider.MarkedAlpha = this._pickedColor.Alpha;
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
            this.UpdateAlphaNumericUpDown(this._pickedColor.Alpha);
            this.UpdateRGBNumericUpDowns(this._pickedColor.Red, this._pickedColor.Green, this._pickedColor.Blue);
            this.UpdateSaturationNumericUpDown(this._pickedColor.Saturation);
            this.UpdateBrightnessNumericUpDown(this._pickedColor.Brigtness);
            this.UpdateHueNumericUpDown(this._pickedColor.Hue);
        }

        /// <summary>
        /// Enables the "Add to palette" button.
        /// </summary>
        /// <param name="enable">If enable add to palette button.</param>
        public void EnableAddToPaletteButton(bool enable)
        {
            this.btnAddToPalette.Enabled = enable;
        }

        /// <summary>
        /// Hides the "Change palette color" button.
        /// </summary>
        public void HideChangePaletteColorButton()
        {
            // Visible is written only while the button is shown, so repeated calls change nothing
            // further.
            if (this.btnChangePaletteColor.Visible)
            {
                this.btnChangePaletteColor.Visible = false;
            }
        }

        /// <summary>
        /// Displays information about new color when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        public void OnPickingColorForPalette(object sender, EventArgs e)
        {
            // Focus comes first so the button owns focus when the tip appears; when focus later
            // leaves, OnAddToPaletteButtonLostFocus hides the tip.
            this.btnAddToPalette.Focus();
            // Registers a one-space caption for the button, as in OnChangingPaletteColor, before
            // Show displays the real message for AutoPopDelay milliseconds.
            this.tooltipPalette.SetToolTip(this.btnAddToPalette, " ");
            this.tooltipPalette.Show(
                Strings.PickColorAndAddToPalette,
                this.btnAddToPalette,
                this.tooltipPalette.AutoPopDelay);
        }

        /// <summary>
        /// Displays information about new color when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        public void OnChangingPaletteColor(object sender, EventArgs e)
        {
            // The button may have been hidden by HideChangePaletteColorButton, and a hidden
            // control cannot take focus, so it is shown before Focus is called.
            this.btnChangePaletteColor.Visible = true;
            this.btnChangePaletteColor.Focus();
            // This sets the placeholder on btnChangePaletteColor, where the message below is
            // shown.
            this.tooltipPalette.SetToolTip(this.btnChangePaletteColor, " ");
            this.tooltipPalette.Show(
                Strings.PickColorAndChangePaletteColor,
                this.btnChangePaletteColor,
                this.tooltipPalette.AutoPopDelay);
        }

        /// <summary>
        /// Hides the action when an event occurred.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void OnAddToPaletteButtonLostFocus(object sender, EventArgs e)
        {
            // Hides the tip over this button. RemoveAll then drops every caption registered on
            // tooltipPalette, including the ones InitializeComponent set from resources, not only
            // the placeholder.
            this.tooltipPalette.Hide(this.btnAddToPalette);
            this.tooltipPalette.RemoveAll();
        }

        /// <summary>
        /// Hides the action when an event occurred.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void OnChangePaletteColorButtonLostFocus(object sender, EventArgs e)
        {
            // Mirrors OnAddToPaletteButtonLostFocus for the change button, and likewise clears all
            // captions on tooltipPalette.
            this.tooltipPalette.Hide(this.btnChangePaletteColor);
            this.tooltipPalette.RemoveAll();
        }

        /// <summary>
        /// Sends the selected color when an event occurred.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void OnAddToPaletteButtonClick(object sender, EventArgs e)
        {
            // The event is raised only when it has subscribers. The payload is a Color converted
            // from _pickedColor at click time; Color is a struct, so later edits do not alter what
            // the handlers received.
            if (this.ColorToAddToPalettePicked != null)
            {
                this.ColorToAddToPalettePicked(this, new ColorChangedEventArgs((Color)this._pickedColor));
            }
        }

        /// <summary>
        /// Sends the selected color when an event occurred.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event data.</param>
        private void OnChangePaletteColorButtonClick(object sender, EventArgs e)
        {
            // Same pattern as OnAddToPaletteButtonClick, raising ColorToChangePalettePicked
            // instead.
            if (this.ColorToChangePalettePicked != null)
            {
                this.ColorToChangePalettePicked(this, new ColorChangedEventArgs((Color)this._pickedColor));
            }
        }

        /// <summary>
        /// Updates information about the user selected color when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnUserPickedColor(object sender, EventArgs e)
        {
            // From the SB field only saturation and brightness change; hue and alpha keep their
            // values.
            if (sender == this.ctrlColorSBField)
            {
                this._pickedColor.Saturation = this.ctrlColorSBField.MarkedSaturation;
                this._pickedColor.Brigtness = this.ctrlColorSBField.MarkedBrightness;
                this.UpdateSaturationNumericUpDown(this._pickedColor.Saturation);
                this.UpdateBrightnessNumericUpDown(this._pickedColor.Brigtness);
            }
            else if (sender == this.ctrlHueSlider)
            {
                // From the hue slider the SB field also takes the new hue so it stays on the
                // slider's hue, while saturation and brightness keep their values.
                this._pickedColor.Hue = this.ctrlHueSlider.MarkedHue;
                this.ctrlColorSBField.Hue = this._pickedColor.Hue;
                this.UpdateHueNumericUpDown(this._pickedColor.Hue);
            }

            // Shared by both senders: the RGB boxes are refreshed from _pickedColor after the HSB
            // edit, and the alpha slider and reference box get the new color. Alpha itself is not
            // touched.
            this.UpdateRGBNumericUpDowns(this._pickedColor.Red, this._pickedColor.Green, this._pickedColor.Blue);
            this.ctrlAlphaSlider.BaseColor = (Color)this._pickedColor;
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
        }

        /// <summary>
        /// Updates information about the user selected alpha when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnUserPickedAlpha(object sender, EventArgs e)
        {
            // Only alpha changes here, so the hue, saturation, brightness and RGB views need no
            // refresh.
            this._pickedColor.Alpha = this.ctrlAlphaSlider.MarkedAlpha;
            // This flag is set only when the value differs, as for RGB, so a ValueChanged will
            // clear it.
            if (this.updwnAlpha.Value != this._pickedColor.Alpha)
            {
                // The flag goes up before the write because ValueChanged fires synchronously
                // inside the Value setter; if it were set afterwards, the handler would treat the
                // write as user input.
                this._isAlphaNumericUpDownChangingProgrammatically = true;
                this.updwnAlpha.Value = this._pickedColor.Alpha;
            }
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
        }

        /// <summary>
        /// Updates alpha control when its value has been changed when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnAlphaNumericUpDownValueChanged(object sender, EventArgs e)
        {
            // Each programmatic write to updwnAlpha sets this flag so the ValueChanged raised by
            // that write is swallowed here instead of being treated as user input. The flag is
            // cleared on the first event it absorbs. NumericUpDown raises no ValueChanged for a
            // write that leaves Value unchanged, so the flag is set only when the value differs.
            if (this._isAlphaNumericUpDownChangingProgrammatically)
            {
                this._isAlphaNumericUpDownChangingProgrammatically = false;
                return;
            }

            // A user edit: the decimal is cast to byte, which the box's Maximum of 255 keeps in
            // range, so typing 128 gives alpha 128; then the slider and reference box follow.
            this._pickedColor.Alpha = (byte)this.updwnAlpha.Value;
            this.ctrlAlphaSlider.MarkedAlpha = this._pickedColor.Alpha;
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
        }

        /// <summary>
        /// Updates red, green and blue control when its value has been changed when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnRGBNumericUpDownValueChanged(object sender, EventArgs e)
        {
            // Each guard also checks sender, so one box's flag never swallows another box's event.
            // Example: if one UpdateRGBNumericUpDowns call changes both red and blue, each write
            // raises its own event and each event consumes only its own flag.
            if (sender == this.updwnRed && this._isRedNumericUpDownChangingProgrammatically)
            {
                this._isRedNumericUpDownChangingProgrammatically = false;
                return;
            }

            if (sender == this.updwnGreen && this._isGreenNumericUpDownChangingProgrammatically)
            {
                this._isGreenNumericUpDownChangingProgrammatically = false;
                return;
            }

            if (sender == this.updwnBlue && this._isBlueNumericUpDownChangingProgrammatically)
            {
                this._isBlueNumericUpDownChangingProgrammatically = false;
                return;
            }

            // Exactly one component is written, chosen by sender; the byte casts fit because each
            // RGB box has a Maximum of 255.
            if (sender == this.updwnRed)
            {
                this._pickedColor.Red = (byte)this.updwnRed.Value;
            }
            else if (sender == this.updwnGreen)
            {
                this._pickedColor.Green = (byte)this.updwnGreen.Value;
            }
            else if (sender == this.updwnBlue)
            {
                this._pickedColor.Blue = (byte)this.updwnBlue.Value;
            }

            // Hue, saturation and brightness are read back from _pickedColor after the RGB change
            // and pushed to the graphical controls.
            this.ctrlHueSlider.MarkedHue = this._pickedColor.Hue;
            this.ctrlColorSBField.Hue = this._pickedColor.Hue;
            this.ctrlColorSBField.MarkedSaturation = this._pickedColor.Saturation;
            this.ctrlColorSBField.MarkedBrightness = this._pickedColor.Brigtness;
            // These updates set their flags only when the value differs from what is shown, so
            // each flag is consumed by the ValueChanged that follows.
            this.UpdateHueNumericUpDown(this._pickedColor.Hue);
            this.UpdateSaturationNumericUpDown(this._pickedColor.Saturation);
            this.UpdateBrightnessNumericUpDown(this._pickedColor.Brigtness);
            // The RGB boxes are not rewritten here: the edited box already shows its value, and
            // the other two keep theirs.
            this.ctrlAlphaSlider.BaseColor = (Color)this._pickedColor;
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
        }

        /// <summary>
        /// Updates hue control when its value has been changed when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnHueNumericUpDownValueChanged(object sender, EventArgs e)
        {
            // The same swallow-once guard as the alpha box, for writes made by
            // UpdateHueNumericUpDown.
            if (this._isHueNumericUpDownChangingProgrammatically)
            {
                this._isHueNumericUpDownChangingProgrammatically = false;
                return;
            }

            // A user edit: the decimal is truncated to int, and the box's Maximum of 360 bounds
            // it. Typing 120, for example, sets hue 120 and moves the slider; then the RGB boxes
            // are refreshed from _pickedColor and the SB field takes the hue.
            this._pickedColor.Hue = (int)this.updwnHue.Value;
            this.ctrlHueSlider.MarkedHue = this._pickedColor.Hue;
            this.UpdateRGBNumericUpDowns(this._pickedColor.Red, this._pickedColor.Green, this._pickedColor.Blue);
            this.ctrlColorSBField.Hue = this._pickedColor.Hue;
            this.ctrlAlphaSlider.BaseColor = (Color)this._pickedColor;
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
        }

        /// <summary>
        /// Updates saturation and brightness control when its value has been changed when an event occurred.
        /// </summary>
        /// <param name="sender">Get the source of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnSaturationOrBrightnessNumericUpDownValueChanged(object sender, EventArgs e)
        {
            // These guards check sender, as in OnRGBNumericUpDownValueChanged, so a saturation
            // flag never absorbs a brightness edit, or the other way round.
            if (sender == this.updwnSaturation && this._isSaturationNumericUpDownChangingProgrammatically)
            {
                this._isSaturationNumericUpDownChangingProgrammatically = false;
                return;
            }

            if (sender == this.updwnBrightness && this._isBrightnessNumericUpDownChangingProgrammatically)
            {
                this._isBrightnessNumericUpDownChangingProgrammatically = false;
                return;
            }

            // The SB field's marker follows whichever of the two values changed; hue is not
            // touched.
            if (sender == this.updwnSaturation)
            {
                this._pickedColor.Saturation = (int)this.updwnSaturation.Value;
                this.ctrlColorSBField.MarkedSaturation = this._pickedColor.Saturation;
            }
            else if (sender == this.updwnBrightness)
            {
                this._pickedColor.Brigtness = (int)this.updwnBrightness.Value;
                this.ctrlColorSBField.MarkedBrightness = this._pickedColor.Brigtness;
            }

            // The RGB boxes and color previews are then refreshed from _pickedColor.
            this.UpdateRGBNumericUpDowns(this._pickedColor.Red, this._pickedColor.Green, this._pickedColor.Blue);
            this.ctrlAlphaSlider.BaseColor = (Color)this._pickedColor;
            this.ctrlColorRefBoxPicked.NewColor = (Color)this._pickedColor;
        }

        /// <summary>
        /// Updates alpha value.
        /// </summary>
        /// <param name="alpha">New alpha</param>
        private void UpdateAlphaNumericUpDown(byte alpha)
        {
            // The Value setter throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum; this box's Maximum is 255, which a byte never exceeds.
            if (this.updwnAlpha.Value != alpha)
            {
                this._isAlphaNumericUpDownChangingProgrammatically = true;
                this.updwnAlpha.Value = alpha;
            }
        }

        /// <summary>
        /// Updates red, green and blue components.
        /// </summary>
        /// <param name="red">Red component.</param>
        /// <param name="green">Green component.</param>
        /// <param name="blue">Blue component.</param>
        private void UpdateRGBNumericUpDowns(byte red, byte green, byte blue)
        {
            // Each channel is compared and flagged on its own, so only boxes whose value really
            // changes raise ValueChanged, and each such event finds its own flag set.
            if (this.updwnRed.Value != red)
            {
                this._isRedNumericUpDownChangingProgrammatically = true;
                this.updwnRed.Value = red;
            }

            if (this.updwnGreen.Value != green)
            {
                this._isGreenNumericUpDownChangingProgrammatically = true;
                this.updwnGreen.Value = green;
            }

            if (this.updwnBlue.Value != blue)
            {
                this._isBlueNumericUpDownChangingProgrammatically = true;
                this.updwnBlue.Value = blue;
            }
        }

        /// <summary>
        /// Updates hue value.
        /// </summary>
        /// <param name="hue">New hue.</param>
        private void UpdateHueNumericUpDown(int hue)
        {
            // Hue goes into a box whose Maximum is 360; a larger value would make the Value setter
            // throw rather than be clamped.
            if (this.updwnHue.Value != hue)
            {
                this._isHueNumericUpDownChangingProgrammatically = true;
                this.updwnHue.Value = hue;
            }
        }

        /// <summary>
        /// Updates saturation value.
        /// </summary>
        /// <param name="saturation">New saturation.</param>
        private void UpdateSaturationNumericUpDown(int saturation)
        {
            // The box's range must contain the value, or the Value setter throws; no Maximum is
            // set for this box in code.
            if (this.updwnSaturation.Value != saturation)
            {
                this._isSaturationNumericUpDownChangingProgrammatically = true;
                this.updwnSaturation.Value = saturation;
            }
        }

        /// <summary>
        /// Updates brightness value.
        /// </summary>
        /// <param name="brightness">New brightness.</param>
        private void UpdateBrightnessNumericUpDown(int brightness)
        {
            // Works like the saturation helper, for brightness.
            if (this.updwnBrightness.Value != brightness)
            {
                this._isBrightnessNumericUpDownChangingProgrammatically = true;
                this.updwnBrightness.Value = brightness;
            }
        }

        /// <summary>
        /// Calls the function to process a dialog key.
        /// </summary>
        /// <param name="keyData">Key button.</param>
        /// <returns>Key processing result.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Only while one of the three custom pickers has focus: returning false for arrow keys
            // skips the container's arrow-key focus navigation, leaving the key for the focused
            // picker.
            if (this.ctrlColorSBField.Focused || this.ctrlHueSlider.Focused || this.ctrlAlphaSlider.Focused)
            {
                switch (keyData)
                {
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Up:
                    case Keys.Down:
                        return false;
                }
            }

            // Every other key, and arrow keys while focus is elsewhere, get the default handling.
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Releases the control resources.
        /// </summary>
        /// <param name="disposing">Clearing the managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true. components holds tooltipPalette,
            // and the four custom controls are disposed directly before the base call.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.ctrlColorSBField != null)
                {
                    this.ctrlColorSBField.Dispose();
                }

                if (this.ctrlHueSlider != null)
                {
                    this.ctrlHueSlider.Dispose();
                }

                if (this.ctrlAlphaSlider != null)
                {
                    this.ctrlAlphaSlider.Dispose();
                }

                if (this.ctrlColorRefBoxPicked != null)
                {
                    this.ctrlColorRefBoxPicked.Dispose();
                }
            }

            // Runs whether or not disposing is true, so the base class can release its own
            // resources.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Editing config for control resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorTuningPage));
            this.grpboxComponentsPicked = new System.Windows.Forms.GroupBox();
            this.updwnBrightness = new System.Windows.Forms.NumericUpDown();
            this.updwnSaturation = new System.Windows.Forms.NumericUpDown();
            this.updwnBlue = new System.Windows.Forms.NumericUpDown();
            this.updwnHue = new System.Windows.Forms.NumericUpDown();
            this.updwnGreen = new System.Windows.Forms.NumericUpDown();
            this.lblLumPicked = new System.Windows.Forms.Label();
            this.updwnRed = new System.Windows.Forms.NumericUpDown();
            this.lblSatPicked = new System.Windows.Forms.Label();
            this.updwnAlpha = new System.Windows.Forms.NumericUpDown();
            this.lblHuePicked = new System.Windows.Forms.Label();
            this.lblBluePicked = new System.Windows.Forms.Label();
            this.lblGreenPicked = new System.Windows.Forms.Label();
            this.lblRedPicked = new System.Windows.Forms.Label();
            this.lblAlphaPicked = new System.Windows.Forms.Label();
            this.btnAddToPalette = new System.Windows.Forms.Button();
            this.tooltipPalette = new System.Windows.Forms.ToolTip(this.components);
            this.btnChangePaletteColor = new System.Windows.Forms.Button();
            this.ctrlColorRefBoxPicked = new Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.ColorReferenceBox();
            this.ctrlAlphaSlider = new Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.AlphaSlider();
            this.ctrlColorSBField = new Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.ColorSBField();
            this.ctrlHueSlider = new Ralvatix.Tools.UIBlocks.ColorCustomize.Controls.ColorHueSlider();
            this.grpboxComponentsPicked.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updwnBrightness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnSaturation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnBlue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnHue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnGreen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnRed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnAlpha)).BeginInit();
            this.SuspendLayout();
            //
            // grpboxComponentsPicked
            //
            this.grpboxComponentsPicked.AccessibleDescription = null;
            this.grpboxComponentsPicked.AccessibleName = null;
            resources.ApplyResources(this.grpboxComponentsPicked, "grpboxComponentsPicked");
            this.grpboxComponentsPicked.BackgroundImage = null;
            this.grpboxComponentsPicked.Controls.Add(this.updwnBrightness);
            this.grpboxComponentsPicked.Controls.Add(this.updwnSaturation);
            this.grpboxComponentsPicked.Controls.Add(this.updwnBlue);
            this.grpboxComponentsPicked.Controls.Add(this.updwnHue);
            this.grpboxComponentsPicked.Controls.Add(this.updwnGreen);
            this.grpboxComponentsPicked.Controls.Add(this.lblLumPicked);
            this.grpboxComponentsPicked.Controls.Add(this.updwnRed);
            this.grpboxComponentsPicked.Controls.Add(this.lblSatPicked);
            this.grpboxComponentsPicked.Controls.Add(this.updwnAlpha);
            this.grpboxComponentsPicked.Controls.Add(this.lblHuePicked);
            this.grpboxComponentsPicked.Controls.Add(this.lblBluePicked);
            this.grpboxComponentsPicked.Controls.Add(this.lblGreenPicked);
            this.grpboxComponentsPicked.Controls.Add(this.lblRedPicked);
            this.grpboxComponentsPicked.Controls.Add(this.lblAlphaPicked);
            this.grpboxComponentsPicked.Font = null;
            this.grpboxComponentsPicked.Name = "grpboxComponentsPicked";
            this.grpboxComponentsPicked.TabStop = false;
            this.tooltipPalette.SetToolTip(this.grpboxComponentsPicked, resources.GetString("grpboxComponentsPicked.ToolTip"));
            //
            // updwnBrightness
            //
            this.updwnBrightness.AccessibleDescription = null;
            this.updwnBrightness.AccessibleName = null;
            resources.ApplyResources(this.updwnBrightness, "updwnBrightness");
            this.updwnBrightness.Font = null;
            this.updwnBrightness.Name = "updwnBrightness";
            this.tooltipPalette.SetToolTip(this.updwnBrightness, resources.GetString("updwnBrightness.ToolTip"));
            this.updwnBrightness.ValueChanged += this.OnSaturationOrBrightnessNumericUpDownValueChanged;
            //
            // updwnSaturation
            //
            this.updwnSaturation.AccessibleDescription = null;
            this.updwnSaturation.AccessibleName = null;
            resources.ApplyResources(this.updwnSaturation, "updwnSaturation");
            this.updwnSaturation.Font = null;
            this.updwnSaturation.Name = "updwnSaturation";
            this.tooltipPalette.SetToolTip(this.updwnSaturation, resources.GetString("updwnSaturation.ToolTip"));
            this.updwnSaturation.ValueChanged += this.OnSaturationOrBrightnessNumericUpDownValueChanged;
            //
            // updwnBlue
            //
            this.updwnBlue.AccessibleDescription = null;
            this.updwnBlue.AccessibleName = null;
            resources.ApplyResources(this.updwnBlue, "updwnBlue");
            this.updwnBlue.Font = null;
            this.updwnBlue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.updwnBlue.Name = "updwnBlue";
            this.tooltipPalette.SetToolTip(this.updwnBlue, resources.GetString("updwnBlue.ToolTip"));
            this.updwnBlue.ValueChanged += this.OnRGBNumericUpDownValueChanged;
            //
            // updwnHue
            //
            this.updwnHue.AccessibleDescription = null;
            this.updwnHue.AccessibleName = null;
            resources.ApplyResources(this.updwnHue, "updwnHue");
            this.updwnHue.Font = null;
            this.updwnHue.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.updwnHue.Name = "updwnHue";
            this.tooltipPalette.SetToolTip(this.updwnHue, resources.GetString("updwnHue.ToolTip"));
            this.updwnHue.ValueChanged += this.OnHueNumericUpDownValueChanged;
            //
            // updwnGreen
            //
            this.updwnGreen.AccessibleDescription = null;
            this.updwnGreen.AccessibleName = null;
            resources.ApplyResources(this.updwnGreen, "updwnGreen");
            this.updwnGreen.Font = null;
            this.updwnGreen.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.updwnGreen.Name = "updwnGreen";
            this.tooltipPalette.SetToolTip(this.updwnGreen, resources.GetString("updwnGreen.ToolTip"));
            this.updwnGreen.ValueChanged += this.OnRGBNumericUpDownValueChanged;
            //
            // lblLumPicked
            //
            this.lblLumPicked.AccessibleDescription = null;
            this.lblLumPicked.AccessibleName = null;
            resources.ApplyResources(this.lblLumPicked, "lblLumPicked");
            this.lblLumPicked.Font = null;
            this.lblLumPicked.Name = "lblLumPicked";
            this.tooltipPalette.SetToolTip(this.lblLumPicked, resources.GetString("lblLumPicked.ToolTip"));
            //
            // updwnRed
            //
            this.updwnRed.AccessibleDescription = null;
            this.updwnRed.AccessibleName = null;
            resources.ApplyResources(this.updwnRed, "updwnRed");
            this.updwnRed.Font = null;
            this.updwnRed.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.updwnRed.Name = "updwnRed";
            this.tooltipPalette.SetToolTip(this.updwnRed, resources.GetString("updwnRed.ToolTip"));
            this.updwnRed.ValueChanged += this.OnRGBNumericUpDownValueChanged;
            //
            // lblSatPicked
            //
            this.lblSatPicked.AccessibleDescription = null;
            this.lblSatPicked.AccessibleName = null;
            resources.ApplyResources(this.lblSatPicked, "lblSatPicked");
            this.lblSatPicked.Font = null;
            this.lblSatPicked.Name = "lblSatPicked";
            this.tooltipPalette.SetToolTip(this.lblSatPicked, resources.GetString("lblSatPicked.ToolTip"));
            //
            // updwnAlpha
            //
            this.updwnAlpha.AccessibleDescription = null;
            this.updwnAlpha.AccessibleName = null;
            resources.ApplyResources(this.updwnAlpha, "updwnAlpha");
            this.updwnAlpha.Font = null;
            this.updwnAlpha.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.updwnAlpha.Name = "updwnAlpha";
            this.tooltipPalette.SetToolTip(this.updwnAlpha, resources.GetString("updwnAlpha.ToolTip"));
            this.updwnAlpha.ValueChanged += this.OnAlphaNumericUpDownValueChanged;
            //
            // lblHuePicked
            //
            this.lblHuePicked.AccessibleDescription = null;
            this.lblHuePicked.AccessibleName = null;
            resources.ApplyResources(this.lblHuePicked, "lblHuePicked");
            this.lblHuePicked.Font = null;
            this.lblHuePicked.Name = "lblHuePicked";
            this.tooltipPalette.SetToolTip(this.lblHuePicked, resources.GetString("lblHuePicked.ToolTip"));
            //
            // lblBluePicked
            //
            this.lblBluePicked.AccessibleDescription = null;
            this.lblBluePicked.AccessibleName = null;
            resources.ApplyResources(this.lblBluePicked, "lblBluePicked");
            this.lblBluePicked.Font = null;
            this.lblBluePicked.Name = "lblBluePicked";
            this.tooltipPalette.SetToolTip(this.lblBluePicked, resources.GetString("lblBluePicked.ToolTip"));
            //
            // lblGreenPicked
            //
            this.lblGreenPicked.AccessibleDescription = null;
            this.lblGreenPicked.AccessibleName = null;
            resources.ApplyResources(this.lblGreenPicked, "lblGreenPicked");
            this.lblGreenPicked.Font = null;
            this.lblGreenPicked.Name = "lblGreenPicked";
            this.tooltipPalette.SetToolTip(this.lblGreenPicked, resources.GetString("lblGreenPicked.ToolTip"));
            //
            // lblRedPicked
            //
            this.lblRedPicked.AccessibleDescription = null;
            this.lblRedPicked.AccessibleName = null;
            resources.ApplyResources(this.lblRedPicked, "lblRedPicked");
            this.lblRedPicked.Font = null;
            this.lblRedPicked.Name = "lblRedPicked";
            this.tooltipPalette.SetToolTip(this.lblRedPicked, resources.GetString("lblRedPicked.ToolTip"));
            //
            // lblAlphaPicked
            //
            this.lblAlphaPicked.AccessibleDescription = null;
            this.lblAlphaPicked.AccessibleName = null;
            resources.ApplyResources(this.lblAlphaPicked, "lblAlphaPicked");
            this.lblAlphaPicked.Font = null;
            this.lblAlphaPicked.Name = "lblAlphaPicked";
            this.tooltipPalette.SetToolTip(this.lblAlphaPicked, resources.GetString("lblAlphaPicked.ToolTip"));
            //
            // btnAddToPalette
            //
            this.btnAddToPalette.AccessibleDescription = null;
            this.btnAddToPalette.AccessibleName = null;
            resources.ApplyResources(this.btnAddToPalette, "btnAddToPalette");
            this.btnAddToPalette.BackgroundImage = null;
            this.btnAddToPalette.Font = null;
            this.btnAddToPalette.Name = "btnAddToPalette";
            this.tooltipPalette.SetToolTip(this.btnAddToPalette, resources.GetString("btnAddToPalette.ToolTip"));
            this.btnAddToPalette.UseVisualStyleBackColor = true;
            this.btnAddToPalette.Click += this.OnAddToPaletteButtonClick;
            this.btnAddToPalette.LostFocus += this.OnAddToPaletteButtonLostFocus;
            //
            // tooltipPalette
            //
            resources.ApplyResources(this.tooltipPalette, "tooltipPalette");
            //
            // btnChangePaletteColor
            //
            this.btnChangePaletteColor.AccessibleDescription = null;
            this.btnChangePaletteColor.AccessibleName = null;
            resources.ApplyResources(this.btnChangePaletteColor, "btnChangePaletteColor");
            this.btnChangePaletteColor.BackgroundImage = null;
            this.btnChangePaletteColor.Font = null;
            this.btnChangePaletteColor.Name = "btnChangePaletteColor";
            this.tooltipPalette.SetToolTip(this.btnChangePaletteColor, resources.GetString("btnChangePaletteColor.ToolTip"));
            this.btnChangePaletteColor.UseVisualStyleBackColor = true;
            this.btnChangePaletteColor.Click += this.OnChangePaletteColorButtonClick;
            this.btnChangePaletteColor.LostFocus += this.OnChangePaletteColorButtonLostFocus;
            //
            // ctrlColorRefBoxPicked
            //
            this.ctrlColorRefBoxPicked.AccessibleDescription = null;
            this.ctrlColorRefBoxPicked.AccessibleName = null;
            resources.ApplyResources(this.ctrlColorRefBoxPicked, "ctrlColorRefBoxPicked");
            this.ctrlColorRefBoxPicked.BackgroundImage = null;
            this.ctrlColorRefBoxPicked.Font = null;
            this.ctrlColorRefBoxPicked.Name = "ctrlColorRefBoxPicked";
            this.ctrlColorRefBoxPicked.NewColor = System.Drawing.Color.Black;
            this.ctrlColorRefBoxPicked.OldColor = System.Drawing.Color.Black;
            this.tooltipPalette.SetToolTip(this.ctrlColorRefBoxPicked, resources.GetString("ctrlColorRefBoxPicked.ToolTip"));
            //
            // ctrlAlphaSlider
            //
            this.ctrlAlphaSlider.AccessibleDescription = null;
            this.ctrlAlphaSlider.AccessibleName = null;
            resources.ApplyResources(this.ctrlAlphaSlider, "ctrlAlphaSlider");
            this.ctrlAlphaSlider.BackgroundImage = null;
            this.ctrlAlphaSlider.BaseColor = System.Drawing.Color.Black;
            this.ctrlAlphaSlider.Font = null;
            this.ctrlAlphaSlider.MarkedAlpha = ((byte)(255));
            this.ctrlAlphaSlider.MaximumSize = new System.Drawing.Size(288, 18);
            this.ctrlAlphaSlider.MinimumSize = new System.Drawing.Size(288, 18);
            this.ctrlAlphaSlider.Name = "ctrlAlphaSlider";
            this.tooltipPalette.SetToolTip(this.ctrlAlphaSlider, resources.GetString("ctrlAlphaSlider.ToolTip"));
            //
            // ctrlColorSBField
            //
            this.ctrlColorSBField.AccessibleDescription = null;
            this.ctrlColorSBField.AccessibleName = null;
            resources.ApplyResources(this.ctrlColorSBField, "ctrlColorSBField");
            this.ctrlColorSBField.BackgroundImage = null;
            this.ctrlColorSBField.Font = null;
            this.ctrlColorSBField.MarkedBrightness = 100;
            this.ctrlColorSBField.MarkedSaturation = 100;
            this.ctrlColorSBField.MaximumSize = new System.Drawing.Size(270, 270);
            this.ctrlColorSBField.MinimumSize = new System.Drawing.Size(270, 270);
            this.ctrlColorSBField.Name = "ctrlColorSBField";
            this.tooltipPalette.SetToolTip(this.ctrlColorSBField, resources.GetString("ctrlColorSBField.ToolTip"));
            //
            // ctrlHueSlider
            //
            this.ctrlHueSlider.AccessibleDescription = null;
            this.ctrlHueSlider.AccessibleName = null;
            resources.ApplyResources(this.ctrlHueSlider, "ctrlHueSlider");
            this.ctrlHueSlider.BackgroundImage = null;
            this.ctrlHueSlider.Font = null;
            this.ctrlHueSlider.MarkedHue = 0;
            this.ctrlHueSlider.MaximumSize = new System.Drawing.Size(38, 288);
            this.ctrlHueSlider.MinimumSize = new System.Drawing.Size(38, 288);
            this.ctrlHueSlider.Name = "ctrlHueSlider";
            this.tooltipPalette.SetToolTip(this.ctrlHueSlider, resources.GetString("ctrlHueSlider.ToolTip"));
            //
            // ColorTuningPage
            //
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = null;
            this.Controls.Add(this.btnChangePaletteColor);
            this.Controls.Add(this.btnAddToPalette);
            this.Controls.Add(this.ctrlColorRefBoxPicked);
            this.Controls.Add(this.ctrlAlphaSlider);
            this.Controls.Add(this.ctrlColorSBField);
            this.Controls.Add(this.ctrlHueSlider);
            this.Controls.Add(this.grpboxComponentsPicked);
            this.Font = null;
            this.Name = "ColorTuningPage";
            this.tooltipPalette.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.grpboxComponentsPicked.ResumeLayout(false);
            this.grpboxComponentsPicked.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updwnBrightness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnSaturation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnBlue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnHue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnGreen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnRed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updwnAlpha)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The single working color: each handler writes its component here and then refreshes the
        /// other views from it. It is read through the Color property and sent by both palette
        /// events.
        /// </summary>
        private MultiColor _pickedColor;

        /// <summary>
        /// Set just before a programmatic write to updwnAlpha and cleared by the first ValueChanged
        /// it absorbs, so it is false between events.
        /// </summary>
        private bool _isAlphaNumericUpDownChangingProgrammatically;

        /// <summary>
        /// The three RGB flags each guard one box and are checked together with the sender in
        /// OnRGBNumericUpDownValueChanged.
        /// </summary>
        private bool _isRedNumericUpDownChangingProgrammatically;

        private bool _isGreenNumericUpDownChangingProgrammatically;

        private bool _isBlueNumericUpDownChangingProgrammatically;

        /// <summary>
        /// Guards updwnHue the same way the alpha flag guards updwnAlpha.
        /// </summary>
        private bool _isHueNumericUpDownChangingProgrammatically;

        /// <summary>
        /// The saturation and brightness flags are read in
        /// OnSaturationOrBrightnessNumericUpDownValueChanged.
        /// </summary>
        private bool _isSaturationNumericUpDownChangingProgrammatically;

        private bool _isBrightnessNumericUpDownChangingProgrammatically;

        /// <summary>
        /// The designer container; it owns tooltipPalette and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ColorSBField ctrlColorSBField;
        private AlphaSlider ctrlAlphaSlider;
        private ColorHueSlider ctrlHueSlider;
        private ColorReferenceBox ctrlColorRefBoxPicked;
        private System.Windows.Forms.GroupBox grpboxComponentsPicked;
        private System.Windows.Forms.NumericUpDown updwnBrightness;
        private System.Windows.Forms.NumericUpDown updwnSaturation;
        private System.Windows.Forms.NumericUpDown updwnBlue;
        private System.Windows.Forms.NumericUpDown updwnHue;
        private System.Windows.Forms.NumericUpDown updwnGreen;
        private System.Windows.Forms.Label lblLumPicked;
        private System.Windows.Forms.NumericUpDown updwnRed;
        private System.Windows.Forms.Label lblSatPicked;
        private System.Windows.Forms.NumericUpDown updwnAlpha;
        private System.Windows.Forms.Label lblHuePicked;
        private System.Windows.Forms.Label lblBluePicked;
        private System.Windows.Forms.Label lblGreenPicked;
        private System.Windows.Forms.Label lblRedPicked;
        private System.Windows.Forms.Label lblAlphaPicked;
        private System.Windows.Forms.Button btnAddToPalette;
        private System.Windows.Forms.ToolTip tooltipPalette;
        private System.Windows.Forms.Button btnChangePaletteColor;
    }
}
