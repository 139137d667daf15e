/*
 * Prints a mnemoscheme on a single page. OnPrintPage fits the scheme's size into the page margins
 * while keeping its aspect ratio, and centres it on the whole sheet. It then draws the scheme
 * through a translated and scaled Graphics, with or without its background, and undoes the
 * transform. If enabled, it finally writes a footer with the date, time and document name. Both
 * flags are read on each page, so they must be set before printing starts.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Printing
{
    internal class MnemoschemePrintDocument : PrintDocument
    {
        private Mnemoscheme m_mnemoscheme;
        private bool m_isPrintFooter;
        private bool m_isBackGroundDraw;
        private const float FontSize = 10f;
        private const string FontFamilyName = "Verdana";

        /// <summary>
        /// Both arguments are checked before any state is set. The path becomes DocumentName, which
        /// the footer prints.
        /// </summary>
        public MnemoschemePrintDocument(Mnemoscheme mnemoscheme, string fullPath)
        {
            Constraints.CheckNotNullOrEmpty(fullPath, "fullPath");
            Constraints.CheckNotNull(mnemoscheme, "mnemoscheme");

            DocumentName = fullPath;
            m_mnemoscheme = mnemoscheme;
        }

        public bool IsBackGroundDraw
        {
            get { return m_isBackGroundDraw; }
            set { m_isBackGroundDraw = value; }
        }

        public bool IsPrintFooter
        {
            get { return m_isPrintFooter; }
            set { m_isPrintFooter = value; }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Graphics gr = e.Graphics;

            // Only one page is ever produced, whatever the scheme's size.
            e.HasMorePages = false;
            e.Cancel = false;

            //	Поля страницы.
            float width = m_mnemoscheme.Width;
            float height = m_mnemoscheme.Height;
            float maxIntWidth = e.MarginBounds.Width;
            float maxIntHeight = e.MarginBounds.Height;
            float maxPrintWidth = e.PageBounds.Width;
            float maxPrintHeight = e.PageBounds.Height;

            // When the scheme fits both margins or exceeds both, its larger side is scaled to the
            // matching margin, e.g. 400x300 in 650x900 margins becomes 650x487.5. The other side
            // may still overflow, and the next two checks correct that.
            if ((width <= maxIntWidth && height <= maxIntHeight) ||
                (width > maxIntWidth && height > maxIntHeight))
            {
                if (width < height)
                {
                    var a = height;
                    height = maxIntHeight;
                    width = (float) (width*height/a);
                }
                else
                {
                    var a = width;
                    width = maxIntWidth;
                    height = (float) (height*width/a);
                }
            }

            if (width > maxIntWidth && height <= maxIntHeight)
            {
                var a = width;
                width = maxIntWidth;
                height = (float) (height*width/a);
            }

            // This runs after the width branch, so it also catches a height pushed past the margin
            // by an earlier step: 400x300 in 650x400 margins first becomes 650x487.5, then
            // 533.3x400 here.
            if (width <= maxIntWidth && height > maxIntHeight)
            {
                var a = height;
                height = maxIntHeight;
                width = (float) (width*height/a);
            }

            // Centring uses PageBounds, not MarginBounds, so the scheme sits in the middle of the
            // whole sheet.
            float xPos = (float) (maxPrintWidth/2d - width/2d);
            float yPos = (float) (maxPrintHeight/2d - height/2d);
            //	Коэффициент масштабирования.
            float gWidth = width/m_mnemoscheme.Width;
            float gHeight = height/m_mnemoscheme.Height;

            // The translation is applied before the scale, so drawing in scheme units lands at the
            // centred offset. The clip region below uses those same units.
            gr.TranslateTransform(xPos, yPos);
            gr.ScaleTransform(gWidth, gHeight);

            using (var region = new Region(new RectangleF(0f, 0f, m_mnemoscheme.Width,
                                                          m_mnemoscheme.Height)))
            {
                if (m_isBackGroundDraw)
                {
                    m_mnemoscheme.DrawWithBackground(gr, region, gWidth, gHeight);
                }
                else
                {
                    m_mnemoscheme.DrawWithoutBackGround(gr, region);
                }
            }

            // The scale and then the translation are undone in reverse order, so the footer is
            // drawn in unscaled units at the top-left.
            gr.ScaleTransform(1f/gWidth, 1f/gHeight);
            gr.TranslateTransform(-xPos, -yPos);

            if (m_isPrintFooter)
            {
                using (var font = FontHelper.CreateFont(FontFamilyName, FontSize))
                {
                    gr.DrawString(string.Format("{0}:{1} - {2}", DateTime.Now.ToShortDateString(),
                                                DateTime.Now.ToShortTimeString(), DocumentName),
                                  font, Brushes.Black, 0f, 0f);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_mnemoscheme = null;
            }
            base.Dispose(disposing);
        }
    }
}
