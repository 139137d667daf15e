/*
 * LR serves this assembly's resources: strings and objects through two ResourceManagers built from
 * the namespace plus ".Strings" or ".Objects", and icons and bitmaps from embedded manifest
 * resources. Icons and bitmaps are cached per name behind weak references, so a repeated request
 * returns the same instance until it is collected, then rebuilds it from the stream. The three
 * attributes pass their constructor text to LR.GetString as a key, so category, description and
 * display name show localized text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Ralvatix.ObjectModel.OPCDAConnector.Resources
{
    static class LR
    {
        static readonly ResourceManager StringsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        static readonly ResourceManager ObjectsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);


        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }


        /// <summary>
        /// The text is formatted with CurrentUICulture. A name with no entry passes null as the
        /// format, and string.Format rejects that with ArgumentNullException.
        /// </summary>
        public static string GetString(string name, params object[] args)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                StringsResourceManager.GetString(name), args);
        }


        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }


        /// <summary>
        /// On a hit whose target is still alive, the cached icon is returned. On a hit whose target
        /// was collected, the icon is reloaded into the same WeakReference. On a miss, a new entry
        /// is added. The Icon is built inside the using block, so the stream can be disposed right
        /// after.
        /// </summary>
        public static Icon GetIcon(string name)
        {
            Icon icon;
            WeakReference wr;
            if (IconCache.TryGetValue(name, out wr))
            {
                icon = wr.Target as Icon;
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    wr.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                wr = new WeakReference(icon);
                IconCache[name] = wr;
            }

            return icon;
        }


        /// <summary>
        /// Unlike GetIcon, the stream is not disposed here, because a Bitmap built from a stream
        /// needs that stream for as long as the Bitmap lives.
        /// </summary>
        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            WeakReference wr;
            if (BitmapCache.TryGetValue(name, out wr))
            {
                bitmap = wr.Target as Bitmap;
                if (bitmap == null)
                {
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    wr.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                wr = new WeakReference(bitmap);
                BitmapCache[name] = wr;
            }

            return bitmap;
        }


        /// <summary>
        /// The manifest name is namespace, folder and name joined by dots. For example, "Icons" and
        /// "Tag.ico" give "Ralvatix.ObjectModel.OPCDAConnector.Resources.Icons.Tag.ico".
        /// GetManifestResourceStream returns null when nothing matches.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(
                typeof(LR).Namespace + '.' + folder + '.' + name);
        }


        /// <summary>
        /// Entries are keyed by resource name and never removed; only their targets are replaced
        /// after collection.
        /// </summary>
        static readonly Dictionary<string, WeakReference> IconCache =
            new Dictionary<string, WeakReference>();

        static readonly Dictionary<string, WeakReference> BitmapCache =
            new Dictionary<string, WeakReference>();
    }

    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category)
            : base(category) { }


        /// <summary>
        /// CategoryAttribute calls this when Category is first read; a null result leaves the
        /// constructor text as the category.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }


    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Set after the first read, so the resource lookup happens once per attribute instance.
        /// </summary>
        bool m_localized;

        public LDescriptionAttribute(string description)
            : base(description) { }


        public override string Description
        {
            get
            {
                if (!m_localized)
                {
                    // A missing entry keeps the key itself as the shown text.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }


    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        bool m_localized;

        public LDisplayNameAttribute(string displayName)
            : base(displayName) { }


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
