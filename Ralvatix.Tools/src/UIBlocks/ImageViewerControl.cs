/*
 * Browses image files under a root folder. Each subfolder holding files gets an Expander whose
 * content is a ListView of 32x32 icons, stacked top-down in the flow panel, with a preview of the
 * selected file in the picture box below the splitter. Selecting an item renders the file to a
 * full-size bitmap, keeps it, and shows a scaled copy; resizing the picture box rescales from the
 * kept bitmap. Expanding one expander collapses the one expanded before it, tracked through
 * _currentExpanderIndex. Dragging a list item or the preview starts a copy drag whose payload is
 * the file path packed by ClipboardBoundObjectFactory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Imaging;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.Tools.UIBlocks

{
    public partial class ImageViewerControl : UserControl
    {
        /// <summary>
        /// Sorted folder paths; expanders are added in this order, so a folder's list index matches
        /// its expander's child index in the flow panel.
        /// </summary>
        private readonly List<string> _dirs = new List<string>();

        /// <summary>
        /// Full-size bitmap of the current selection, owned here and disposed when replaced; it is
        /// the source for every rescale.
        /// </summary>
        private Image _lastSelectedImage;

        private string _lastSelectedImagePath;
        /// <summary>
        /// Child index of the expander last expanded; stays -1 only when no folder was found.
        /// </summary>
        private int _currentExpanderIndex = -1;

        /// <summary>
        /// GetSubdirectories throws for an empty or missing path before anything is filled; the
        /// size and mouse handlers are attached only after the expanders exist.
        /// </summary>
        public ImageViewerControl(string path)
        {
            InitializeComponent();
            _dirs = GetSubdirectories(path);
            FillData(path);

            _splitContainer.SizeChanged += OnSplitContainerSizeChanged;
            _pictureBox.MouseDown += OnPictureBoxMouseDown;
        }

        #region Private methods.

        private void FillData(string path)
        {
            using (new AutoWaitCursor())
            {
                foreach (var dir in _dirs)
                {
                    var listView = CreateImageListView(dir);

                    // Strips the root and any separator after it, so with root "R" and folder "R\a\b" the
                    // header is "a\b".
                    var headerText = dir.Substring(path.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                    // Folder paths are unique, so IndexOf equals the loop position and only the
                    // first folder starts expanded.
                    var currentExpander = _dirs.IndexOf(dir);

                    var expanded = currentExpander == 0;

                    var expander = CreateExpander(headerText, expanded, listView);
                    // Matches the first expander, the only one created expanded.
                    _currentExpanderIndex = 0;
                    expander.StateChanged += OnExpanderStateChanged;
                    _flowLayoutPanel.Controls.Add(expander);
                }
            }
        }

        /// <summary>
        /// Collects files for the four patterns from this folder only, not its subfolders. Formats
        /// ImageRenderer supports are rendered through it, others are loaded as Bitmap, and each is
        /// stored in the ImageList under its full path as key.
        /// </summary>
        private ListView CreateImageListView(string dir)
        {
            var allFiles = new List<string>();
            var extensions = new[] { "*.emf", "*.wmf", "*.svg", "*.png" };
            foreach (var extension in extensions)
            {
                var files = Directory.GetFiles(dir, extension);
                allFiles.AddRange(files);
            }

            var imageList = new ImageList
            {
                ImageSize = new Size(32, 32),
                ColorDepth = ColorDepth.Depth32Bit
            };
            foreach (var file in allFiles)
            {
                var extension = Path.GetExtension(file);
                if (extension == null) continue;
                using (var image = ImageRenderer.HasSupportExtension(Path.GetExtension(file)) ? ImageRenderer.RenderToBitmap(file) : new Bitmap(file))
                {
                    // Adds a copy so the using block can dispose the source while the list keeps
                    // its own image.
                    imageList.Images.Add(file, new Bitmap(image));
                }
            }

            var listView = FillImagesListView(imageList);
            listView.Dock = DockStyle.Fill;

            var x = listView.Bounds.X;
            var y = listView.Bounds.Y;
            var width = listView.Bounds.Width;
            // Keeps position and width but fixes the height at 140; the Expander reads this height
            // as its content height, so an expanded block is the header plus 140.
            listView.Bounds = new Rectangle(x, y, width, 140);
            listView.SelectedIndexChanged += OnListViewSelectedIndexChanged;
            listView.ItemDrag += OnListViewItemDrag;
            return listView;
        }

        /// <summary>
        /// Searches recursively, leaves out the root itself, keeps only folders with at least one
        /// file directly inside, and sorts them, so a parent such as R\a precedes its child R\a\b.
        /// </summary>
        private List<string> GetSubdirectories(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentEmptyException();

            if (!Directory.Exists(path))
                throw new ArgumentException();

            //First we get all subdirectories recursively
            var dirs = Directory.GetDirectories(path, "*", SearchOption.AllDirectories).ToList();

            //Lets clear all 0-lenght dirs
            var nonEmptyDirs = dirs.Where(folder => Directory.GetFiles(folder).Any()).ToList();

            //Simple sorting
            nonEmptyDirs.Sort();

            return nonEmptyDirs;
        }

        private Expander CreateExpander(string headerText, bool expanded, Control content)
        {
            var expander = new Expander(headerText, expanded, content);
            // Sets this viewer's AutoSizeMode, not the expander's, letting the auto-sized viewer
            // shrink as well as grow with its contents.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            return expander;
        }

        /// <summary>
        /// Item i shows image i; ImageKey holds the full file path, which the selection and drag
        /// handlers read back, while Text shows only the file name.
        /// </summary>
        private ListView FillImagesListView(ImageList imageList)
        {
            var listView = new ListView
            {
                View = View.LargeIcon,
                LargeImageList = imageList
            };

            for (var i = 0; i < imageList.Images.Count; i++)
            {
                var key = imageList.Images.Keys[i];
                var item = new ListViewItem
                {
                    ImageIndex = i,
                    Text = Path.GetFileName(key),
                    ImageKey = key,
                };
                listView.Items.Add(item);
            }

            return listView;
        }

        private void OnPictureBoxMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            if (_pictureBox.Image == null)
                return;

            // Tag holds the file path set by UpdatePictureBoxImage.
            var path = _pictureBox.Image.Tag.ToString();

            //Inserting image
            var pathBinded = new ClipboardBoundText(path);
            var data = new ClipboardBoundObjectCollection
            {
                pathBinded,
            };
            DoDragDrop(ClipboardBoundObjectFactory.Pack(data), DragDropEffects.Copy);
        }

        /// <summary>
        /// Uses the focused item, renders the file again from disk, and disposes the previous
        /// full-size bitmap only after the picture box shows the new one.
        /// </summary>
        private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!(sender is ListView)) return;

            var lv = sender as ListView;
            if (lv.FocusedItem == null) return;

            var tag = lv.FocusedItem.ImageKey;
            var image = ImageRenderer.HasSupportExtension(Path.GetExtension(tag)) ? ImageRenderer.RenderToBitmap(tag) : new Bitmap(tag);

            var previousImage = _lastSelectedImage;
            _lastSelectedImage = image;
            _lastSelectedImagePath = tag;

            UpdatePictureBoxImage(image, tag);
            if (previousImage != null)
                previousImage.Dispose();
        }

        /// <summary>
        /// Scales by the smaller of the width and height ratios, and only when the image exceeds
        /// the box in some dimension, so it is never enlarged. Example: 400x200 into 150x50 gives
        /// ratios 0.375 and 0.25, so k = 0.25 and the thumbnail is 100x50.
        /// </summary>
        private void UpdatePictureBoxImage(Image image, string path)
        {
            var k = 1.0;

            if (image.Width > _pictureBox.Width || image.Height > _pictureBox.Height)
            {
                k = _pictureBox.Width / (double)image.Width < _pictureBox.Height / (double)image.Height ? _pictureBox.Width / (double)image.Width : _pictureBox.Height / (double)image.Height;
            }
            var previousThumbnail = _pictureBox.Image;
            _pictureBox.Image = image.GetThumbnailImage(
                (int)(image.Width * k),
                (int)(image.Height * k),
                () => false,
                IntPtr.Zero);
            _pictureBox.Image.Tag = path;
            // The old thumbnail is disposed only after the new one is assigned, so the box never
            // holds a disposed image.
            if (previousThumbnail != null)
                previousThumbnail.Dispose();
        }

        private void OnListViewItemDrag(object sender, ItemDragEventArgs e)
        {
            //Allow drag with left mouse button only
            if (e.Button != MouseButtons.Left)
                return;

            //Allow drag may be started only within listView itself
            if (!(sender is ListView))
                return;

            var lv = sender as ListView;
            // The dragged item is taken from FocusedItem rather than from the event's Item.
            var tag = lv.FocusedItem.ImageKey;

            var pathBinded = new ClipboardBoundText(tag);
            var data = new ClipboardBoundObjectCollection
            {
                pathBinded,
            };
            DoDragDrop(ClipboardBoundObjectFactory.Pack(data), DragDropEffects.Copy);
        }

        /// <summary>
        /// Clears the preview on every state change; on an expand it records the new index and
        /// collapses the expander recorded before it. Example: with 0 open, expanding 2 stores 2
        /// and collapses 0, whose own StateChanged then re-enters here with Expanded false and only
        /// clears the picture.
        /// </summary>
        private void OnExpanderStateChanged(object sender, EventArgs e)
        {
            if (!(sender is Expander)) return;

            _pictureBox.Image = null;

            var exp = sender as Expander;
            if (exp.Expanded)
            {
                var oldCollapsedIndex = _currentExpanderIndex;
                _currentExpanderIndex = _flowLayoutPanel.Controls.GetChildIndex(exp);

                if (oldCollapsedIndex == -1) return;
                // Re-expanding the expander recorded last skips the collapse, because a user
                // collapse does not reset the index.
                if (oldCollapsedIndex == _currentExpanderIndex) return;

                var expControl = _flowLayoutPanel.Controls[oldCollapsedIndex] as Expander;
                if (expControl != null)
                    expControl.Collapse();
            }
        }

        public void OnSplitContainerSizeChanged(object sender, EventArgs e)
        {
            foreach (Control c in _flowLayoutPanel.Controls)
            {
                // Leaves a wider inset while the flow panel's vertical scroll bar is visible.
                c.Width = _flowLayoutPanel.VerticalScroll.Visible == true ?
                    _flowLayoutPanel.Width - 23 :
                    _flowLayoutPanel.Width - 6;
            }
        }

        #endregion

        private void OnPictureBoxSizeChanged(object sender,
                                           EventArgs e)
        {
            if (!(sender is PictureBox)) return;

            if (_lastSelectedImage == null || string.IsNullOrEmpty(_lastSelectedImagePath)) return;

            // Rescales from the kept full-size bitmap rather than from the current thumbnail, so
            // shrinking and then growing does not lose detail.
            UpdatePictureBoxImage(_lastSelectedImage, _lastSelectedImagePath);
        }
    }
}
