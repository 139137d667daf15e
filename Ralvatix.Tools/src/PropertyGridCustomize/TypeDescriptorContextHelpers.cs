/*
 * Finds the object or objects that stand behind an ITypeDescriptorContext. It looks for a
 * collection wrapper or a descriptor in the context's Instance and asks it for the owner of the
 * context's PropertyDescriptor. When that answer is a non-empty list, it takes the first item and,
 * if that item is itself a descriptor, resolves it one level further. The generic helpers instead
 * unwrap a CustomTypeDescriptorWrapper and cast the result to the requested type.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace Ralvatix.Tools.PropertyGridCustomize
{
	/// <summary>
	/// ITypeDescriptorContext extentions.
	/// </summary>
	public static class TypeDescriptorContextHelpers
	{
		#region Methods

		/// <summary>
		/// Gets the object that the specified context represents.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext to process.</param>
		/// <returns>Object, that the specified context represents.</returns>
		public static object GetPropertyOwner(ITypeDescriptorContext context)
		{
			if (context == null)
			{
				return null;
			}

			object instance = null;
			// Only the first array element is checked. If it is not a collection wrapper, Instance
			// itself is examined instead.
			var editingEntities = context.Instance as object[];
			if (editingEntities != null && editingEntities.Length > 0)
			{
				instance = editingEntities[0] as CustomTypeDescriptorWrapperForObjectCollection;
			}

			if (instance == null)
			{
				instance = context.Instance;
			}

			var descriptor = instance as ICustomTypeDescriptor;

			if (descriptor != null)
			{
				var result = descriptor.GetPropertyOwner(context.PropertyDescriptor);

				// A list owner is reduced to its first item, so the other objects in a
				// multi-selection are ignored here.
				var list = result as IList;
				if (list != null && list.Count > 0)
				{
					var descriptorInlistion = list[0] as ICustomTypeDescriptor;

					if (descriptorInlistion == null)
					{
						return list[0];
					}
					return descriptorInlistion.GetPropertyOwner(context.PropertyDescriptor);
				}
				return result;
			}
			return context.Instance;
		}

		/// <summary>
		/// Plural form of GetPropertyOwner. It resolves every collection wrapper found in an IList
		/// Instance, and falls back to Instance itself when there are none.
		/// </summary>
		public static object[] GetPropertyOwners(ITypeDescriptorContext context)
		{
			if (context == null)
			{
				return null;
			}

			var instances = new ArrayList(0);

			var editingEntities = context.Instance as IList;
			if (editingEntities != null && editingEntities.Count > 0)
			{
				foreach (var entity in editingEntities)
				{
					var instance = entity as CustomTypeDescriptorWrapperForObjectCollection;
					if (instance!=null)
					{
						instances.Add(entity);
					}
				}
			}

			if (instances.Count == 0)
			{
				instances.Add(context.Instance);
			}


			var result = new ArrayList(0);
			foreach(var obj in instances)
			{
				object currentResult = null;
				var descriptor = obj as ICustomTypeDescriptor;
				
				if (descriptor != null)
				{
					var outResult = descriptor.GetPropertyOwner(context.PropertyDescriptor);

					var list = outResult as IList;
					if (list != null && list.Count > 0)
					{
						var descriptorInlistion = list[0] as ICustomTypeDescriptor;

						currentResult = descriptorInlistion != null ?
							descriptorInlistion.GetPropertyOwner(context.PropertyDescriptor) :
							list[0];
					}
					else
					{
						currentResult = outResult;
					}
				}
				else
				{
					currentResult = context.Instance;
				}

				// Nulls are dropped, and duplicates are removed by Equals. A null Instance that is
				// not a descriptor therefore yields an empty array.
				if (currentResult != null && !result.Contains(currentResult))
				{
					result.Add(currentResult);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// The wrapper comes from Instance, or else from the first item of an IList Instance. The
		/// result is null unless a wrapper is found.
		/// </summary>
		public static T GetPropertyOwner<T>(this ITypeDescriptorContext context) where T : class
		{
			if (context == null) return null;

			var wrapperForMulti = context.Instance as CustomTypeDescriptorWrapper;
			if (wrapperForMulti == null)
			{
				var mlist = context.Instance as IList;
				if (mlist != null && mlist.Count > 0) wrapperForMulti = mlist[0] as CustomTypeDescriptorWrapper;
			}

			if (wrapperForMulti == null) return null;

			var firstObject = wrapperForMulti.Unwrap as T;
			if (firstObject != null) return firstObject;

			// Example: a wrapper whose Unwrap returns a list of two objects gives the first
			// object, or null if that object is not a T.
			var list = wrapperForMulti.Unwrap as IList;
			if (list != null && list.Count > 0)
				return list[0] as T;

			return null;
		}

		/// <summary>
		/// Tries the wrapper-based lookup first.
		/// </summary>
		public static T GetSmartPropertyOwner<T>(this ITypeDescriptorContext context) where T : class
		{
			if (context == null)
				return null;
			var propertyOwner = GetPropertyOwner<T>(context);
			if (propertyOwner != null)
				return propertyOwner;
			// Otherwise the owner recorded on the property's wrapper is used. A wrapper-typed
			// owner is handed to ObjectWrapperHelpers.GetUnwrappedObject together with T.
			if (context.PropertyDescriptor is PropertyDescriptorWrapper)
			{
				var pdw = context.PropertyDescriptor as PropertyDescriptorWrapper;
				if (pdw.Owner is CustomTypeDescriptorWrapper)
					propertyOwner = ObjectWrapperHelpers.GetUnwrappedObject(pdw.Owner, typeof(T)) as T;
				else
					propertyOwner = pdw.Owner as T;
			}
			else 
				propertyOwner = context.Instance as T;
			return propertyOwner;
		}

		#endregion
	}
}
