/*
 * Section control for a report header or footer that can be flagged hidden. While it is hidden,
 * its Height, Width and Size report zero or Size.Empty, but the underlying control keeps its real
 * size. These members hide the base ones with new rather than overriding them, so only callers
 * typed as this class see the zeros.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.Controls
{
    internal class ReportHeaderFooterControl : ReportSectionControl
    {
        private bool m_hidden;

        public ReportHeaderFooterControl(ReportControl owner) : base(owner)
        {
        }

        internal bool Hidden
        {
            get { return m_hidden; }
            set { m_hidden = value; }
        }

        public new int Height
        {
            get
            {
                if (Hidden)
                {
                    return 0;
                }
                return base.Height;
            }
            // Height cannot be assigned through this type, whether hidden or not, while Size still
            // passes through to the base control.
            set { throw new NotSupportedException("ReportSectionHeight"); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new Size Size
        {
            get
            {
                if (Hidden)
                {
                    return Size.Empty;
                }
                return base.Size;
            }
            set { base.Size = value; }
        }

        public new int Width
        {
            get
            {
                if (Hidden)
                {
                    return 0;
                }
                return base.Width;
            }
            set { throw new NotSupportedException("ReportSectionWidth"); }
        }
    }
}
