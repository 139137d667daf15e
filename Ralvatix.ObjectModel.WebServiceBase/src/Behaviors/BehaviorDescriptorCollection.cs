/*
 * Holds an owner's web service behaviors, keeps each item's Owner set to the collection's owner
 * from construction until Dispose, and creates new behaviors by type id through the supplied
 * factory. Lookup by Guid runs under the synchronizer's lock, and the factory reports which
 * behaviors it has created.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.Tools.Base;

namespace Ralvatix.ObjectModel.WebServiceBase.Behaviors
{
	[TypeConverter( typeof( GenericListConverter ) )]
	public class BehaviorDescriptorCollection : ModelItemCollection<IWebSvcBehaviorDescriptor, IWebSvcBehavior, SingleThreadSynchronizer, IModelItemOwner>, IWebSvcBehaviorCollection
	{
		private IBehaviorDescriptorFactory m_Factory;

		public BehaviorDescriptorCollection( IModelItemOwner owner, IList<IWebSvcBehavior> items, IBehaviorDescriptorFactory factory )
			: base( owner, items )
		{
            Constraints.CheckNotNull( factory, "factory" );

            m_Factory = factory;

            // Every incoming item must derive from WebItemBase, or this cast throws.
            ForEach( ( item => ( (WebItemBase)item ).Owner = owner ) );
        }

		public IWebSvcBehavior this[Guid id]
		{
			get
			{
				using( Lock readLock = new Lock( Synchronizer ) )
					return new List<IWebSvcBehavior>( InnerList ).Find( item => item.Id == id );
			}
		}

		public override void Dispose()
		{
            ForEach( ( item => ( ( WebItemBase )item ).Owner = null ) );

			base.Dispose();
		}

		public void InsertBehavior( int index, Guid typeid )
		{
			// The factory builds the behavior for the collection's own owner, so it shares that
			// owner with the items set in the constructor.
			base.Insert( index, ( IWebSvcBehavior )m_Factory.Create( typeid, Owner ) );
		}

		public IDictionary<Guid, string> GetDictionaryBehaviors()
		{
			return m_Factory.GetCreatedBehaviors();
		}
	}
}
