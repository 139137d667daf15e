/*
 * Walks the ownership chain from a data source descriptor to its presentation, then to that
 * presentation's owner, and returns that owner's own owner, or null wherever a link is missing.
 */
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Core.DataSources
{
	sealed class FindValidContextFromDataSourceDescriptorToObjectTreeNodeStrategy : IObjectProvider
	{
		#region IObjectProvider Members

		public object GetObject( object locatorOwner )
		{
			if( locatorOwner == null )
				return null;

			// Any non-null argument that is not a DataSourceDescriptor makes this cast throw.
			DataSourceDescriptor desc = (DataSourceDescriptor)locatorOwner;

			if( desc.Owner == null )
				return null;
			IPresentation presentation = (IPresentation)desc.Owner;
			if( presentation == null || presentation.Owner == null )
				return null;
			
			return presentation.Owner.Owner;
		}

		#endregion
	}
}
