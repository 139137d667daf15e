using System;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Controls;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize
{
    public partial class ColorCustomizeDialog : Form
    {
        #region Private Constants and Members

        /// <summary>
        /// Set when the code itself moves to the palettes tab after a color is picked. Selecting
        /// clears it and skips the nearest-color pick for that one switch.
        /// </summary>
        private bool fPalettesPagePrgmSwitching;
        
        // Processing of Help button and F1:
        private HelpProvider helpProvider1;
        /// <summary>
        /// The same topic serves F1 through the HelpProvider and the Help button.
        /// </summary>
        private const string HelpTopicId = "propertyColor";
        #endregion

        public ColorX ColorX
        {
            get
            {
                System.Drawing.Color aColor;
                if (tabColorPicker.SelectedTab == tabpgColorTuning)
                    aColor = ctrlColorTuningPage.Color;
                else
                {
                    aColor = ctrlPalettesPage.Color;
                    // With no palette color selected, the tuning page color is returned, so the
                    // result always comes from one of the pages.
                    if (aColor == System.Drawing.Color.Empty)
                    {
                        // If there is no palette color, then use the color from the tuning page
                        aColor = ctrlColorTuningPage.Color;
                    }
                }
                return new ColorX(aColor);
            }
            set
            {
                // Form is opening to pick a color.  May need to change it
                ctrlPalettesPage.OldColor = value.Color;
                // The palettes page keeps the incoming color as OldColor, while the tuning page
                // starts editing from it.
                ctrlColorTuningPage.Color = value.Color;
            }
        }

        public ColorCustomizeDialog()
        {
            InitializeComponent();

            // Connect Controls
            this.ctrlPalettesPage.PickingColorForPalette += new EventHandler(this.OnColorForPalettePicking);
            // Pass through the adding of a new color
            this.ctrlPalettesPage.PickingColorForPalette += new EventHandler(this.ctrlColorTuningPage.OnPickingColorForPalette);
            // Pass through changing the palette color
            this.ctrlPalettesPage.ChangingPaletteColor += new EventHandler(this.OnColorForPalettePicking);
            this.ctrlPalettesPage.ChangingPaletteColor += new EventHandler(this.ctrlColorTuningPage.OnChangingPaletteColor);
            
            // Handlers run in the order they were added, so the dialog switches tabs before the
            // other page handles the event. The picking events above follow the same order.
            this.ctrlColorTuningPage.ColorToAddToPalettePicked += new ColorChangedEventHandler(this.OnColorForPalettePicked);
            this.ctrlColorTuningPage.ColorToAddToPalettePicked += new ColorChangedEventHandler(this.ctrlPalettesPage.OnColorToAddToPalettePicked);
            this.ctrlColorTuningPage.ColorToChangePalettePicked += new ColorChangedEventHandler(this.OnColorForPalettePicked);
            this.ctrlColorTuningPage.ColorToChangePalettePicked += new ColorChangedEventHandler(this.ctrlPalettesPage.OnColorToChangePalettePicked);

            // Bind the HelpProvider object with the form
            HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, HelpTopicId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (ctrlColorTuningPage != null)
                {
                    ctrlColorTuningPage.Dispose();
                }
                if (ctrlPalettesPage != null)
                {
                    ctrlPalettesPage.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// When a new color is being picked, force the use of the tuning page so the color
        /// can be modified
        /// </summary>
        private void OnColorForPalettePicking(object sender, EventArgs e)
        {
            this.tabColorPicker.SelectedTab = this.tabpgColorTuning;
        }


        private void OnColorForPalettePicked(object sender, ColorChangedEventArgs e)
        {
            // Move to the palettes page
            fPalettesPagePrgmSwitching = true;
            this.tabColorPicker.SelectedTab = this.tabpgPalettes;
        }


        private void tabColorPicker_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Selecting runs before the new page shows, so the tuning page gets the palette's
            // changeability and color first.
            if (e.TabPage == this.tabpgColorTuning)
            {
                this.ctrlColorTuningPage.EnableAddToPaletteButton(this.ctrlPalettesPage.IsPaletteChangeable);
            }
            if (e.TabPage == this.tabpgColorTuning)
            {
                // An empty palette color leaves the tuning page unchanged.
                if (!this.ctrlPalettesPage.Color.IsEmpty)
                {
                    this.ctrlColorTuningPage.PickOutCurrentColor((MultiColor)this.ctrlPalettesPage.Color);
                }
            }
            else if (e.TabPage == this.tabpgPalettes)
            {
                if (fPalettesPagePrgmSwitching)
                {
                    fPalettesPagePrgmSwitching = false;
                    return;
                }
                // A user switch moves the palette selection to the color nearest the tuned one.
                this.ctrlPalettesPage.PickOutNearestPaletteColor((MultiColor)this.ctrlColorTuningPage.Color);
            }
        }

        private void tabColorPicker_Deselected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == this.tabpgColorTuning)
            {
                this.ctrlColorTuningPage.HideChangePaletteColorButton();
            }
        }


        /// <summary>
        /// Confirm whether there are pending changes in the palette list
        /// </summary>
        private void ColorCustomizeDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any decision other than Cancelled lets the close go on, whether it came from OK,
            // Cancel or the close box.
            if (this.ctrlPalettesPage.CheckForPaletteSaving() == PalettesPage.DecisionOnSaving.Cancelled)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The user pressed the help button, and show the help for this form
        /// </summary>
        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }
    }   
}
