/*
 * Looks up localized strings and objects in two resource tables named after this namespace and
 * assembly, and opens embedded files by folder and name. GetIcon and GetBitmap cache their images
 * per name through weak references, so an image still held elsewhere is handed out again, while
 * one that has been collected is rebuilt from its embedded stream into the same cache entry. The
 * three attribute classes pass their category, description and display-name text through
 * GetString, so property grids show the translated text and fall back to the raw key.
 */
using System;

using System.Resources;
using System.Reflection;
using Ralvatix.ObjectModel.Resources;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace Ralvatix.ObjectModel.OPCAEConnector.Resources
{
    internal static class LR
    {
        /// <summary>
        /// The base name joins the namespace with ".Strings", giving
        /// "Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings". ResourceManager then applies
        /// its usual culture fallback.
        /// </summary>
        static readonly ResourceManager StringsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        static readonly ResourceManager ObjectsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// Keys are file names inside the Icons or Bitmaps folder. Entries are never removed, only
        /// their targets refilled, so each dictionary holds at most one entry per distinct name
        /// ever requested.
        /// </summary>
        static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        public static string GetString(string name, params object[] args)
        {
            // Formatting uses the current UI culture, so numbers and dates placed into the pattern
            // follow the user's interface language.
            return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        public static Stream GetResourceStream(string folder, string name)
        {
            // Manifest names join namespace, folder and file with dots. For example, ("Icons",
            // "OPCGroup.ico") opens
            // "Ralvatix.ObjectModel.OPCAEConnector.Resources.Icons.OPCGroup.ico".
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        public static Icon GetIcon(string name)
        {
            Icon icon;
            WeakReference iconRef;

            if (IconCache.TryGetValue(name, out iconRef))
            {
                // Target becomes null once the collector has reclaimed the icon. The icon is then
                // rebuilt and stored back into the existing WeakReference instead of adding a
                // second entry.
                icon = iconRef.Target as Icon;

                if (icon == null)
                {
                    // The resource stream is closed as soon as the Icon has been built from it.
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    iconRef.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                iconRef = new WeakReference(icon);
                IconCache[name] = iconRef;
            }

            return icon;
        }

        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            WeakReference bitmapRef;

            // This follows the same lookup as GetIcon: reuse a live target, reload into the
            // existing entry if it was collected, or add a new entry on first request.
            if (BitmapCache.TryGetValue(name, out bitmapRef))
            {
                bitmap = bitmapRef.Target as Bitmap;

                if (bitmap == null)
                {
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    bitmapRef.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                bitmapRef = new WeakReference(bitmap);
                BitmapCache[name] = bitmapRef;
            }

            return bitmap;
        }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this to translate the name given to the constructor. A null
        /// result from GetString leaves the untranslated name in place.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

        /// <summary>
        /// The flag is set after the first read, so the resource table is queried once per
        /// attribute instance. Afterwards DescriptionValue already holds the final text.
        /// </summary>
        bool m_localized;

        public override string Description
        {
            get
            {
                if (!m_localized)
                {
                    // The stored value is used as a resource key. When no string exists for it,
                    // the key itself stays as the description.
                    this.DescriptionValue = LR.GetString(this.DescriptionValue) ?? this.DescriptionValue;
                    m_localized = true;
                }

                return base.Description;
            }
        }
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        bool m_localized;

        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public override string DisplayName
        {   
            get
            {
                if (!m_localized)
                {
                    // This is the same one-time lookup as LDescriptionAttribute: a missing
                    // resource leaves the key as the display name.
                    this.DisplayNameValue = LR.GetString(this.DisplayNameValue) ?? this.DisplayNameValue;
                    m_localized = true;
                }

                return  this.DisplayNameValue;
            }
        }
    }
}
