/*
 * Supplies the WideTrack behavior factory. Its constructor registers a builder for the Custom
 * behavior, and that builder returns a descriptor carrying one data contract serializer element.
 * Id comes from the Guid attribute on the class.
 */
using System;
using System.Runtime.InteropServices;

using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Factory
{
    [Guid("5E38FCCF-6FFE-4dcd-8C06-E2A85FA8221C")]
    internal class WtBehaviorFactory : BaseBehaviorFactory
    {
        protected internal WtBehaviorFactory()
        {
            RegisterBehavior(WebBehavior.Custom, typeof(BehaviorDescriptor).GUID, CreateCustomBehaviorDescriptor);
        }

        #region Overrides of BaseBehaviorFactory

        public override Guid Id
        {
            get { return typeof(WtBehaviorFactory).GUID; }
        }

        public override string Name
        {
            get { return Strings.WtBehaviorFactoryName; }
        }

        #endregion

        #region Non-public methods

        private IWebSvcBehaviorDescriptor CreateCustomBehaviorDescriptor(IModelItemOwner owner)
        {
            BehaviorDescriptor bDescriptor = new BehaviorDescriptor(owner);

            // MaxItemsInObjectGraph is raised to int.MaxValue, so the limit on the number of
            // objects in a serialized graph is as high as an int allows.
            DataContractSerializerElement dcsElement = new DataContractSerializerElement(bDescriptor)
                {
                    MaxItemsInObjectGraph = int.MaxValue
                };
            // The element takes the descriptor as its owner and is then added to the descriptor's
            // ElementsCollection.
            bDescriptor.ElementsCollection.Add(dcsElement);

            return bDescriptor;
        }

        #endregion
    }
}
