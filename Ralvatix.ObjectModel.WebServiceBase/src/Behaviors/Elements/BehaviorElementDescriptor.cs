/*
 * Base for serializable behavior element descriptors that adds a versioned custom serialization
 * format and a fixed name on top of WebItemBase, while derived types supply the Id and native
 * type. Serialize writes the base data and then a version integer. Both the deserializing
 * constructor and Deserialize read the base data first and then that integer, so the two sides
 * must keep the same order.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Security.Permissions;

using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.WebServiceClient.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements
{
    [Serializable]
	public abstract class BehaviorElementDescriptor : WebItemBase, IWebSvcBehaviorElementDescriptor
	{
		private const int Version = 1;

		[Browsable( false )]
		public abstract Guid Id { get; }
		public abstract Type NativeType { get; }

		protected BehaviorElementDescriptor( INamelessModelItem owner, string name )
			: base( owner, name )
		{
		}

		protected BehaviorElementDescriptor( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}

		[SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
		}

		protected BehaviorElementDescriptor( ICustomDeserializer deserializer )
			: base( deserializer )
		{
			DeserializeImpl( deserializer );
		}

		public override void Serialize( ICustomSerializer serializer )
		{
			base.Serialize( serializer );

			serializer.Write( Version );
		}

		public override void Deserialize( ICustomDeserializer deserializer )
		{
			base.Deserialize( deserializer );
			DeserializeImpl( deserializer );
		}
		private void DeserializeImpl( ICustomDeserializer deserializer )
		{
			// Reads back the integer Serialize wrote after the base data and passes it to
			// Constraints.CheckVersion along with the current Version.
			Constraints.CheckVersion( deserializer.ReadInt32(), Version );
		}

		[LCategory( "General" )]
		[LDisplayName( "Prop_Name" )]
		[LDescription( "Prop_Name" )]
		[ReadOnly( true )]
		[SortIndex( 0 )]
		public override String Name
		{
			get { return m_Name; }
			// Assignments are ignored, so Name always returns what is already in m_Name, and
			// GetPropertyReadOnlyState also reports Name as read-only.
			set
			{
			}
		}
		[Browsable( false )]
		public override String FullName
		{
			// The owner must implement INamed. For example, an owner FullName of "Svc", a resource
			// value of "Element" and a Name of "Retry" give "Svc.Element[Retry]".
			get { return String.Format( "{0}{1}{2}[{3}]", ( (INamed)Owner ).FullName, '.', Strings.BaseName_BehaviorElement, Name ); }
		}

		public override bool GetPropertyReadOnlyState( string propertyName )
		{
			if( !String.IsNullOrEmpty( propertyName ) && propertyName == "Name" )
				return true;

			return base.GetPropertyReadOnlyState( propertyName );
		}

		public override object Clone()
		{
			return ( BehaviorElementDescriptor )base.Clone();
		}

		public virtual IDictionary<string, object> GetNestedObjects()
		{
			// Exposes the descriptor's own properties as one entry keyed by the MainProperties
			// resource string, and derived types can override this to add entries.
			return new Dictionary<string, object>() { { Strings.MainProperties, new CustomTypeDescriptorWrapper( this ) } };
		}
	}
}
