/*
 * Customizes the property list that a grid shows for a wrapped TagDescriptor, hiding the IsLibrary
 * row when the tag's IsLibrary is false.
 */
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ViewControllers
{
    internal class TagDescriptorPropertiesStrategy : MutablePropertiesStrategy
    {
        protected override void InitProperties()
        {
            base.InitProperties();
            TagDescriptor tag = Owner.Unwrap as TagDescriptor;
            if (tag != null && !tag.IsLibrary)
            {
                RemoveProperty("IsLibrary");
            }
        }

        /// <summary>
        /// Removes only the first property whose name matches exactly and case-sensitively. A name
        /// that is not present leaves the list unchanged.
        /// </summary>
        private void RemoveProperty(string name)
        {
            for (int i = 0; i < Properties.Count; i++)
            {
                if (Properties[i].Name.Equals(name))
                {
                    ArrayUtilities.RemoveAtTroubleShooter(Properties, i);
                    return;
                }
            }
        }
    }
}
