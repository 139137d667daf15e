/*
 * Maps a data source descriptor to the owner of the owner of its presentation. It returns null
 * when the input is null, when the descriptor's owner is not a Presentation, or when that
 * presentation has no owner.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.Binding
{
    internal sealed class FindValidContextFromDataSourceDescriptorToObjectTreeNodeStrategy : IObjectProvider
    {
        #region IObjectProvider Members

        public object GetObject(object locatorOwner)
        {
            if (locatorOwner == null)
                return null;

            var descriptor = (DataSourceDescriptor)locatorOwner;
            var projectItem = descriptor.Owner as PresentationManaging.Presentation;
            if(projectItem == null || projectItem.Owner == null)
                return null;

            return projectItem.Owner.Owner;
        }

        #endregion
    }
}
