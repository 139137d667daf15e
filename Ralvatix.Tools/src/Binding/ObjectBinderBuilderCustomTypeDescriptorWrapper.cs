using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// Implements a custom type descriptor for the
	/// ObjectBinderBuilder class, which makes it possible to automatically
	/// update the object binder being built when properties
	/// are changed in the graphical interface.
	/// </summary>
	public class ObjectBinderBuilderCustomTypeDescriptorWrapper : CustomTypeDescriptorWrapper, IServiceProvider, IPathTypeService
	{		
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.	
		/// </summary>
		[ReflectionPermission(SecurityAction.LinkDemand, MemberAccess=true)]
		protected ObjectBinderBuilderCustomTypeDescriptorWrapper( ObjectBinderBuilder editingEntity, bool isReadOnly ) : 
			base( editingEntity, isReadOnly, new MutablePropertiesStrategy() )
		{
			// The base constructor was given a MutablePropertiesStrategy, so this cast holds; it
			// lets an extra property be added beside those of the edited builder.
			MutablePropertiesStrategy mps = (MutablePropertiesStrategy)PropertiesStrategy;

			// The PathType property is described on this wrapper's own type, not on the builder,
			// so the grid shows a value the builder does not have.
			PropertyDescriptor pathTypeProperty = TypeDescriptor.CreateProperty( GetType(), PathTypeProperty, typeof( PathType ) );
			// Registered with this wrapper as owner and the same read-only flag, so edits to
			// PathType land in m_pathType and a read-only grid keeps it locked.
			mps.Properties.Add( new PropertyDescriptorWrapper( pathTypeProperty, this, IsReadOnly ) );
		}		

		/// <summary>
		/// Creates a new instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <returns>
		/// A newly created instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.
		/// </returns>
		public static ObjectBinderBuilderCustomTypeDescriptorWrapper Create()
		{
			// A null entity is allowed; Initialize then falls back to PreferredPathType.
			return Create( null, false );
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="editingEntity">
		/// The <see cref="ObjectBinderBuilder"/> instance to edit.
		/// </param>
		/// <returns>
		/// A newly created instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.
		/// </returns>
		public static ObjectBinderBuilderCustomTypeDescriptorWrapper Create( ObjectBinderBuilder editingEntity )
		{
			return Create( editingEntity, false );
		}
		
		/// <summary>
		/// Creates a new instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.
		/// </summary>
		/// <param name="editingEntity">
		/// The <see cref="ObjectBinderBuilder"/> instance to edit.
		/// </param>
		/// <param name="isReadOnly">
		/// A flag determining whether or not the edition is read-only.
		/// </param>
		/// <returns>
		/// A newly created instance of the <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> class.
		/// </returns>
		public static ObjectBinderBuilderCustomTypeDescriptorWrapper Create( ObjectBinderBuilder editingEntity, bool isReadOnly )
		{
			// The constructor is protected and Initialize is virtual, so it is called here after
			// construction rather than from the constructor, where an override would run before
			// the derived object is ready.
			var wrapper = new ObjectBinderBuilderCustomTypeDescriptorWrapper( editingEntity, isReadOnly );
			wrapper.Initialize( editingEntity );
			return wrapper;
		}
		
		/// <summary>
		/// Creates and configures a new instance of the <see cref="ObjectBinder"/> class associated
		/// with this object binder builder using all specified settings.
		/// </summary>
		/// <returns>
		/// The newly created and customized instance of the <see cref="ObjectBinder"/> class.
		/// </returns>
		public virtual ObjectBinder CreateBinder()
		{
			// Unwrap holds the edited builder; this throws if the wrapper was created with no
			// entity.
			return ((ObjectBinderBuilder)Unwrap).Create();
		}
		
		/// <summary>
		/// Returns an object that represents a service provided by <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> 
		/// or by its Container.
		/// </summary>
		/// <param name="serviceType">
		/// A <see cref="Type"/> that represents the type of service object to get.
		/// </param>
		/// <returns>
		/// A <see cref="Object"/> that represents a service provided by <see cref="ObjectBinderBuilderCustomTypeDescriptorWrapper"/> 
		/// or by its Container.
		/// </returns>
		public virtual object GetService( Type serviceType )
		{
			// Only IPathTypeService is offered; PathTypeTypeConverter finds it through here and
			// disables string input and the dropdown when this returns null.
			if( serviceType == typeof(IPathTypeService) )
				return this;
			return null;
		}

		/// <summary>
		/// Gets the path type preferred by this object binder builder.
		/// </summary>
		/// <value>
		/// The preferred path type.
		/// </value>
		public virtual PathType PreferredPathType
		{
			// Used only when the edited builder has no locator to take its path type from.
			get { return PathType.Absolute; }
		}

		/// <summary>
		/// Gets a value that determines whether or not the specified path type is supported.
		/// </summary>	
		/// <param name="pathType">
		/// The path type to check.
		/// </param>
		/// <returns>
		/// <b>true</b> if the specified path type is supported; <b>false</b> otherwise.
		/// </returns>
		public virtual bool IsPathTypeSupported( PathType pathType )
		{
			// Every path type is accepted here; a derived wrapper can narrow this, and the
			// converter then drops unsupported values from its list.
			return true;
		}

		[LDisplayName("PathType")]
		[LCategory("DataExchange_category")]
		[LDescription("PathType_description")]
		public PathType PathType
		{
			get { return m_pathType; }
			set { m_pathType = value; }
		}

		/// <summary>
		/// Returns object that contains the specified properties.
		/// </summary>
		/// <param name="pd">
		/// Property that determines the owner we are searching.
		/// </param>
		public override object GetPropertyOwner( PropertyDescriptor pd )
		{
			// The added PathType descriptor belongs to this wrapper, so the grid must read and
			// write it here rather than on the wrapped builder.
			if( ( pd != null ) && pd.Name.Equals( PathTypeProperty ) )
				return this;

			return base.GetPropertyOwner( pd );
		}

		/// <summary>
		/// Configures this wrapper using the specified object binder builder.
		/// </summary>
		/// <param name="editingEntity">
		/// The <see cref="ObjectBinderBuilder"/> instance to edit.
		/// </param>
		protected virtual void Initialize( ObjectBinderBuilder editingEntity )
		{
			// A builder with an existing locator keeps its path type; a null builder or a missing
			// locator falls back to the preferred type.
			if( ( editingEntity != null ) && ( editingEntity.Locator != null ) )
				m_pathType = editingEntity.Locator.PathType;
			else
				m_pathType = PreferredPathType;
		}
		
		/// <summary>
		/// The property name associated with the path type parameter.
		/// </summary>
		public const string PathTypeProperty	= "PathType";
		/// <summary>
		/// The property name associated with the exchange strategy parameter.
		/// </summary>
		public const string ExchangeStrategyProperty = "ExchangeStrategy";

		private PathType m_pathType;
	}
}
