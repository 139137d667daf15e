using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources
{
    #region LR class

    /// <summary>
    /// Assembly resources.
    /// </summary>
    internal static class LR
    {
        /// <summary>
        /// Base names are derived from this class's namespace, so moving LR to another namespace
        /// breaks every lookup unless the .resx files move with it.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
        private static readonly ResourceManager ObjectsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        // Dictionaries to cache icons and bitmaps contained in the assembly.
        private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        /// <summary>
        /// Weak references let the GC reclaim icons and bitmaps that nobody uses; the key stays and
        /// the image is reloaded on demand. The dictionaries have no locking, so calls are expected
        /// on one thread.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Localized string for name supplied.</returns>
        public static string GetString(string name)
        {
            // Returns null when the name is missing from the resources.
            return StringsResourceManager.GetString(name);
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="args">The args.</param>
        /// <returns>Localized formatted string for name supplied.</returns>
        public static string GetString(string name, params object[] args)
        {
            // A missing name passes a null format, so string.Format throws ArgumentNullException
            // instead of returning null.
            return string.Format(
                CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>An object from file.</returns>
        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Gets the resource stream.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="name">The name.</param>
        /// <returns>Stream obtained from resource file.</returns>
        public static Stream GetResourceStream(string folder, string name)
        {
            // The manifest name is Namespace.folder.name, so for folder "Icons" and name "a.ico"
            // it is "...Resources.Icons.a.ico". It returns null when nothing is embedded under
            // that name.
            return typeof(LR).Assembly.GetManifestResourceStream(
                typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Icon from resource.</returns>
        public static Icon GetIcon(string name)
        {
            Icon result;
            WeakReference reference;

            if (IconCache.TryGetValue(name, out reference))
            {
                // The entry can exist while its target has been collected, so Target is checked
                // and the image rebuilt in place.
                result = reference.Target as Icon;

                if (result == null)
                {
                    // If the stream is null the Icon constructor throws, and nothing is cached for
                    // that name.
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

        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Bitmap from resource.</returns>
        public static Bitmap GetBitmap(string name)
        {
            Bitmap bmp;
            WeakReference reference;

            if (BitmapCache.TryGetValue(name, out reference))
            {
                bmp = reference.Target as Bitmap;

                if (bmp == null)
                {
                    // The stream is never disposed; GDI+ needs it to stay open for the whole life
                    // of a Bitmap loaded from a stream.
                    bmp = new Bitmap(GetResourceStream("Bitmaps", name));
                    reference.Target = bmp;
                }
            }
            else
            {
                bmp = new Bitmap(GetResourceStream("Bitmaps", name));
                reference = new WeakReference(bmp);
                BitmapCache[name] = reference;
            }

            return bmp;
        }
    }

    #endregion // LR class

    #region LCategoryAttribute class
    /// <summary>
    /// Localized version of the CategoryAttribute.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="category">Category name.</param>
        public LCategoryAttribute(string category): base(category)
        {
        }

        /// <summary>
        /// Returns the localized category name.
        /// </summary>
        /// <param name="value">Category name.</param>
        /// <returns>Localized name.</returns>
        protected override string GetLocalizedString(string value)
        {
            // The base class calls this once and caches the result; a key missing from the strings
            // gives null, which the base then treats as the raw category.
            return LR.GetString(value);
        }
    }
    #endregion // LCategoryAttribute class

    #region LDescriptionAttribute class

    /// <summary>
    /// Localized version of the DescriptionAttribute.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="description">Description.</param>
        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

        /// <summary>
        /// Returns the localized description.
        /// </summary>
        /// <returns>Localized description.</returns>
        public override string Description
        {
            get 
            {
                if (!m_localized)
                {
                    // Translates on first read only, because DescriptionValue is overwritten and a
                    // second lookup would use the translated text as a key. Without locking, two
                    // threads may both translate.
                    this.DescriptionValue = LR.GetString(this.DescriptionValue) ?? this.DescriptionValue;
                    m_localized = true;
                }

                return base.Description;
            }
        }

        private bool m_localized = false;
    }

    #endregion // LDescriptionAttribute class

    #region LDisplayNameAttribute class

    /// <summary>
    /// Localized version of the DisplayNameAttribute.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        /// <summary>
        /// Returns the localized display name.
        /// </summary>
        /// <returns>Localized display name.</returns>
        public override string DisplayName
        {
            get
            {
                if (!m_localized)
                {
                    // Same first-read-only rule as the description; a missing key keeps the given
                    // text.
                    this.DisplayNameValue = LR.GetString(this.DisplayNameValue) ?? this.DisplayNameValue;
                    m_localized = true;
                }

                return this.DisplayNameValue;
            }
        }

        private bool m_localized = false;
    }

    #endregion // LDisplayNameAttribute class
}
