using Ralvatix.Tools.Utilities;
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Types
{
	/// <summary>
	/// Reflection helpers that read and write members of the remote descriptor objects by name, so
	/// no compile-time reference to their types is needed.
	/// </summary>
	public static class WtTypeConverterHelper
	{
		/// <summary>
		/// Return atribute value type id
		/// </summary>
		/// <param name="typeId">Type id</param>
		/// <returns>Atribute value type id</returns>
		public static TypeCode GetAttributeValueTypeId(VarEnum typeId)
		{
			// Unsigned and signed COM types share one attribute type, so the mapping is lossy:
			// VT_UI2 and VT_I2 both give INT16, and GetWtTypeId maps INT16 back to VT_I2 only.
			switch (typeId)
			{
				case VarEnum.VT_I2:		//System.Int16
					return TypeCode.Int16;
				case VarEnum.VT_I4:		//System.Int32
				case VarEnum.VT_INT:	//System.Int32
					return TypeCode.Int32;
				case VarEnum.VT_R4:		//System.Single
					return TypeCode.Single;
				case VarEnum.VT_R8:		//System.Double
					return TypeCode.Double;
				case VarEnum.VT_DATE:	//System.DateTime
					return TypeCode.DateTime;
				case VarEnum.VT_BSTR:	//System.String
					return TypeCode.String;
				case VarEnum.VT_BOOL:	//System.Boolean
					return TypeCode.Boolean;
				// VT_I1 and VT_UI1 both map to INT8; a round trip of VT_UI1 comes back as VT_I1.
				case VarEnum.VT_I1:		//System.SByte
				case VarEnum.VT_UI1:	//System.Byte
					return TypeCode.Byte;
				case VarEnum.VT_UI2:	//System.UInt16
					return TypeCode.Int16;
				case VarEnum.VT_UI4:	//System.UInt32
					return TypeCode.Int32;
				case VarEnum.VT_I8:		//System.Int64
				case VarEnum.VT_UI8:	//System.UInt64
					return TypeCode.Int64;
				case VarEnum.VT_DECIMAL:	//System.Decimal
					return TypeCode.Decimal;
				// Any unlisted variant type, including VT_EMPTY and arrays, falls back to BLOB.
				default:
					return TypeCode.Object;
			}
		}

		/// <summary>
		/// Return Wt type id
		/// </summary>
		/// <param name="typeId">Type id</param>
		/// <returns>Wt type id</returns>
		public static VarEnum GetWtTypeId(TypeCode typeId)
		{
			// Not a full inverse of GetAttributeValueTypeId: BLOB and any other code give
			// VT_EMPTY, and unsigned and VT_INT sources come back as their signed forms.
			switch (typeId)
			{
				case TypeCode.Int16:
					return VarEnum.VT_I2;	//System.Int16
				case TypeCode.Int32:
					return VarEnum.VT_I4;	//System.Int32
				case TypeCode.Single:
					return VarEnum.VT_R4;	//System.Single
				case TypeCode.Double:
					return VarEnum.VT_R8;	//System.Double
				case TypeCode.DateTime:
					return VarEnum.VT_DATE;	//System.DateTime
				case TypeCode.String:
					return VarEnum.VT_BSTR;	//System.String
				case TypeCode.Boolean:
					return VarEnum.VT_BOOL;	//System.Boolean
				case TypeCode.Byte:
					return VarEnum.VT_I1;	//System.SByte
				case TypeCode.Int64:
					return VarEnum.VT_I8;	//System.Int64
				case TypeCode.Decimal:
					return VarEnum.VT_DECIMAL;	//System.Decimal
				default:
					return VarEnum.VT_EMPTY;
			}
		}

		/// <summary>
		/// Create a type
		/// </summary>
		/// <param name="typeName">Type name</param>
		/// <returns>Type</returns>
		public static Type CreateType(string typeName)
		{
			// Throws when the type cannot be found instead of returning null; the name match is
			// case-sensitive.
			return System.Type.GetType(typeName, true, false);
		}

		/// <summary>
		/// Create a generic type
		/// </summary>
		/// <param name="type">Root type</param>
		/// <param name="typeArgs">Type arguments</param>
		/// <returns>Type</returns>
		public static Type CreateGenericType(Type type, params Type[] typeArgs)
		{
			return type.MakeGenericType(typeArgs);
		}

		/// <summary>
		/// Create a instance of type
		/// </summary>
		/// <param name="type">Root type</param>
		/// <param name="args">Agruments</param>
		/// <returns>An instance of type</returns>
		public static object CreateTypeInstance(Type type, params object[] args)
		{
			// Only public instance constructors are matched against args; a missing matching
			// constructor throws MissingMethodException.
			return Activator.CreateInstance(type, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public, null, args, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Create a instance of generic type
		/// </summary>
		/// <param name="type">Root type</param>
		/// <param name="typeArgs">Toype arguments</param>
		/// <param name="args">Agruments</param>
		/// <returns>An instance of generic type</returns>
		public static object CreateGenericTypeInstance(Type type, Type[] typeArgs, params object[] args)
		{
			return Activator.CreateInstance(type.MakeGenericType(typeArgs), BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public, null, args, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Read a property
		/// </summary>
		/// <param name="instance">Source instance</param>
		/// <param name="propertyName">Property name</param>
		/// <returns>Value</returns>
		public static object ReadProperty(this object instance, string propertyName)
		{
			// Public instance properties only; an unknown name throws MissingMethodException, and
			// a null instance throws NullReferenceException.
			return instance.GetType().InvokeMember(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, instance, null, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Write a property
		/// </summary>
		/// <param name="instance">Source instance</param>
		/// <param name="propertyName">Property name</param>
		/// <param name="value">Value</param>
		public static void WriteProperty(this object instance, string propertyName, object value)
		{
			instance.GetType().InvokeMember(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty, null, instance, new object[] { value }, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Read a field
		/// </summary>
		/// <param name="instance">Source instance</param>
		/// <param name="fieldName">Field name</param>
		/// <returns>Value</returns>
		public static object ReadField(this object instance, string fieldName)
		{
			return instance.GetType().InvokeMember(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField, null, instance, null, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// write a field
		/// </summary>
		/// <param name="instance">Source instance</param>
		/// <param name="fieldName">Field name</param>
		/// <param name="value">value</param>
		public static void WriteField(this object instance, string fieldName, object value)
		{
			instance.GetType().InvokeMember(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField, null, instance, new object[] { value }, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Invoke a method by name, e.g. instance.MethodName()
		/// </summary>
		/// <param name="instance">Source instance</param>
		/// <param name="methodName">Method name</param>
		/// <param name="args">Method arguments</param>
		public static object CallMethod(this object instance, string methodName, object[] args)
		{
			return instance.GetType().InvokeMember(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, instance, args, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Get count array
		/// </summary>
		/// <param name="array">Array</param>
		/// <returns>Count array</returns>
		public static int GetCountArray(this object array)
		{
			// Null counts as an empty array, so callers can pass a property value that was never
			// set.
			if (array == null) return 0;

			// The unboxing cast needs Length to be a boxed int; any object with a public int
			// Length property works, not only arrays.
			return (int)ReadProperty(array, "Length");
		}

		/// <summary>
		/// Get count collection
		/// </summary>
		/// <param name="collection">Collection</param>
		/// <returns>Count collection</returns>
		public static int GetCountCollection(this object collection)
		{
			if (collection == null) return 0;

			return (int)ReadProperty(collection, "Count");
		}

		/// <summary>
		/// Read item array
		/// </summary>
		/// <param name="instance">Instance</param>
		/// <param name="index">Index</param>
		/// <returns>Item array</returns>
		public static object ReadItemArray(this object instance, int index)
		{
			// Array.GetValue takes the index as its argument.
			return instance.CallMethod("GetValue", new object[] { index });
		}

		/// <summary>
		/// Write item array
		/// </summary>
		/// <param name="instance">Instance</param>
		/// <param name="index">Index</param>
		/// <param name="value">Value</param>
		public static object WriteItemArray(this object instance, int index, object value)
		{
			// Array.SetValue takes the value first and the index second.
			return instance.CallMethod("SetValue", new object[] { value, index });
		}
	}
}
