using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;

namespace Ralvatix.ObjectModel.WebServiceConnector.ViewControllers
{
	/// <summary>
	/// Represents an object that has the functionality of a view controller for a <see cref="WebServiceTagDescriptor"/> class.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	internal sealed class WebServiceTagDescriptorViewController : TagDescriptorViewController
	{
        /// <summary>
        /// Initializes the prototype of this <see cref="ViewController"/>.
        /// </summary>
        protected override void InitializePrototype()
        {
            base.InitializePrototype();
            // Registered after the base call, so this tag icon replaces any default icon index
            // that the base class may set.
            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Tag.ico"));
        }

        /// <summary>
        /// Gets the index of the small icon associated with this <see cref="ViewController"/>.
        /// </summary>
        /// <value>The index of the small icon associated with this <see cref="ViewController"/>.</value>
        public override int SmallIconIndex
        {
            get
            {
                return DefaultSmallIconIndex;
            }
        }
	}
}
