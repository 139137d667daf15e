using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using System.Reflection;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources
{
    /// <summary>
    /// Localized strings and objects, and icons and bitmaps from embedded resources under this
    /// namespace.
    /// </summary>
    internal static class LR
    {
        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        public static string GetString(string name, params object[] args)
        {
            // ResourceManager.GetString returns null for an unknown name, and string.Format then
            // throws ArgumentNullException.
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        public static Stream GetResourceStream(string folder, string name)
        {
            // The resource name is namespace, folder and file name joined by dots, for example
            // "<namespace>.Icons.<name>". An unknown name yields a null stream.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + @"." + folder + "." + name);
        }

        /// <summary>
        /// The same icon instance goes to every caller while it is alive, so disposing it affects
        /// them all. The dictionaries are not locked, so calls are assumed to come from one thread.
        /// </summary>
        public static Icon GetIcon(string name)
        {
            Icon icon;

            WeakReference iconWR;
            // A collected entry keeps its WeakReference, which is refilled in place.
            if (IconCache.TryGetValue(name, out iconWR))
            {
                icon = iconWR.Target as Icon;
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream(@"Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    iconWR.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream(@"Icons", name))
                {
                    icon = new Icon(stream);
                }
                iconWR = new WeakReference(icon);
                IconCache[name] = iconWR;
            }
            return icon;
        }

        /// <summary>
        /// Cached like GetIcon, with the same sharing and threading rules.
        /// </summary>
        public static Bitmap GetBitmap(string name)
        {
            Bitmap bmp;

            WeakReference bmpWR;
            if (BitmapCache.TryGetValue(name, out bmpWR))
            {
                bmp = bmpWR.Target as Bitmap;
                if (bmp == null)
                {
                    bmp = new Bitmap(GetResourceStream(@"Bitmaps", name));
                    bmpWR.Target = bmp;
                }
            }
            else
            {
                bmp = new Bitmap(GetResourceStream(@"Bitmaps", name));
                bmpWR = new WeakReference(bmp);
                BitmapCache[name] = bmpWR;
            }
            return bmp;
        }

        static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + @".Strings", typeof(LR).Assembly);
        static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + @".Objects", typeof(LR).Assembly);

        static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
    }

    // Summary:
    //     Specifies the name of the category in which to group the property or event
    //     when displayed in a System.Windows.Forms.PropertyGrid control set to Categorized
    //     mode.
    [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// CategoryAttribute passes its category text here as the resource key.
        /// </summary>
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }

    // Summary:
    //     Specifies a description for a property or event.
    [Serializable, AttributeUsage((AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event))]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        // Summary:
        //     Initializes a new instance of the System.ComponentModel.DescriptionAttribute
        //     class.
        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

        // Summary:
        //     Gets the description stored in this attribute.
        //
        // Returns:
        //     The description stored in this attribute.
        public override string Description
        {
            get
            {
                // The flag ensures lookup happens once. Without it, the localized text would be
                // looked up again as a key.
                if (!m_localized)
                {
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }

        private bool m_localized = false;
    }

    // Summary:
    //     Specifies the display name for a property, event, or public void method which
    //     takes no arguments.
    [Serializable, AttributeUsage((AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event))]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        // Summary:
        //     Initializes a new instance of the System.ComponentModel.DisplayNameAttribute
        //     class.
        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        // Summary:
        //     Gets the display name for a property, event, or public void method which takes
        //     no arguments stored in this attribute.
        //
        // Returns:
        //     The display name.
        public override string DisplayName
        {
            get
            {
                // Same rule as LDescriptionAttribute: the key is replaced by its localized text on
                // first read.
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
}
