using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;


namespace Ralvatix.Tools.Scripting.Resources
{
    /// <summary>
    /// Locale provider.
    /// </summary>
    internal static class LR
    {
        #region Constants

        /// <summary>
        /// Name of string resources.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        /// <summary>
        /// Name of object resources.
        /// </summary>
        private static readonly ResourceManager ObjectsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// The icons.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

        /// <summary>
        /// The bitmaps.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        #endregion

        #region Static methods

        /// <summary>
        /// Gets the specified string.
        /// </summary>
        public static string GetString(string name)
        {
            // Returns null when the name is not found in the Strings resources.
            return StringsResourceManager.GetString(name);
        }

        /// <summary>
        /// Gets the specified string formatted.
        /// </summary>
        public static string GetString(string name, params object[] args)
        {
            // Formats with the UI culture, so numbers and dates follow the user's display
            // language.
            return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        /// <summary>
        /// Gets the specified resource object.
        /// </summary>
        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Gets the specified stream.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            // The manifest name is built as namespace, folder and file joined by dots; a missing
            // resource yields a null stream.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Gets the specified icon.
        /// </summary>
        /// <param name="name">Name of the icon.</param>
        public static Icon GetIcon(string name)
        {
            // Icons are cached through weak references, so an unused icon can be collected and is
            // reloaded on next request.
            Icon icon;
            WeakReference weakRef;

            // Get from cache if available
            if (IconCache.TryGetValue(name, out weakRef))
            {
                // If available and alive
                icon = weakRef.Target as Icon;

                // If not, initialize again
                if (icon == null)
                {
                    // The entry exists but its icon was collected; reloading and retargeting the
                    // same weak reference keeps one cache entry per name.
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    weakRef.Target = icon;
                }
            }
            else
            {
                // Create a new one
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                // Callers share the returned instance, so disposing it affects every other holder
                // of the same icon.
                weakRef = new WeakReference(icon);
                IconCache[name] = weakRef;
            }

            // The cache is a plain dictionary with no locking, so calls are expected from one
            // thread only.
            return icon;
        }


        /// <summary>
        /// Gets the specified bitmap.
        /// </summary>
        /// <param name="name">Name of the bitmap.</param>
        public static Bitmap GetBitmap(string name)
        {
            // Same weak-reference cache scheme as icons, but kept in a separate dictionary under
            // the Bitmaps folder.
            Bitmap bitmap;
            WeakReference weakRef;

            // Get from cache if available
            if (BitmapCache.TryGetValue(name, out weakRef))
            {
                // If available and alive
                bitmap = weakRef.Target as Bitmap;

                // If not, initialize again
                if (bitmap == null)
                {
                    // A collected bitmap is rebuilt from the embedded stream and stored back in
                    // the existing weak reference.
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    weakRef.Target = bitmap;
                }
            }
            else
            {
                // Create a new one
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                // The bitmap is shared across callers; disposing it leaves the cached reference
                // pointing at a disposed image until it is collected.
                weakRef = new WeakReference(bitmap);
                BitmapCache[name] = weakRef;
            }

            // Not thread-safe: concurrent callers could both miss the cache and load separate
            // bitmaps.
            return bitmap;
        }

        #endregion
    }


    /// <summary>
    /// Represents a localized Category attribute.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LCategoryAttribute"/> class.
        /// </summary>
        /// <param name="category">The name of the category.</param>
        public LCategoryAttribute(string category) :
            base(category)
        {
        }

        /// <summary>
        /// Looks up the localized name of the specified category.
        /// </summary>
        /// <param name="name">The category for which the localized name is needed.</param>
        protected override string GetLocalizedString(string name)
        {
            // The category text given in the attribute acts as the resource key, and the base
            // class calls this when the category is first read.
            return LR.GetString(name);
        }
    }


    /// <summary>
    /// Provides access to a localized attribute property.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="description">The text of the <see cref="DescriptionAttribute.Description"/>.</param>
        public LDescriptionAttribute(string description) :
            base(description)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the text for a description.
        /// </summary>
        public override string Description
        {
            get
            {
                // Localizes once on first read; the resource key is then replaced by the localized
                // text.
                if (!m_localized)
                {
                    // If the key is missing, the given text is kept.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                // Reads the base property, which returns the now-localized value.
                return base.Description;
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Denotes whether the description is localized.
        /// </summary>
        private bool m_localized;

        #endregion
    }


    /// <summary>
    /// Provides localized display names.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="displayName">Name of the display.</param>
        public LDisplayNameAttribute(string displayName) :
            base(displayName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replaces the default display name with a localized display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The display name given in the attribute is a resource key, translated once and
                // then cached in place.
                if (!m_localized)
                {
                    // A missing key keeps the given text.
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }

                // Returns the stored value directly, since it already holds the localized text.
                return DisplayNameValue;
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Denotes whether the name has been localized.
        /// </summary>
        private bool m_localized;

        #endregion
    }
}
