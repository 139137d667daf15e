/*
 * Turns a clipboard-style target holding a tag into a report data source. GetTagDescriptor takes
 * the first TagDescriptor in the target whose preferred path type is supported. CreateDataSources
 * then asks for attributes in a modal form and returns one TagAttributeDataSource named after the
 * tag. It returns an empty array when no tag is found, the dialog is not confirmed or no attribute
 * is chosen. IsValidDataSourceTarget uses the same lookup, so it accepts just the targets in which
 * CreateDataSources can find a tag.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Reporting.Core.Model;

namespace Ralvatix.ObjectModel.DataSources
{
	internal class TagAttributesDataSourceFactory : ReportDataSourceFactory
	{
		public override ReportDataSource[] CreateDataSources(object dataSourceTarget, object context)
		{
			TagDescriptor tag = GetTagDescriptor(dataSourceTarget, context);
            if (tag != null)
            {
                using (AttributeDataSourceQuickWizardForm form = new AttributeDataSourceQuickWizardForm(tag))
                {
                    if (form.ShowDialog() == DialogResult.OK && form.SelectedAttributes.Length > 0)
                    {
                        // The locator uses the same preferred path type that GetTagDescriptor
                        // already checked for this tag and context.
                        TagDescriptorLocator locator = TagDescriptorLocator.Load(tag, context, TagDescriptorLocator.GetPreferredPathType(tag, context));
                        return new ReportDataSource[]{new TagAttributeDataSource(tag.Name, locator, form.SelectedAttributes)};
                    }
                }
            }
            return new ReportDataSource[0];
		}

        protected override bool IsValidDataSourceTarget(object dataSourceTarget, object context)
        {
            TagDescriptor tag = GetTagDescriptor(dataSourceTarget, context);
            return tag != null;
        }

        /// <summary>
        /// Accepts a ClipboardBoundObjectCollection directly or unpacks one from an IDataObject;
        /// any other target yields null.
        /// </summary>
        private static TagDescriptor GetTagDescriptor(object dataSourceTarget, object context)
        {
            // Check to see if it's a list, like the physical tree's ClipboardBoundObjectCollection, or a IDataObject (which is satisfied by the virtual tag tree).
            System.Collections.IList list = dataSourceTarget as ClipboardBoundObjectCollection;
            if (list == null)
            {
                System.Windows.Forms.IDataObject dataObject = dataSourceTarget as System.Windows.Forms.IDataObject;
                if (dataObject != null)
                {
                    list = ClipboardBoundObjectFactory.Unpack(dataObject);
                }
            }

            if (list != null)
            {
                // The adjusted tree node serves only as a gate: when the context cannot be
                // adjusted to one, no tag is returned, and the loop below still passes the
                // original context.
                ObjectTreeNode treeNode = (ObjectTreeNode)Locator.AdjustContext(TagDescriptorLocator.ValidContextTypeForThisType, context);
                if (treeNode != null)
                {
                    // Loop through the collection and return the first TagDescriptor that supports its own preferred path type
                    foreach (object obj in list)
                    {
                        TagDescriptor tagDescriptor = obj as TagDescriptor;
                        if (tagDescriptor != null && TagDescriptorLocator.IsPathTypeSupported(tagDescriptor, context, TagDescriptorLocator.GetPreferredPathType(tagDescriptor, context)))
                        {
                            return tagDescriptor;
                        }
                    }
                }
            }
            return null;
        }
    }
}
