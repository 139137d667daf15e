/*
 * Loads icons embedded in this assembly and caches them by name through weak references, so an
 * icon the garbage collector has reclaimed is read again from its resource stream on the next
 * request, while live icons are shared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Ralvatix.ObjectModel.WebServices.Resources
{
  /// <summary>
  /// Access to this assembly's embedded icons, named "Resources.Icons.&lt;name&gt;".
  /// </summary>
  internal static class LR
  {
    static readonly Dictionary<string, WeakReference> IconCache =
      new Dictionary<string, WeakReference>();

    public static Stream GetResourceStream(string folder, string name)
    {
      // For folder "Icons" and name "Service.ico", the resource name is
      // "Ralvatix.ObjectModel.WebServices.Resources.Icons.Service.ico".
      return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
    }

    public static Icon GetIcon(string name)
    {
      Icon result;
      WeakReference reference;
      if (IconCache.TryGetValue(name, out reference))
      {
        result = reference.Target as Icon;
        // The entry outlived its icon; the reloaded icon goes into the same reference instead of a
        // new entry.
        if (result == null)
        {
          using (Stream stream = GetResourceStream("Icons", name))
          {
              result = new Icon(stream);
          }
          reference.Target = result;
        }
      }
      else
      {
        using (Stream stream = GetResourceStream("Icons", name))
        {
            result = new Icon(stream);
        }
        IconCache[name] = new WeakReference(result);
      }
      return result;
    }
  }
}
