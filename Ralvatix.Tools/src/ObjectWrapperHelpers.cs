using System;
using System.Collections;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Represents object wrapper helpers.
	/// </summary>
	public sealed class ObjectWrapperHelpers
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectWrapperHelpers"/> class.
        /// </summary>
        private ObjectWrapperHelpers()
        {            
        }

        /// <summary>
        /// Gets the wrapped object of the certain type.
        /// </summary>
        /// <param name="wrapper">Object wrapper.</param>
        /// <param name="desiredType">The type of the desired object.</param>
        /// <returns>Wrapped object or null of it does not exists.</returns>
	    public static Object GetUnwrappedObject(Object wrapper, Type desiredType)
	    {
	        if (desiredType == null)
	        {
                throw new ArgumentNullException("desiredType", Resources.Strings.ArgumentNull);
	        }
            
            // A non-wrapper is returned as it is, without checking it against desiredType.
            if (wrapper is IObjectWrapper)
	        {
	            Object obj = ((IObjectWrapper)wrapper).Unwrap;
                if (obj is IList)
	            {
	                // Elements are searched in list order and the first one assignable to
	                // desiredType wins. Null is returned when none match.
	                foreach (Object o in (IList)obj)
	                {
	                    if (desiredType.IsAssignableFrom(o.GetType()))
	                    {
	                        return o;
	                    }
	                }

	                return null;
	            }
	            else
	            {
	                // A single unwrapped object is returned without a type check, unlike list
	                // elements.
	                return obj;
	            }
	        }
	        else
	        {
	            return wrapper;
	        }
	    }
	}
}
