/*
 * Lets the user browse palette files, pick a colour from the shown palette and edit user palettes.
 * The browser's BeforeSelectPalette runs the save question and can veto the switch.
 * AfterSelectPalette then loads the file, and ShowPalette resets the file name and the fixed and
 * modified flags that UpdateButtons reads. Each colour edit goes to both the grid view's palette
 * and the map slider's copy. The add and change buttons only raise events; the new colour arrives
 * through OnColorToAddToPalettePicked or OnColorToChangePalettePicked.
 */
namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Resources;
    using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
    using Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes;

    /// <summary>
    /// Page control for picking a color from a palette and for keeping the user's palettes:
    /// the palette files on the left, the colors of the chosen palette on the right.
    /// </summary>
    public class PalettesPage : UserControl
    {
        /// <summary>
        /// What became of the changes of the shown palette.
        /// </summary>
        public enum DecisionOnSaving
        {
            NoChanges,
            Saved,
            NotSaved,
            /// <summary>
            /// Only Cancelled stops the caller's next step, such as switching to or creating
            /// another palette.
            /// </summary>
            Cancelled,
        }

        /// <summary>
        /// Fixed palettes lie in the global settings folder, the user's own in the roaming one.
        /// </summary>
        private const string PalettesFolder = "Palettes";

        private PaletteBrowser ctrlPaletteBrowser;
        private PaletteView ctrlPaletteView;
        /// <summary>
        /// Its top line is kept in step with the grid view's top row in both directions.
        /// </summary>
        private PaletteMapSlider ctrlPaletteMapSlider;
        private ColorReferenceBox ctrlColorRefBox;
        private PropertyGrid propgridPaletteColor;
        private ToolStrip toolStrip;
        private ToolStripButton btnNewPalette;
        private ToolStripButton btnSavePalette;
        private ToolStripButton btnDeletePalette;
        private ToolStripButton btnAddColor;
        private ToolStripButton btnChangeColor;
        private ToolStripButton btnRemoveColor;

        /// <summary>
        /// File of the shown palette; the default palette's node caption for the default palette.
        /// </summary>
        private string _paletteFileName;
        /// <summary>
        /// Starts true because the page opens on the built-in default palette, which cannot be
        /// edited.
        /// </summary>
        private bool _isPaletteFixed = true;
        /// <summary>
        /// Set by each colour edit; cleared by loading, saving, or answering No to the save
        /// question.
        /// </summary>
        private bool _isPaletteModified;

        /// <summary>
        /// Initializes a new instance of the <see cref="PalettesPage"/> class and shows the
        /// default palette.
        /// </summary>
        public PalettesPage()
        {
            this.InitializeComponent();

            this.ctrlPaletteBrowser.FixedPalettesPath = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, PalettesFolder);
            this.ctrlPaletteBrowser.UserPalettesPath = Path.Combine(HostConfiguration.Instance.RoamingSettingsPath, PalettesFolder);
            // The list must be loaded before the default palette node can be selected in it.
            this.ctrlPaletteBrowser.LoadPaletteList();
            this.ctrlPaletteBrowser.SelectDefaultPalette();
            // The default palette gets Strings.DefaultPalette as its file name, which LoadPalette
            // checks for so that it reads the embedded resource again instead of a file.
            this.ShowPalette(PaletteFile.LoadSource(PaletteResources.Default_palette), Strings.DefaultPalette, true);
        }

        /// <summary>
        /// Occurs when the user asks for a new color to add to the palette.
        /// </summary>
        public event EventHandler PickingColorForPalette;

        /// <summary>
        /// Occurs when the user asks for a new color of the picked palette color.
        /// </summary>
        public event EventHandler ChangingPaletteColor;

        /// <summary>
        /// Gets the picked palette color; Color.Empty for an empty palette.
        /// </summary>
        public Color Color
        {
            get
            {
                return this.ctrlPaletteView.PickedPaletteColor.Color;
            }
        }

        /// <summary>
        /// Gets or sets the color the dialog was opened with.
        /// </summary>
        public Color OldColor
        {
            get { return this.ctrlColorRefBox.OldColor; }
            set { this.ctrlColorRefBox.OldColor = value; }
        }

        /// <summary>
        /// Gets whether colors may be added to the shown palette: only user palettes change.
        /// </summary>
        public bool IsPaletteChangeable
        {
            get { return !this._isPaletteFixed; }
        }

        /// <summary>
        /// Picks out the palette color nearest to the given one.
        /// </summary>
        public void PickOutNearestPaletteColor(MultiColor multiColor)
        {
            PaletteColor nearest = this.ctrlPaletteView.Palette.GetNearestPaletteColor((Color)multiColor);
            // When no nearest colour is returned, the current pick and its display stay as they
            // are.
            if (nearest != null)
            {
                this.ctrlPaletteView.PickedPaletteColor = nearest;
                this.SyncMapWithView();
                this.ShowPickedColor();
            }
        }

        /// <summary>
        /// Asks whether to save the changed palette, and saves it if so.
        /// </summary>
        public DecisionOnSaving CheckForPaletteSaving()
        {
            if (!this._isPaletteModified)
            {
                return DecisionOnSaving.NoChanges;
            }

            switch (MessageBox.Show(
                this,
                LR.GetString("SavePaletteQuestion", this.ctrlPaletteView.Palette.Name),
                Strings.Confirmation,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    // Writes back to _paletteFileName, the file the palette was loaded from or
                    // created as.
                    this.SavePalette();
                    return DecisionOnSaving.Saved;
                case DialogResult.No:
                    // Clearing the flag drops the edits: the next load replaces them without
                    // asking again.
                    this._isPaletteModified = false;
                    return DecisionOnSaving.NotSaved;
                // Any answer other than Yes or No is Cancel, which vetoes the caller's step.
                default:
                    return DecisionOnSaving.Cancelled;
            }
        }

        /// <summary>
        /// Adds the color picked on the tuning page to the palette.
        /// </summary>
        public void OnColorToAddToPalettePicked(object sender, ColorChangedEventArgs e)
        {
            if (!this.IsPaletteChangeable)
            {
                return;
            }

            PaletteColor palcol = new PaletteColor(PaletteColor.GenerateDefaultName(e.NewColor), e.NewColor);
            // The colour is added to both lists because the map slider holds its own Palette copy.
            this.ctrlPaletteView.AddPaletteColor(palcol);
            this.ctrlPaletteMapSlider.AddPaletteColor(palcol);
            this.SyncMapWithView();
            this.SetModified();
        }

        /// <summary>
        /// Gives the picked palette color the color picked on the tuning page.
        /// </summary>
        public void OnColorToChangePalettePicked(object sender, ColorChangedEventArgs e)
        {
            // A change needs a picked colour, which an empty palette does not have.
            if (this.IsPaletteChangeable && !this.ctrlPaletteView.IsPaletteEmpty)
            {
                this.ChangePickedColor(e.NewColor);
            }
        }

        private void ShowPalette(Palette palette, string fileName, bool isFixed)
        {
            this._paletteFileName = fileName;
            this._isPaletteFixed = isFixed;
            // Showing a palette discards pending edits without asking; each caller has either
            // asked first, shows a fresh palette, or has just deleted the old one.
            this._isPaletteModified = false;
            this.ctrlPaletteView.Palette = palette;
            // The map keeps its own list of the same colors: adding to one list must not make the
            // other refuse the color as a duplicate.
            this.ctrlPaletteMapSlider.Palette = new Palette(palette);
            // Refreshes the reference box, the property grid and the buttons for the new palette.
            this.ShowPickedColor();
        }

        private void LoadPalette(string fileName, bool isFixed)
        {
            Palette palette;
            try
            {
                // A file name equal to the default palette's caption reads the embedded resource
                // instead of the disk.
                palette = fileName == Strings.DefaultPalette
                    ? PaletteFile.LoadSource(PaletteResources.Default_palette)
                    : PaletteFile.Load(fileName);
            }
            catch (Exception ex)
            {
                // Only format, I/O and access errors are reported to the user; any other exception
                // propagates.
                if (!(ex is InvalidFileFormatException) && !(ex is IOException) && !(ex is UnauthorizedAccessException))
                {
                    throw;
                }
                MessageBox.Show(this, LR.GetString("InvalidPaletteFile", fileName), Strings.Confirmation, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure the previously shown palette and its flags stay in place.
                return;
            }
            this.ShowPalette(palette, fileName, isFixed);
        }

        private void SavePalette()
        {
            PaletteFile.Save(this.ctrlPaletteView.Palette, this._paletteFileName);
            this._isPaletteModified = false;
            this.UpdateButtons();
        }

        private void SetModified()
        {
            this._isPaletteModified = true;
            // Refreshing after each edit keeps the property grid showing the edited colour and
            // enables the Save button.
            this.ShowPickedColor();
        }

        private void ChangePickedColor(Color newColor)
        {
            PaletteColor picked = this.ctrlPaletteView.PickedPaletteColor;
            // Both palettes hold the same color object: once the view has changed it, the map
            // finds it under its new color.
            this.ctrlPaletteView.ChangePaletteColor(picked, newColor);
            this.ctrlPaletteMapSlider.ChangePaletteColor(new PaletteColor(picked.Name, newColor), newColor);
            this.SetModified();
        }

        private void SyncMapWithView()
        {
            // The map slider's top line follows the grid's top visible row, so both show the same
            // part of the palette.
            this.ctrlPaletteMapSlider.TopVisibleLine = this.ctrlPaletteView.TopVisibleRow;
        }

        /// <summary>
        /// Shows the picked palette color in the reference box and the property grid.
        /// </summary>
        private void ShowPickedColor()
        {
            if (this.ctrlPaletteView.IsPaletteEmpty)
            {
                // An empty palette leaves nothing to edit; the reference box keeps its last
                // colour.
                this.propgridPaletteColor.SelectedObject = null;
            }
            else
            {
                PaletteColor picked = this.ctrlPaletteView.PickedPaletteColor;
                this.ctrlColorRefBox.NewColor = picked.Color;
                PaletteColorProperties properties = new PaletteColorProperties(picked, this.IsPaletteChangeable);
                // A new properties object is built on every refresh, and its editing event leads
                // to the same path as the Change button.
                properties.PaletteColorEditingEvent += this.OnPaletteColorEditing;
                this.propgridPaletteColor.SelectedObject = properties;
            }
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool changeable = this.IsPaletteChangeable;
            bool hasColor = !this.ctrlPaletteView.IsPaletteEmpty;
            // Save needs an editable palette with pending edits; changing or removing a colour
            // also needs at least one colour.
            this.btnSavePalette.Enabled = changeable && this._isPaletteModified;
            this.btnDeletePalette.Enabled = changeable;
            this.btnAddColor.Enabled = changeable;
            this.btnChangeColor.Enabled = changeable && hasColor;
            this.btnRemoveColor.Enabled = changeable && hasColor;
        }

        private void OnUserPickedPaletteColor(object sender, EventArgs e)
        {
            this.ShowPickedColor();
        }

        private void OnPaletteGridScrolled(object sender, EventArgs e)
        {
            this.SyncMapWithView();
        }

        private void OnPaletteMapScrolled(object sender, EventArgs e)
        {
            this.ctrlPaletteView.TopVisibleRow = this.ctrlPaletteMapSlider.TopVisibleLine;
        }

        private void OnBeforeSelectPalette(object sender, BeforeSelectPaletteEventArgs e)
        {
            // Yes saves and No drops the edits before the switch; Cancel keeps the current palette
            // selected.
            e.Cancel = this.CheckForPaletteSaving() == DecisionOnSaving.Cancelled;
        }

        private void OnAfterSelectPalette(object sender, AfterSelectPaletteEventArgs e)
        {
            this.LoadPalette(e.FileName, e.IsPaletteFixed);
        }

        private void OnPaletteColorEditing(object sender, EventArgs e)
        {
            // Editing the colour from the property grid asks the host for a colour just as the
            // Change button does.
            this.OnChangeColorButtonClick(sender, e);
        }

        private void OnPaletteColorPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // SelectedObject is a PaletteColorProperties here, since the grid holds one only while
            // the palette has colours.
            PaletteColorProperties properties = (PaletteColorProperties)this.propgridPaletteColor.SelectedObject;
            PaletteColor picked = this.ctrlPaletteView.PickedPaletteColor;
            // A rename is handled before a colour change; each grid edit changes one property, so
            // only one branch applies.
            if (properties.Name != picked.Name)
            {
                this.ctrlPaletteView.RenamePaletteColor(picked, properties.Name);
                this.SetModified();
            }
            else if (properties.PaletteColorProp.Color != picked.Color)
            {
                this.ChangePickedColor(properties.PaletteColorProp.Color);
            }
        }

        private void OnNewPaletteButtonClick(object sender, EventArgs e)
        {
            // Pending edits to the shown palette are resolved first because the new palette
            // replaces it.
            if (this.CheckForPaletteSaving() == DecisionOnSaving.Cancelled)
            {
                return;
            }

            // The browser has a user palettes node only if the folder was there when it listed.
            bool isUserFolderListed = Directory.Exists(this.ctrlPaletteBrowser.UserPalettesPath);
            // Creates the user folder if it is missing so that the save dialog can open in it.
            Directory.CreateDirectory(this.ctrlPaletteBrowser.UserPalettesPath);
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = this.ctrlPaletteBrowser.UserPalettesPath;
                dialog.DefaultExt = this.ctrlPaletteBrowser.PaletteFileExtension;
                dialog.Filter = LR.GetString("PaletteFilesFilter", this.ctrlPaletteBrowser.PaletteFileExtension);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                Palette palette = new Palette();
                palette.Name = Path.GetFileNameWithoutExtension(dialog.FileName);
                // The palette is saved at once so that the file exists before the browser lists
                // it.
                PaletteFile.Save(palette, dialog.FileName);
                if (!isUserFolderListed)
                {
                    // Relisting adds the user palettes node that was missing while the folder did
                    // not exist.
                    this.ctrlPaletteBrowser.LoadPaletteList();
                }
                this.ctrlPaletteBrowser.AddNewPaletteFile(Path.GetFullPath(dialog.FileName));
                // Shown as an editable user palette with no pending edits, under the full path
                // used for later saves.
                this.ShowPalette(palette, Path.GetFullPath(dialog.FileName), false);
            }
        }

        private void OnSavePaletteButtonClick(object sender, EventArgs e)
        {
            this.SavePalette();
        }

        private void OnDeletePaletteButtonClick(object sender, EventArgs e)
        {
            // Delete is enabled only for user palettes, so _paletteFileName is a file path here,
            // not the default caption.
            if (MessageBox.Show(
                this,
                LR.GetString("DeletePaletteQuestion", this.ctrlPaletteView.Palette.Name),
                Strings.Confirmation,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The file is deleted first, then its browser node; any unsaved edits are lost with
            // it.
            File.Delete(this._paletteFileName);
            this.ctrlPaletteBrowser.DeletePalette(this._paletteFileName);
            this.ctrlPaletteBrowser.SelectDefaultPalette();
            this.ShowPalette(PaletteFile.LoadSource(PaletteResources.Default_palette), Strings.DefaultPalette, true);
        }

        private void OnAddColorButtonClick(object sender, EventArgs e)
        {
            // Nothing is added here; the chosen colour comes back through
            // OnColorToAddToPalettePicked.
            if (this.PickingColorForPalette != null)
            {
                this.PickingColorForPalette(this, EventArgs.Empty);
            }
        }

        private void OnChangeColorButtonClick(object sender, EventArgs e)
        {
            if (this.ChangingPaletteColor != null)
            {
                this.ChangingPaletteColor(this, EventArgs.Empty);
            }
        }

        private void OnRemoveColorButtonClick(object sender, EventArgs e)
        {
            // Remove is enabled only when the palette has colours, so a colour is picked; it is
            // taken out of both the view's list and the map's list.
            PaletteColor picked = this.ctrlPaletteView.PickedPaletteColor;
            this.ctrlPaletteView.RemovePaletteColor(picked);
            this.ctrlPaletteMapSlider.RemovePaletteColor(picked);
            this.SyncMapWithView();
            this.SetModified();
        }

        /// <summary>
        /// Docked controls are laid out from the last added to the first. The tool strip takes the
        /// full top edge and the browser the left side below it. The property grid and reference
        /// box take the bottom of the rest, the map slider the right, and the grid view fills what
        /// remains. The map slider takes its line width and page height from the grid's columns and
        /// rows, so both scroll by the same lines.
        /// </summary>
        private void InitializeComponent()
        {
            this.ctrlPaletteBrowser = new PaletteBrowser();
            this.ctrlPaletteView = new PaletteView();
            this.ctrlPaletteMapSlider = new PaletteMapSlider();
            this.ctrlColorRefBox = new ColorReferenceBox();
            this.propgridPaletteColor = new PropertyGrid();
            this.toolStrip = new ToolStrip();
            this.btnNewPalette = new ToolStripButton(LR.GetString("NewPalette"), null, this.OnNewPaletteButtonClick);
            this.btnSavePalette = new ToolStripButton(LR.GetString("SavePalette"), null, this.OnSavePaletteButtonClick);
            this.btnDeletePalette = new ToolStripButton(LR.GetString("DeletePalette"), null, this.OnDeletePaletteButtonClick);
            this.btnAddColor = new ToolStripButton(LR.GetString("AddColorToPalette"), null, this.OnAddColorButtonClick);
            this.btnChangeColor = new ToolStripButton(LR.GetString("ChangePaletteColor"), null, this.OnChangeColorButtonClick);
            this.btnRemoveColor = new ToolStripButton(LR.GetString("RemovePaletteColor"), null, this.OnRemoveColorButtonClick);
            this.SuspendLayout();
            //
            // toolStrip
            //
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.btnNewPalette, this.btnSavePalette, this.btnDeletePalette, new ToolStripSeparator(),
                this.btnAddColor, this.btnChangeColor, this.btnRemoveColor });
            this.toolStrip.Dock = DockStyle.Top;
            //
            // ctrlPaletteBrowser
            //
            this.ctrlPaletteBrowser.Dock = DockStyle.Left;
            this.ctrlPaletteBrowser.Width = 150;
            this.ctrlPaletteBrowser.BeforeSelectPalette += this.OnBeforeSelectPalette;
            this.ctrlPaletteBrowser.AfterSelectPalette += this.OnAfterSelectPalette;
            //
            // ctrlColorRefBox
            //
            this.ctrlColorRefBox.Dock = DockStyle.Bottom;
            this.ctrlColorRefBox.Height = 64;
            //
            // propgridPaletteColor
            //
            this.propgridPaletteColor.Dock = DockStyle.Bottom;
            this.propgridPaletteColor.Height = 110;
            this.propgridPaletteColor.HelpVisible = false;
            this.propgridPaletteColor.ToolbarVisible = false;
            this.propgridPaletteColor.PropertyValueChanged += this.OnPaletteColorPropertyValueChanged;
            //
            // ctrlPaletteMapSlider
            //
            this.ctrlPaletteMapSlider.Dock = DockStyle.Right;
            this.ctrlPaletteMapSlider.Width = 20;
            this.ctrlPaletteMapSlider.ColorsPerLine = this.ctrlPaletteView.PaletteGridCols;
            this.ctrlPaletteMapSlider.LinesPerPage = this.ctrlPaletteView.PaletteGridRows;
            this.ctrlPaletteMapSlider.PaletteMapScrolled += this.OnPaletteMapScrolled;
            //
            // ctrlPaletteView
            //
            this.ctrlPaletteView.Dock = DockStyle.Fill;
            this.ctrlPaletteView.UserPickedPaletteColor += this.OnUserPickedPaletteColor;
            this.ctrlPaletteView.PaletteGridScrolled += this.OnPaletteGridScrolled;
            //
            // PalettesPage
            //
            this.Controls.Add(this.ctrlPaletteView);
            this.Controls.Add(this.ctrlPaletteMapSlider);
            this.Controls.Add(this.ctrlColorRefBox);
            this.Controls.Add(this.propgridPaletteColor);
            this.Controls.Add(this.ctrlPaletteBrowser);
            this.Controls.Add(this.toolStrip);
            this.Name = "PalettesPage";
            this.Size = new Size(470, 380);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
