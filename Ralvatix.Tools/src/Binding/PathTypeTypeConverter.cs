using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// This class is used by the property grid to convert a value of the <see cref="PathType"/>
	/// type to some editable format, and allows selecting standard values.
	/// </summary>
	public class PathTypeTypeConverter : EnumConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PathTypeTypeConverter"/> class.	
		/// </summary>
		public PathTypeTypeConverter() : base( typeof(PathType) )
		{
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type
		/// of this converter, using the specified context.
		/// </summary>
		/// <param name="context">
		/// Type descriptor context which determines the format context.
		/// </param>
		/// <param name="sourceType">
		/// Type that represents a source to convert from.
		/// </param>
		/// <returns>
		/// <b>true</b> if this converter can perform the conversion; <b>false</b> otherwise.
		/// </returns>
		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
		{
			// Typed text is accepted only when the grid owner provides IPathTypeService.
			if( sourceType == typeof(string) )
			{
				if( GetService( context ) == null )
					return false;
				return true;
			}
			return base.CanConvertFrom( context, sourceType );
		}
	
		/// <summary>
		/// Converts the given value object to the value of the type of this converter using the specified
		/// context and arguments.
		/// </summary>
		/// <param name="context">
		/// Type descriptor context, which provides a format context.
		/// </param>
		/// <param name="culture">
		/// Culture information to respect.
		/// </param>
		/// <param name="value">
		/// Object to convert.
		/// </param>
		/// <returns>
		/// Converted object.
		/// </returns>
		public override object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, object value )
		{
			string str = value as string;
			if( str != null )
			{
				IPathTypeService service = GetService( context );
				if( service == null )
					return base.ConvertFrom( context, culture, value );

				PathType pathType;
				// Input must equal the localized display names exactly, the same strings ConvertTo
				// produces, so the round trip works in the current UI language.
				if( str.Equals( Strings.PathType_absolute ) )
					pathType = PathType.Absolute;
				else
				if( str.Equals( Strings.PathType_relative ) )
					pathType = PathType.Relative;
				else
					throw new NotSupportedException( Strings.PathType_invalid_name );

				// A recognised name can still be refused when the owner does not support that path
				// type.
				if( !service.IsPathTypeSupported( pathType ) )
					throw new NotSupportedException( Strings.PathType_not_supported );

				return pathType;
			}
			
			return base.ConvertFrom( context, culture, value );
		}
	
		/// <summary>
		/// Returns a value representing whether this converter can convert the current object
		/// to another type.
		/// </summary>
		/// <param name="context">
		/// Type descriptor context which determines the format context.
		/// </param>
		/// <param name="destinationType">
		/// Type that represents a destination to convert to.
		/// </param>
		/// <returns>
		/// <b>true</b> if this converter can perform conversion; <b>false</b> otherwise.
		/// </returns>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			if( destinationType == typeof(string) )
				return true;
			return base.CanConvertTo( context, destinationType );
		}
	
		/// <summary>
		/// Converts the current value to another type, and using the given culture information.
		/// </summary>
		/// <param name="context">  
		/// Type descriptor context which determines the format context.
		/// </param>
		/// <param name="culture">
		/// Culture information to respect.
		/// </param>
		/// <param name="value">
		/// Value to convert.
		/// </param>
		/// <param name="destinationType">
		/// Type to convert to.
		/// </param>
		/// <returns>
		/// Converted object.
		/// </returns>
		public override object ConvertTo( ITypeDescriptorContext context,
										  CultureInfo culture,
										  object value,
										  Type destinationType )
		{
			if( ( destinationType == typeof(string) ) &&
				( value is PathType ) )
			{
				PathType pathType = (PathType)value;
				// Values outside Absolute and Relative drop through to EnumConverter.
				switch( pathType )
				{
					case PathType.Absolute:
						return Strings.PathType_absolute;
					case PathType.Relative:
						return Strings.PathType_relative;
				}
			}
			return base.ConvertTo( context, culture, value, destinationType );
		}
		
		/// <summary>
		/// Returns a value that determines whether the standard set of valid values may
		/// be obtained for this converter, using the specified context.
		/// </summary>
		/// <param name="context">
		/// Type descriptor context which determines the format context.
		/// </param>
		/// <returns>
		/// <b>true</b> if the collection may be obtained; <b>flase</b> otherwise.
		/// </returns>
		public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
		{
			// The dropdown is offered only when the owner provides the path type service.
			return GetService( context ) != null;
		}
		
		/// <summary>
		/// Gets the standard set of valid values for the constructor argument, if any.
		/// </summary>
		/// <param name="context">
		/// Type descriptor context which determines the format context.
		/// </param>
		/// <returns>
		/// Collection of valid values.
		/// </returns>
		public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
		{
			// With no service an empty collection is returned, not null.
			var types = new ArrayList( 2 );
			IPathTypeService service = GetService( context );
			if( service == null )
				return new StandardValuesCollection( types );

			if( service.IsPathTypeSupported( PathType.Absolute ) )
				types.Add( PathType.Absolute );
			if( service.IsPathTypeSupported( PathType.Relative ) )
				types.Add( PathType.Relative );
			
			return new StandardValuesCollection( types );
		}
		
		private static IPathTypeService GetService( ITypeDescriptorContext context )
		{
			// The service is found through the property owner, the object being edited, not
			// through the context itself.
			var service = TypeDescriptorContextHelpers.GetPropertyOwner( context ) as IServiceProvider;
			if( service == null )
				return null;
			return (IPathTypeService)service.GetService( typeof(IPathTypeService) );
		}
	}
}
