using System;

namespace Ralvatix.SCADA.WebControl.Resources
{
    internal static class LR
    {
        private static readonly System.Resources.ResourceManager StringsResourceManager = new System.Resources.ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
        private static readonly System.Resources.ResourceManager ObjectsResourceManager = new System.Resources.ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
        private static readonly System.Collections.Generic.Dictionary<string, System.WeakReference> IconCache = new System.Collections.Generic.Dictionary<string, System.WeakReference>();
        private static readonly System.Collections.Generic.Dictionary<string, System.WeakReference> BitmapCache = new System.Collections.Generic.Dictionary<string, System.WeakReference>();

        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        public static string GetString(string name, params object[] args)
        {
            return String.Format(System.Globalization.CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        public static System.IO.Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        public static System.Drawing.Icon GetIcon(string name)
        {
            System.Drawing.Icon resIcon;

            System.WeakReference iconReference;
            if (IconCache.TryGetValue(name, out iconReference))
            {
                resIcon = iconReference.Target as System.Drawing.Icon;
                if (resIcon == null)
                {
                    using (System.IO.Stream stream = GetResourceStream("Icons", name))
                    {
                        resIcon = new System.Drawing.Icon(stream);
                    }
                    iconReference.Target = resIcon;
                }
            }
            else
            {
                using (System.IO.Stream stream = GetResourceStream("Icons", name))
                {
                    resIcon = new System.Drawing.Icon(stream);
                }
                iconReference = new System.WeakReference(resIcon);
                IconCache[name] = iconReference;
            }

            return resIcon;
        }

        public static System.Drawing.Bitmap GetBitmap(string name)
        {
            System.Drawing.Bitmap resBitmap;

            System.WeakReference bitmapReference;
            if (BitmapCache.TryGetValue(name, out bitmapReference))
            {
                resBitmap = bitmapReference.Target as System.Drawing.Bitmap;
                if (resBitmap == null)
                {
                    resBitmap = new System.Drawing.Bitmap(GetResourceStream("Bitmaps", name));
                    bitmapReference.Target = resBitmap;
                }
            }
            else
            {
                resBitmap = new System.Drawing.Bitmap(GetResourceStream("Bitmaps", name));
                bitmapReference = new System.WeakReference(resBitmap);
                BitmapCache[name] = bitmapReference;
            }

            return resBitmap;
        }
    }
}

namespace Ralvatix.SCADA.WebControl.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        public LCategoryAttribute(string category) : base(category) { }
        protected override string GetLocalizedString(string name)
        {
            return LR.GetString(name);
        }
    }
}

namespace Ralvatix.SCADA.WebControl.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private bool m_localized;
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
}

namespace Ralvatix.SCADA.WebControl.Resources
{
    [Serializable, AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        private bool m_localized;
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
