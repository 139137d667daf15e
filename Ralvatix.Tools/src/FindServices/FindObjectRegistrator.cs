/*
 * Keeps a process-wide map from each Type to its FindTypeGroup, filled through RegisterType and
 * read back whole through GetTypesList.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.FindServices
{
  public sealed class FindObjectRegistrator
  {
    private static readonly Dictionary<Type, FindTypeGroup> s_types;
    public static readonly FindObjectRegistrator Instance;

    static FindObjectRegistrator()
    {
      s_types = new Dictionary<Type, FindTypeGroup>();
      Instance = new FindObjectRegistrator();
    }

    private FindObjectRegistrator()
    {
    }

    public static void RegisterType(Type targetType, FindTypeGroup findTypeGroup)
    {
      // The first registration for a type wins, and a repeat call for that type is ignored.
      if (!s_types.ContainsKey(targetType))
      {
        s_types.Add(targetType, findTypeGroup);
      }
    }

    public static Dictionary<Type, FindTypeGroup> GetTypesList()
    {
      // Returns the live dictionary itself rather than a copy.
      return s_types;
    }
  }
}
