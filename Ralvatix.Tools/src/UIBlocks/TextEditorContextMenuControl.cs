/*
 * Builds a text-editor context menu of Undo, Redo, Cut, Copy, Paste, Select All and Font items,
 * with separators between groups. The constructor stores the feature flags, creates every item and
 * then calls InitContextMenuStrip, which adds the items in a fixed order and applies the image and
 * shortcut settings. Icons are loaded into an image list in the same order as the menu items, so
 * both orders must stay in step. Each time the menu opens, OnOpening uses the flags to show or
 * hide Undo, Redo and Font and their separators.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    public class TextEditorContextMenuControl : ContextMenuStrip
	{
		#region Fields members
		/// <summary>
		/// Created only when ImageShowing is true; otherwise it stays null and is never read.
		/// </summary>
		private ImageList m_MenuImageList;

		/// <summary>
		/// The first separator follows Undo/Redo, the second precedes Select All, and the third
		/// precedes Font.
		/// </summary>
		public ToolStripSeparator m_separatorMenuItem1;
        public ToolStripSeparator m_separatorMenuItem2;
        public ToolStripSeparator m_separatorMenuItem3;

        /// <summary>
        /// Created by InitializeComponent; it owns the image list and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion Fields members

        #region Properties

        [System.ComponentModel.Browsable(false)]
        public bool UndoSupport { get; private set; }

        [System.ComponentModel.Browsable(false)]
        public bool RedoSupport { get; private set; }

        [System.ComponentModel.Browsable(false)]
        public bool FontSupport { get; private set; }

        [System.ComponentModel.Browsable(false)]
        public bool ImageShowing { get; private set; }

        [System.ComponentModel.Browsable(false)]
        public bool ShortcutKeysShowing { get; private set; }

        public ToolStripMenuItem UndoMenuItem { get; private set; }
        public ToolStripMenuItem RedoMenuItem { get; private set; }
        public ToolStripMenuItem CutMenuItem { get; private set; }
        public ToolStripMenuItem CopyMenuItem { get; private set; }
        public ToolStripMenuItem PasteMenuItem { get; private set; }
        public ToolStripMenuItem SelectallMenuItem { get; private set; }
        public ToolStripMenuItem FontMenuItem { get; private set; }        
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TextEditorContextMenuControl"/> class.
        /// </summary>
		public TextEditorContextMenuControl() : this(false, false, false, false, false)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TextEditorContextMenuControl"/> class.
        /// </summary>
        /// <param name="IsUndoNeeded">if set to <c>true</c> [is undo needed].</param>
        /// <param name="IsRedoNeeded">if set to <c>true</c> [is redo needed].</param>
        /// <param name="IsFontNeeded">if set to <c>true</c> [is font needed].</param>
        /// <param name="IsImageShow">if set to <c>true</c> [is image show].</param>
        /// <param name="IsShortcutKeysShow">if set to <c>true</c> [is shortcut keys show].</param>
        public TextEditorContextMenuControl(bool IsUndoNeeded, bool IsRedoNeeded, bool IsFontNeeded, bool IsImageShow, bool IsShortcutKeysShow)
		{
			// Must run first because InitContextMenuStrip passes this container to the ImageList
			// constructor.
			InitializeComponent();

            // The flags are set before the items are built because InitContextMenuStrip reads
            // ImageShowing and ShortcutKeysShowing.
            UndoSupport = IsUndoNeeded;
            RedoSupport = IsRedoNeeded;
            FontSupport = IsFontNeeded;
            ImageShowing = IsImageShow;
            ShortcutKeysShowing = IsShortcutKeysShow;

			UndoMenuItem = new ToolStripMenuItem(Resources.Strings.UndoToolTip);
			RedoMenuItem = new ToolStripMenuItem(Resources.Strings.RedoToolTip);
            m_separatorMenuItem1 = new ToolStripSeparator();
            CutMenuItem = new ToolStripMenuItem(Resources.Strings.CutToolTip);
            CopyMenuItem = new ToolStripMenuItem(Resources.Strings.CopyToolTip);
            PasteMenuItem = new ToolStripMenuItem(Resources.Strings.PasteToolTip);
            m_separatorMenuItem2 = new ToolStripSeparator();
            SelectallMenuItem = new ToolStripMenuItem(Resources.Strings.SelectAllToolTip);
            m_separatorMenuItem3 = new ToolStripSeparator();
            FontMenuItem = new ToolStripMenuItem(Resources.Strings.FontToolTip);

			// Runs last, once every item and separator it adds to Items exists.
			InitContextMenuStrip();
		}
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Initializes the image list.
        /// </summary>
		private void InitImageList()
		{
			// The icon order must match the order of the non-separator items in Items, because
			// InitContextMenuStrip assigns images by a running index: Undo gets 0, Redo 1, Cut 2,
			// and so on up to Font at 6.
			m_MenuImageList.Images.Add(Resources.LR.GetIcon("Undo.ico"));
			m_MenuImageList.Images.Add(Resources.LR.GetIcon("Redo.ico"));
            m_MenuImageList.Images.Add(Resources.LR.GetIcon("Cut.ico"));
            m_MenuImageList.Images.Add(Resources.LR.GetIcon("Copy.ico"));
            m_MenuImageList.Images.Add(Resources.LR.GetIcon("Paste.ico"));
            m_MenuImageList.Images.Add(Resources.LR.GetIcon("SelectAll.ico"));
            m_MenuImageList.Images.Add(Resources.LR.GetIcon("Font.ico"));
		}

        /// <summary>
        /// Initializes the context menu strip.
        /// </summary>
		private void InitContextMenuStrip()
		{
			if(ImageShowing)
			{
				m_MenuImageList = new ImageList(components);
				InitImageList();
			}

			// This order fixes both the on-screen layout and which icon each item receives.
			Items.AddRange(new ToolStripItem[] { UndoMenuItem, 
                RedoMenuItem,
                m_separatorMenuItem1,
                CutMenuItem,
                CopyMenuItem,
                PasteMenuItem,
                m_separatorMenuItem2,
                SelectallMenuItem,
                m_separatorMenuItem3,
                FontMenuItem});

			ShowImageMargin = ImageShowing;

			// Counts only menu items, so separators use no icons; for example, Cut is the fourth
			// entry in Items but receives image 2.
			int i = 0;

			foreach (object o in Items)
			{
				if(o is ToolStripSeparator)continue;

				var element = o as ToolStripMenuItem;

			    if (element == null) continue;

			    element.ShowShortcutKeys = ShortcutKeysShowing;

			    if (ImageShowing)
			    {
			        ((ToolStripMenuItem) o).DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			        // The index advances only when images are shown, so it follows the seven-entry
			        // image list exactly.
			        element.Image = m_MenuImageList.Images[i++];						
			    }
			    else
			        element.DisplayStyle = ToolStripItemDisplayStyle.Text;
			}
		}

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.ContextMenuStrip.Opening"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
		{
			// These settings are reapplied on every opening, so the flags decide what appears each
			// time; hidden items are also disabled.
			UndoMenuItem.Enabled = UndoMenuItem.Visible = UndoSupport;
			RedoMenuItem.Enabled = RedoMenuItem.Visible = RedoSupport;
            // Separator 1 stays visible if either Undo or Redo is shown, so Cut never sits below a
            // separator with nothing above it. Separator 2 is never touched here.
            m_separatorMenuItem1.Visible = UndoSupport || RedoSupport;
            FontMenuItem.Enabled = FontMenuItem.Visible = FontSupport;
            // Separator 3 appears only together with the Font item.
            m_separatorMenuItem3.Visible = FontSupport;

			base.OnOpening(e);
		}

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
		{
			// Disposing the container also disposes the image list that was created inside it.
			if(disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

        /// <summary>
        /// Creates the component container.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion Methods
    }
}
