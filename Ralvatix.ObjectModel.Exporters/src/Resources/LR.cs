/*
 * Serves this assembly's localized strings, resource objects, embedded streams, icons and bitmaps,
 * plus three component-model attributes that localize their own text through it. Strings and
 * objects come from two ResourceManagers whose base names sit under this namespace, while streams
 * are found by manifest name. Icons and bitmaps are cached per name behind weak references. A live
 * image is handed out again, and a collected one is loaded afresh on the next request. Each
 * attribute swaps its key for the looked-up string the first time its text is read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using Constraints = Ralvatix.Tools.Utilities.Constraints;

namespace Ralvatix.ObjectModel.Exporters.Resources
{
    internal static class LR
    {
        /// <summary>
        /// The base name is this namespace plus ".Strings". Lookups use the current UI culture with
        /// the usual resource fallback.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager
            = new ResourceManager(typeof(LR).Namespace + @".Strings", typeof(LR).Assembly);

        private static readonly ResourceManager ObjectsResourceManager
            = new ResourceManager(typeof(LR).Namespace + @".Objects", typeof(LR).Assembly);

        /// <summary>
        /// Returns null when no string has that name. The attributes below rely on this to keep
        /// their original text.
        /// </summary>
        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        /// <summary>
        /// The looked-up string is the format pattern. With a missing name it is null, and
        /// string.Format throws ArgumentNullException.
        /// </summary>
        public static string GetString(string name, params object[] args)
        {
            return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Folder and name are joined to the namespace with dots, so folder "Icons" and name
        /// "SystemTag.ico" give Ralvatix.ObjectModel.Exporters.Resources.Icons.SystemTag.ico.
        /// Returns null when no such resource is embedded.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + @"." + folder + @"." + name);
        }

        /// <summary>
        /// Entries are never removed. A dead entry is revived in place by setting its Target.
        /// </summary>
        private static readonly Dictionary<string, System.WeakReference> IconCache = new Dictionary<string, System.WeakReference>();
        private static readonly Dictionary<string, System.WeakReference> BitmapCache = new Dictionary<string, System.WeakReference>();

        /// <summary>
        /// While the icon stays alive, every caller asking for the same name gets the same
        /// instance.
        /// </summary>
        public static Icon GetIcon(string name)
        {
            Icon icon;
            System.WeakReference wr;

            if (IconCache.TryGetValue(name, out wr))
            {
                icon = wr.Target as Icon;

                if (icon == null)
                {
                    // Reload after collection.
                    using (Stream stream = GetResourceStream(@"Icons", name))
                    {
                        // Icon reads the whole stream when it is built, so the stream can be
                        // closed right after.
                        icon = new Icon(stream);
                    }
                    wr.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream(@"Icons", name))
                {
                    icon = new Icon(stream);
                }
                wr = new System.WeakReference(icon);
                IconCache[name] = wr;
            }

            return icon;
        }

        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            System.WeakReference wr;

            if (BitmapCache.TryGetValue(name, out wr))
            {
                bitmap = wr.Target as Bitmap;

                if (bitmap == null)
                {
                    // The stream is left open, since GDI+ needs a bitmap's source stream for as
                    // long as the bitmap lives.
                    bitmap = new Bitmap(GetResourceStream(@"Bitmaps", name));
                    wr.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream(@"Bitmaps", name));
                wr = new System.WeakReference(bitmap);
                BitmapCache[name] = wr;
            }

            return bitmap;
        }
    }

    [System.Serializable]
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this once, on the first read of Category, passing the key given
        /// to the constructor. A null result keeps the key as the category.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    [System.Serializable]
    [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Set after the first lookup, so that later reads do not treat the translated text as a
        /// key.
        /// </summary>
        private bool m_localized;

        public LDescriptionAttribute(string description) : base(description)
        {
        }

        public override string Description
        {
            get
            {
                // The lookup runs only once. After that DescriptionValue holds the looked-up text,
                // so it is not looked up again as a key. A missing key keeps the given text.
                if (!m_localized)
                {
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }

                return base.Description;
            }
        }
    }

    [System.Serializable]
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Property | System.AttributeTargets.Field | System.AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private bool m_localized;

        public LDisplayNameAttribute(string displayName) : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                // Same one-time swap as LDescriptionAttribute: a missing key leaves the given
                // display name in place.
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
