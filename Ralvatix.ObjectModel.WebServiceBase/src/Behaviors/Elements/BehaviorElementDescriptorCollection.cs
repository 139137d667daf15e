/*
 * Holds an owning model item's behavior elements, sets each element's Owner to that item on
 * construction and clears it on Dispose, and builds new elements by type id through the supplied
 * element factory. The Guid indexer searches under the synchronizer's lock, and the factory's
 * record of created elements is returned as a dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.ObjectModel.WebServiceBase.Factory;

namespace Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements
{
	[TypeConverter( typeof( GenericListConverter ) )]
	public class BehaviorElementDescriptorCollection : ModelItemCollection<IWebSvcBehaviorElementDescriptor, IWebSvcBehaviorElement, SingleThreadSynchronizer, IModelItem>, IWebSvcBehaviorElementCollection
	{
		private IBehaviorElementDescriptorFactory m_Factory;

		public BehaviorElementDescriptorCollection( IModelItem owner, IList<IWebSvcBehaviorElement> items, IBehaviorElementDescriptorFactory factory )
			: base( owner, items )
		{
            Constraints.CheckNotNull( factory, "factory" );

            m_Factory = factory;

            // Every item must derive from WebNamelessItemBase, or this cast throws.
            ForEach( ( item => ( ( WebNamelessItemBase )item ).Owner = owner ) );
        }

		public IWebSvcBehaviorElement this[Guid id]
		{
			get
			{
				using( Lock readLock = new Lock( Synchronizer ) )
					return new List<IWebSvcBehaviorElement>( InnerList ).Find( item => item.Id == id );
			}
		}

		public override void Dispose()
		{
            ForEach( ( item => ( ( WebNamelessItemBase )item ).Owner = null ) );

			base.Dispose();
		}

		public void InsertBehaviorElement( int index, Guid typeid )
		{
			base.Insert( index, ( IWebSvcBehaviorElement )m_Factory.Create( typeid, Owner ) );
		}

		public IDictionary<Guid, string> GetDictionaryBehaviorElements()
		{
			return m_Factory.GetCreatedBehaviorElements();
		}
	}
}
