using System;
using System.Collections;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// A factory for the different types of object binders according to the data source.
	/// </summary>
	public abstract class ObjectBinderFactory : ICloneable
	{
		/// <summary>
		/// Creates the actual set of the binders for the specified binding target object.
		/// </summary>
		/// <param name="bindTarget">
		/// The binding target.
		/// </param>
		/// <param name="context">
		/// The context in which this object binder factory is being used.
		/// </param>
		/// <returns>The bound values list.</returns>
		public abstract ObjectBinderExtendedProperties[] CreateBinders( object bindTarget, object context );

        /// <summary>
        /// Creates the actual set of the binders by attribute.
        /// </summary>
        /// <param name="bindTarget">The bind target.</param>
        /// <param name="context">The context.</param>
        /// <param name="valueAttibute">The value attibute.</param>
        /// <returns></returns>
        public abstract ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute);

        /// <summary>
		/// Creates the actual set of the binders for the specified binding target object.
		/// </summary>
		/// <param name="bindTarget">
		/// The binding target.
		/// </param>
		/// <param name="context">
		/// The context in which this object binder factory is being used.
		/// </param>
		/// <param name="bindTypes">
		/// The supportable types of binders.
		/// </param>
		/// <returns>The bound values list.</returns>
		public ObjectBinderExtendedProperties[] CreateBinders( object bindTarget, object context, Type[] bindTypes )
		{
			// The shared field is set before the overridable call that reads it; calling this
			// twice on one instance at once would mix the sets, which is why GetFactories hands
			// out clones.
			_bindTypes = bindTypes;
			return CreateBinders( bindTarget, context );
		}

		/// <summary>
		/// Creates the actual set of the binders by attribute.
		/// </summary>
		/// <param name="bindTarget">The bind target.</param>
		/// <param name="context">The context.</param>
		/// <param name="bindTypes">The bind types.</param>
		/// <param name="valueAttibute">The value attibute.</param>
		/// <returns></returns>
		public ObjectBinderExtendedProperties[] CreateBindersByAttribute( object bindTarget, object context, Type[] bindTypes, string valueAttibute )
		{
			// Same order as above: store the types first, then dispatch to the attribute overload.
			_bindTypes = bindTypes;
			return CreateBinders( bindTarget, context, valueAttibute );
		}

		/// <summary>
		/// Clones this object binder factory.
		/// </summary>
		/// <returns>
		/// A clone of this object binder factory.
		/// </returns>
		public virtual object Clone()
		{
			// Shallow copy: the clone shares the same _bindTypes array reference until one of the
			// CreateBinders overloads replaces it.
			return MemberwiseClone();
		}
		
		/// <summary>
		/// Registers an object binder factory prototype.
		/// </summary>
		/// <param name="prototype">
		/// The prototype of the object binder factory to register.
		/// </param>
		public static void RegisterFactory( ObjectBinderFactory prototype )
		{
			if( prototype == null )
				throw new ArgumentNullException( "prototype", Strings.ArgumentNull );
			// Duplicates are not checked, so registering the same prototype twice makes
			// GetFactories return it twice.
			s_factories.Add( prototype );
		}
  
		/// <summary>
		/// Gets all possible object binder factories for the specifeid binding target.
		/// </summary>
		/// <param name="bindTarget">
		/// The binding target.
		/// </param>
		/// <param name="context">
		/// The context in which this object binder factory is being used.
		/// </param>
		/// <returns>
		/// The array of possible object binder factories for the specified binding target.
		/// </returns>
		public static ObjectBinderFactory[] GetFactories( object bindTarget, object context )
		{
			if( bindTarget == null )
				throw new ArgumentNullException( "bindTarget", Strings.ArgumentNull );

			ArrayList result = new ArrayList();
			// Only prototypes that accept the target are returned, each as a clone so callers can
			// set _bindTypes without touching the registered prototype.
			foreach( ObjectBinderFactory item in s_factories )
				if( item.IsValidBindTarget( bindTarget, context ) )
					result.Add( item.Clone() );
			return (ObjectBinderFactory[])result.ToArray( typeof(ObjectBinderFactory) );
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectBinderFactory"/> class.
		/// </summary>
		protected ObjectBinderFactory(){}
		
		/// <summary>
		/// The factories being currently supported.
		/// </summary>
		private static readonly IList s_factories = new ArrayList();

		/// <summary>
		/// The supportable types of binders.
		/// </summary>
		protected Type[] _bindTypes;

		/// <summary>
		/// Gets a value indicating whether the specified target binding value is acceptable by this factory.
		/// </summary>
		/// <param name="bindTarget">
		/// The binding target to check.
		/// </param>
		/// <param name="context">
		/// The context in which this object binder factory is being used.
		/// </param>
		/// <returns>
		/// <b>true</b> if the specified binding target value is acceptable; <b>false</b> otherwise.
		/// </returns>
		protected abstract bool IsValidBindTarget( object bindTarget, object context );
	}
}
