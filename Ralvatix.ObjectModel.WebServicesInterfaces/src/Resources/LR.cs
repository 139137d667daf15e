/*
 * Central access point for this assembly's localized strings, stored objects and embedded icon and
 * bitmap streams, plus PropertyGrid attributes that translate their text through it. Strings and
 * objects come from two ResourceManagers over the assembly's Strings and Objects resources. Icons
 * and bitmaps are read from manifest resources under an Icons or Bitmaps folder and kept in
 * per-name weak-reference caches, so a live image is shared but can still be collected. The
 * attributes treat their constructor text as a resource key and fall back to that text when no
 * resource matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Reflection;

namespace Ralvatix.ObjectModel.WebServicesInterfaces.Resources
{
  internal static class LR
  {
    #region  Statics

    /// <summary>
    /// Base name is the Resources namespace plus ".Strings", looked up in this same assembly;
    /// GetString returns null for a key it does not hold.
    /// </summary>
    static readonly ResourceManager StringsResourceManager =
      new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

    static readonly ResourceManager ObjectsResourceManager =
      new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

    /// <summary>
    /// Maps a resource name to a weak reference, so the cache never keeps an icon alive by itself;
    /// the entry and its WeakReference stay after the target is collected.
    /// </summary>
    static readonly Dictionary<string, WeakReference> IconCache =
      new Dictionary<string, WeakReference>();

    static readonly Dictionary<string, WeakReference> BitmapCache =
      new Dictionary<string, WeakReference>();

    #endregion

    #region  Text Resources

    public static string GetString(string name)
    {
      return StringsResourceManager.GetString(name);
    }
    /// <summary>
    /// The looked-up text is the format string, formatted with the current UI culture; a key with
    /// no resource gives a null format, which String.Format rejects with ArgumentNullException.
    /// </summary>
    public static string GetString(string name, params object[] args)
    {
      return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
    }
    public static object GetObject(string name)
    {
      return ObjectsResourceManager.GetObject(name);
    }

    #endregion

    #region  Image & Icon Resources

    /// <summary>
    /// Joins namespace, folder and name with dots, e.g. folder "Icons" and name "Open.ico" give
    /// "Ralvatix.ObjectModel.WebServicesInterfaces.Resources.Icons.Open.ico";
    /// GetManifestResourceStream returns null when no such resource exists.
    /// </summary>
    public static Stream GetResourceStream(string folder, string name)
    {
      return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
    }


    public static Icon GetIcon(string name)
    {
      Icon result;
      WeakReference reference;
      // A hit whose target was collected reloads the icon and stores it into the existing
      // WeakReference instead of adding an entry, so each name keeps one entry.
      if (IconCache.TryGetValue(name, out reference))
      {
        result = reference.Target as Icon;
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
        reference = new WeakReference(result);
        IconCache[name] = reference;
      }
      return result;
    }

    public static Bitmap GetBitmap(string name)
    {
      Bitmap result;
      WeakReference reference;
      if (BitmapCache.TryGetValue(name, out reference))
      {
        result = reference.Target as Bitmap;
        if (result == null)
        {
          result = new Bitmap(GetResourceStream("Bitmaps", name));
          reference.Target = result;
        }
      }
      else
      {
        result = new Bitmap(GetResourceStream("Bitmaps", name));
        reference = new WeakReference(result);
        BitmapCache[name] = reference;
      }
      return result;
    }

    #endregion
  }

  #region  Localized versions of PropertyGrid attributes

  [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
  sealed class LDescriptionAttribute : DescriptionAttribute
  {
    bool m_localized;

    public LDescriptionAttribute(string description) : base(description) { }

    public override string Description
    {
      get
      {
        // Translation runs once per attribute instance: the stored key is replaced by its resource
        // text, or kept when LR.GetString returns null, and the flag stops further lookups.
        if (!m_localized)
        {
          DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
          m_localized = true;
        }
        return base.Description;
      }
    }
  }

  [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
  sealed class LCategoryAttribute : CategoryAttribute
  {
    public LCategoryAttribute(string category) : base(category) { }
    /// <summary>
    /// CategoryAttribute calls this on first access to Category; a null result leaves the original
    /// category name in place.
    /// </summary>
    protected override string GetLocalizedString(string name)
    {
      return LR.GetString(name);
    }
  }

  [Serializable, AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
  sealed class LDisplayNameAttribute : DisplayNameAttribute
  {
    bool m_localized;

    public LDisplayNameAttribute(string displayName) : base(displayName) { }

    public override string DisplayName
    {
      get
      {
        if (!m_localized)
        {
          // Same one-time lookup as LDescriptionAttribute, applied to the display name.
          DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
          m_localized = true;
        }
        return DisplayNameValue;
      }
    }
  }
  #endregion
}
