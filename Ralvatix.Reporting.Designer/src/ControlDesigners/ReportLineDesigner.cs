/*
 * Lets a line item be placed and rotated at design time, keeping only two of its selection glyphs
 * and choosing its orientation from the first shape drawn.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.Resources;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
    internal class ReportLineDesigner : ControlDesigner
    {
        /// <summary>
        /// An empty base collection, as for an unselected line, is returned unchanged. Otherwise
        /// two base glyphs are kept by position: entries 6 and 7 for a horizontal line, and entries
        /// 3 and 0 for a vertical one.
        /// </summary>
        public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
        {
            GlyphCollection glyphs = base.GetGlyphs(selectionType);
            if (glyphs.Count > 0)
            {
                var glyphCollection = new GlyphCollection();
                if (((ReportLine) Control).Orientation == LineOrientation.Horizontal)
                {
                    glyphCollection.Add(glyphs[6]);
                    glyphCollection.Add(glyphs[7]);
                }
                else
                {
                    glyphCollection.Add(glyphs[3]);
                    glyphCollection.Add(glyphs[0]);
                }

                return glyphCollection;
            }

            return glyphs;
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                // A new collection holding a single Rotate verb is built on each read.
                var result = new DesignerVerbCollection {new DesignerVerb(Strings.Rotate, (sender, args) => ((ReportLine) Control).Rotate())};
                return result;
            }
        }

        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
            ReportLine line = (ReportLine) Control;
            if (line.Height < line.Width)
            {
                line.Height = 18;
                line.Orientation = LineOrientation.Horizontal;
            }
            else
            {
                line.Width = 18;
                line.Orientation = LineOrientation.Vertical;
            }
        }
    }
}
