/*
 * Loads localized strings, objects, icons and bitmaps from the assembly's embedded resources. It
 * also supplies property-grid attributes whose category, description and display name are looked
 * up through those strings. Resource names are built from this namespace, so the embedded tables
 * and the icon and bitmap folders must keep matching paths. Icons and bitmaps are cached by name
 * through weak references, so the garbage collector can reclaim unused images while repeat
 * requests reuse live ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;


namespace Ralvatix.Tools.CompoundFile.Resources;

#region LR

internal static class LR
{
    #region resource manager

    /// <summary>
    /// The base name resolves to Ralvatix.Tools.CompoundFile.Resources.Strings, so the strings
    /// table must be embedded under exactly that name.
    /// </summary>
    private static readonly ResourceManager StringsResourceManager =
			 new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

    private static readonly ResourceManager ObjectsResourceManager =
			 new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

    #endregion
    #region Implementation

    /// <summary>
    /// Returns null when the key is missing, and the attribute classes below rely on that to keep
    /// their untranslated text.
    /// </summary>
    public static string? GetString(string name)
    {
        string? s = StringsResourceManager.GetString(name);

        return s;
    }

    /// <summary>
    /// Formats with the current UI culture, so placeholder output follows the user's language
    /// settings.
    /// </summary>
    public static string GetString(string name, params object[] args)
    {
        return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name)!, args);
    }

    public static object? GetObject(string name)
    {
        return ObjectsResourceManager.GetObject(name);
    }

    /// <summary>
    /// For folder "Icons" and name "open.ico", this asks for
    /// Ralvatix.Tools.CompoundFile.Resources.Icons.open.ico, and it returns null when no such
    /// resource is embedded.
    /// </summary>
    public static Stream? GetResourceStream(string folder, string name)
    {
        return typeof(LR)
            .Assembly
            .GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
    }

    private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

    private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

    public static Icon? GetIcon(string name)
    {
        Icon? icon;

        // If a cached icon has been collected, it is reloaded and stored back into the same
        // WeakReference, so the dictionary keeps one entry per name.
        if (IconCache.TryGetValue(name, out WeakReference? reference))
        {
            icon = reference.Target as Icon;
            if (icon == null)
            {
                using (Stream stream = GetResourceStream("Icons", name)!)
                {
                    icon = new Icon(stream);
                }

                reference.Target = icon;
            }
        }
        else
        {
            using (Stream stream = GetResourceStream("Icons", name)!)
            {
                icon = new Icon(stream);
            }
            reference = new WeakReference(icon);
            IconCache[name] = reference;
        }

        return icon;
    }

    public static Bitmap? GetBitmap(string name)
    {
        Bitmap? bitmap;

        // Works the same way as the icon cache, reusing the existing WeakReference when its bitmap
        // has been collected.
        if (BitmapCache.TryGetValue(name, out WeakReference? reference))
        {
            bitmap = reference.Target as Bitmap;

            if (bitmap == null)
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name)!);

                reference.Target = bitmap;
            }
        }
        else
        {
            bitmap = new Bitmap(GetResourceStream("Bitmaps", name)!);
            reference = new WeakReference(bitmap);
            BitmapCache[name] = reference;
        }

        return bitmap;
    }

    #endregion
}

#endregion

[Serializable]
[AttributeUsage(
    AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event
)]
internal sealed class LCategoryAttribute : CategoryAttribute
{
    public LCategoryAttribute(string? category) : base(category)
    {
    }

    /// <summary>
    /// CategoryAttribute calls this when the category is first read. Returning null for an unknown
    /// key keeps the given category text.
    /// </summary>
    protected override string? GetLocalizedString(string name)
    {
        return LR.GetString(name); 
    }
}

[Serializable]
[AttributeUsage(
    AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event
)]
internal sealed class LDescriptionAttribute : DescriptionAttribute
{
    public LDescriptionAttribute(string? description) : base(description)
    {
    }

    /// <summary>
    /// The description is looked up once on first read and then cached; a missing key keeps the
    /// given text.
    /// </summary>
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

    /// <summary>
    /// Set after the first lookup because DescriptionValue is overwritten with the translated text,
    /// which must not then be looked up again as a key.
    /// </summary>
    private bool m_localized = false;
}

[Serializable]
[AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event
)]
internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
{
    public LDisplayNameAttribute(string? displayName) :
        base(displayName) { }

    /// <summary>
    /// Translates DisplayNameValue on first read and keeps the given text when no resource matches.
    /// m_localized ensures the lookup runs only once.
    /// </summary>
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

    private bool m_localized = false;
}
