using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// Implements the type converter used by the property grid to convert
	/// the hint path locator to a <see cref="String"/> instance.
	/// </summary>
	/// <remarks>
	/// This type converter is used when the locator is only allowed to have one
	/// hint path, which is the case within the <see cref="ObjectBinderBuilder"/>
	/// class.
	/// </remarks>
	public class ObjectBinderTypeConverter : TypeConverter
	{
		/// <summary>
		/// Returns a value indicating whether this converter can
		/// convert an object to the specified destination type using the context.
		/// </summary>
		/// <param name="context">
		/// Type descriptor context, which provides a format context.
		/// </param>
		/// <param name="destinationType">
		/// Type to convert the value parameter to.
		/// </param>
		/// <returns>
		/// <b>true</b> if this converter can perform the conversion;
		/// otherwise, <b>false</b>.
		/// </returns>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			// Only string output is added; every other type falls to the base converter.
			return destinationType == typeof( string ) || base.CanConvertTo( context, destinationType );
		}
		
		/// <summary>
		/// Converts the given value object to the specified destination type
		/// using the specified context and arguments.		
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
		/// <param name="destinationType">
		/// Type to convert the value parameter to.
		/// </param>
		/// <returns>
		/// Converted object.
		/// </returns>
		public override object ConvertTo( ITypeDescriptorContext context,
			CultureInfo culture,
			object value,
			Type destinationType )
		{
			ObjectBinder binder = value as ObjectBinder;
			// Null and ObjectBinder values are handled here; any other value goes to the base
			// converter.
			if( ( value == null ) || ( binder != null ) )
			{
				// A null binder shows the localized "none" text; otherwise the locator's hint path
				// is taken relative to the property owner from the grid context.
				if( destinationType == typeof( string ) )
					return binder == null
							 ? Strings.none
							 : binder.Locator.GetHintPath( TypeDescriptorContextHelpers.GetPropertyOwner( context ) );
			}
			return base.ConvertTo( context, culture, value, destinationType );
		}
	}
}
