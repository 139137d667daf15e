namespace Ralvatix.TDS.Tools.Resources
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.IO;
  using System.Collections.Generic;
  using System.Resources;

  static class LR
  {
    /// <summary>
    /// Gets reference to the resource manager 
    /// for string keys in resources.
    /// </summary>
    static readonly ResourceManager StringsResourceManager = new ResourceManager(
      typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
    /// <summary>
    /// Gets reference to the resource manager 
    /// for object keys in resources.
    /// </summary>
    static readonly ResourceManager ObjectsResourceManager = new ResourceManager(
      typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

    /// <summary>
    /// Gets string value from string resources by specified key.
    /// </summary>
    /// <param name="name">Key to search.</param>
    /// <returns>Value of string resource for specified key.</returns>
    public static string GetString(string name)
    {
      string result = StringsResourceManager.GetString(name);
      return result;
    }

    /// <summary>
    /// Gets string value from string resources by specified key as format string.
    /// </summary>
    /// <param name="name">Key to search.</param>
    /// <param name="args">Parameters to format string.</param>
    /// <returns>Formatted value of string resource for specified key.</returns>
    public static string GetString(string name, params object[] args)
    {
      return string.Format(CultureInfo.CurrentUICulture,
       StringsResourceManager.GetString(name), args);
    }

    /// <summary>
    /// Gets object value from resources by specified key.
    /// </summary>
    /// <param name="name">Key to serach.</param>
    /// <returns>Value of resource for specified key.</returns>
    public static object GetObject(string name)
    {
      return ObjectsResourceManager.GetObject(name);
    }

    public static Stream GetResourceStream(string folder, string name)
    {
      return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
    }

    static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
    static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

    public static Icon GetIcon(string name)
    {
      Icon result;
      WeakReference iconReference;

      if (IconCache.TryGetValue(name, out iconReference))
      {
        result = iconReference.Target as Icon;
        if (result == null)
        {
          using (Stream stream = GetResourceStream("Icons", name))
          {
              result = new Icon(stream);
          }
          iconReference.Target = result;
        }
      }
      else
      {
        using (Stream stream = GetResourceStream("Icons", name))
        {
            result = new Icon(stream);
        }
        iconReference = new WeakReference(result);
        IconCache[name] = iconReference;
      }

      return result;
    }

    public static Bitmap GetBitmap(string name)
    {
      Bitmap result;
      WeakReference bmpReference;

      if (BitmapCache.TryGetValue(name, out bmpReference))
      {
        result = bmpReference.Target as Bitmap;
        if (result == null)
        {
          result = new Bitmap(GetResourceStream("Bitmaps", name));
          bmpReference.Target = result;
        }
      }
      else
      {
        result = new Bitmap(GetResourceStream("Bitmaps", name));
        bmpReference = new WeakReference(result);
        BitmapCache[name] = bmpReference;
      }

      return result;
    }
  }

  [Serializable]
  [AttributeUsage(AttributeTargets.Property |
    AttributeTargets.Event |
    AttributeTargets.Field)]
  internal sealed class LCategoryAttribute : CategoryAttribute
  {
    public LCategoryAttribute(string category) : base(category) { }

    protected override string GetLocalizedString(string name)
    {
      return LR.GetString(name);
    }
  }

  [Serializable]
  [AttributeUsage(AttributeTargets.Property |
    AttributeTargets.Event |
    AttributeTargets.Field)]
  internal sealed class LDescriptionAttribute : DescriptionAttribute
  {
    bool m_localized;

    public LDescriptionAttribute(string description) : base(description) { }

    public override string Description
    {
      get
      {
        if (!m_localized)
        {
          DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
          m_localized = true;
        }

        return base.Description;
      }
    }
  }

  [Serializable]
  [AttributeUsage(AttributeTargets.Class |
    AttributeTargets.Property |
    AttributeTargets.Event |
    AttributeTargets.Field)]
  internal sealed class LDisplayNameAttribute : DisplayNameAttribute
  {
    bool m_localized;

    public LDisplayNameAttribute(string displayName) : base(displayName) { }

    public override string DisplayName
    {
      get
      {
        if (!m_localized)
        {
          DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
          m_localized = true;
        }

        return DisplayNameValue;
      }
    }
  }
}
