/*
 * A bordered user control that stacks a clickable header strip above a supplied content control
 * and changes its own height to show or hide that content. The constructor records the content's
 * height once, builds the header label, adds both as children and sizes the control. Expand and
 * Collapse raise StateChanging, which a handler can cancel, then flip Expanded and the content's
 * visibility, resize, and raise StateChanged. The header label listens to StateChanged to swap its
 * image and calls Toggle when clicked, so a click takes the same path as a call from code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    public class Expander : UserControl
    {
        private Control _content;

        private Control _header;

        /// <summary>
        /// Content height as passed to the constructor. Expand restores it and SetSize adds it, so
        /// later changes to the content's own Height are not followed.
        /// </summary>
        private int _contentHeight;

        private IContainer components;

        public bool Expanded { get; private set; }

        public string HeaderText { get; set; }

        public Control Header
        {
            get { return _header; }
            set
            {
                if (_header != null)
                    Controls.Remove(_header);

                if (_header == value)
                    return;

                _header = value;
                Controls.Add(_header);
                // Index 1 when another child is present, else 0; the Content setter then puts the
                // content at index 0, so the content ends first in Controls and the header second.
                Controls.SetChildIndex(_header, Controls.Count > 1 ? 1 : 0);
            }
        }

        public Control Content
        {
            get { return _content; }
            set
            {
                if (_content != null)
                    Controls.Remove(_content);

                if (_content == value)
                    return;

                _content = value;

                Controls.Add(_content);
                Controls.SetChildIndex(_content, 0);
            }
        }

        public event EventHandler StateChanged;
        public event CancelEventHandler StateChanging;

        /// <summary>
        /// Order matters here: content.Height is read before anything else, and the header must
        /// exist before CreateContent, which places the content at Header.Height; a null content
        /// throws on the first line.
        /// </summary>
        public Expander(string headerText, bool expanded, Control content)
        {
            InitializeComponent();

            _contentHeight = content.Height;

            HeaderText = headerText;
            Expanded = expanded;

            Header = CreateHeader(headerText, expanded);
            Content = CreateContent(content, expanded);

            SetSize();

            Left = 10;
            Margin = new Padding(3, 2, 3, 2);
            BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// No-op when already expanded; a StateChanging handler that sets Cancel stops it before
        /// any state changes, and StateChanged is raised with null event args.
        /// </summary>
        public void Expand()
        {
            if (Expanded) return;

            if (StateChanging != null)
            {
                var args = new CancelEventArgs();
                StateChanging.Invoke(this, args);
                if (args.Cancel) return;
            }

            Expanded = true;
            Content.Visible = true;
            // Restores the stored height so SetSize and the visible content agree even if the
            // content was resized while hidden.
            Content.Height = _contentHeight;
            SetSize();
            if (StateChanged != null)
            {
                StateChanged.Invoke(this, null);
            }
        }

        public void Collapse()
        {
            if (!Expanded) return;

            if (StateChanging != null)
            {
                var args = new CancelEventArgs();
                StateChanging.Invoke(this, args);
                if (args.Cancel) return;
            }

            // The content is only hidden and keeps its Height; SetSize leaves it out of the total.
            Expanded = false;
            Content.Visible = false;
            SetSize();
            if (StateChanged != null)
            {
                StateChanged.Invoke(this, null);
            }
        }

        public void Toggle()
        {
            if (Expanded)
                Collapse();
            else
                Expand();
        }

        #region Private methods.

        private Control CreateContent(Control content, bool expanded)
        {
            content.Visible = expanded;
            content.Top = Header.Height;
            return content;
        }

        /// <summary>
        /// Builds a 20-pixel label docked to the top that shows the collapse bitmap while expanded
        /// and the expand bitmap while collapsed.
        /// </summary>
        private Control CreateHeader(string headerText, bool expanded)
        {
            var collapseImage = Resources.LR.GetBitmap("Collapse.png");
            var expandImage = Resources.LR.GetBitmap("Expand.png");

            Label headerLabel = new Label
            {
                Text = headerText,
                AutoSize = false,
                Height = 20,
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = SystemColors.InactiveCaption,
                Image = expanded ? collapseImage : expandImage,
                ImageAlign = ContentAlignment.MiddleRight,
                Dock = DockStyle.Top,
            };
            
            // Subscribed during construction, before any outside handler, so the image is already
            // updated when later StateChanged handlers run.
            StateChanged += (s, e) => headerLabel.Image = Expanded ? collapseImage : expandImage;

            headerLabel.Click += (s, e) => Toggle();

            return headerLabel;
        }

        /// <summary>
        /// Height is the header height plus the stored content height when expanded; width is kept.
        /// Example: header 20 and content 140 give 160 expanded and 20 collapsed.
        /// </summary>
        private void SetSize()
        {
            var height = 0;
            if (Header != null)
            {
                height += Header.Height;
            }
            if (Expanded && Content != null)
            {
                height += _contentHeight;
            }

            Size = new Size(Width, height);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
