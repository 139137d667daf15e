/*
 * Keeps one process-wide static map from a type to a helper object, filled by Register and read
 * back with a cast by GetHelperImplementation.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.Registrators
{

  public class WebSvcHelpers
  {
    private static readonly IDictionary<Type, object> TypeToHelperImpl = new Dictionary<Type, object>();

    public static void Register(Type type, object helperImpl)
    {
      // Dictionary.Add throws when the type is already registered.
      TypeToHelperImpl.Add(type, helperImpl);
    }

    internal static T GetHelperImplementation<T>(Type type) where T : class
    {
      return TypeToHelperImpl[type] as T;
    }

  }

}
