/*
 * Presents ConnectorTagDescriptor items in the view, exposing both the descriptor and its
 * connector tag for property display, and registering a tag icon as the default small icon when
 * the prototype is initialized.
 */
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.ConnectorBase.TagManaging;

namespace Ralvatix.ObjectModel.ConnectorBase.ViewControllers
{
	sealed internal class ConnectorTagDescriptorViewController : TagDescriptorViewController
	{
		public override int SmallIconIndex
		{
			get { return DefaultSmallIconIndex; }
		}

		public ConnectorTagDescriptor ConnectorTagDescriptor
		{
			// The cast assumes ModelItem is a ConnectorTagDescriptor and throws
			// InvalidCastException otherwise.
			get { return (ConnectorTagDescriptor)ModelItem; }
		}

		public override object[] GetObjectsForProperties()
		{
			// Both objects are returned, so the descriptor's properties and the connector tag's
			// own properties are offered together.
			return new object[]
			{
				ConnectorTagDescriptor, 
				ConnectorTagDescriptor.Tag
			};
		}

		#region Initialization

		protected override void InitializePrototype()
		{
			base.InitializePrototype();
			DefaultSmallIconIndex = ViewController.RegisterSmallIcon(Resources.LR.GetIcon("OPCTag.ico"));
		}

		#endregion
	}
}
