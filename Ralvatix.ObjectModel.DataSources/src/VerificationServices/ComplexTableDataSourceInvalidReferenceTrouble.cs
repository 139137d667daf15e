/*
 * A trouble for one broken locator in a column of a ComplexDataSource, with a fix that lets the
 * user pick a replacement locator in an editor dialog. If the owner, the tree context or the
 * locator itself is gone, Fix marks the trouble fixed without asking, because there is nothing
 * left to repair. Accepting the dialog writes the new locator into the same array slot; cancelling
 * leaves the trouble open.
 */
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Trees;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.ObjectModel.Binding.Design;

namespace Ralvatix.ObjectModel.DataSources.VerificationServices
{
    internal class ComplexTableDataSourceInvalidReferenceTrouble: Trouble
    {
        readonly ComplexDataSource m_dataSource;
        readonly ColumnSettings m_settings;
        readonly AttributeDescriptorLocator m_locator;

        public ComplexTableDataSourceInvalidReferenceTrouble(ComplexDataSource dataSource, ColumnSettings settings, AttributeDescriptorLocator locator, string details):
            base(Strings.TroubleComplexTableInvalidReference, Strings.TroubleComplexTableInvalidReferenceDescription, details)
        {
            m_dataSource = dataSource;
            m_settings = settings;
            m_locator = locator;
        }

        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }

        public override void Fix()
        {
            if(m_dataSource.Owner == null)
            {
                IsFixed = true;
                return;
            }
            object context = m_dataSource.Owner.GetService(typeof(IObjectProvider));
            // The fix needs an object-tree context for the locator editor; without one the trouble
            // is closed instead of left open.
            if(Locator.AdjustContext(typeof(ObjectTreeNode), context, false) == null)
            {
                IsFixed = true;
                return;
            }

            int i = 0;
            for(; i < m_settings.Locators.Length; i++)
            {
                // The slot is matched with ==, so the search finds the same locator object that
                // this trouble was created with.
                if(m_settings.Locators[i] == m_locator)
                {
                    break;
                }
            }

            // If the locator has already been removed from the column, the trouble is treated as
            // resolved.
            if(i == m_settings.Locators.Length)
            {
                IsFixed = true;
                return;
            }

            using(var editor = new AttributeDescriptorLocatorEditorForm(m_locator, context))
            {
                if(editor.ShowDialog() == DialogResult.OK)
                {
                    IsFixed = true;
                    // The replacement is written into the existing Locators array in place, so the
                    // column settings object itself is not replaced.
                    m_settings.Locators[i] = editor.AttributeDescriptorLocator;
                }
            }            
        }
    }
}
