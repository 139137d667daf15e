/*
 * Gives static access to this assembly's localized resources: strings and other objects through
 * two ResourceManagers named after the LR namespace, and icons and bitmaps read from embedded
 * manifest resources into weak-reference caches. The three attribute classes pass their texts
 * through LR.GetString. Component descriptors can therefore be declared with resource keys and
 * still show text for the current UI culture. The caches are static and shared by every caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Resources;
using System.IO;

namespace Ralvatix.ObjectModel.Reports.Resources
{
    /// <summary>
    /// Хелпер для получения локализованных текстов и ресурсов через статические методы.
    /// </summary>
    internal static class LR
    {
#pragma warning disable 1591

        /// <summary>
        /// Looks the key up in the Strings set for the current UI culture. A missing entry yields
        /// null, which LDescriptionAttribute and LDisplayNameAttribute turn back into the key.
        /// </summary>
        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }
        /// <summary>
        /// Fills the looked-up format with args under CurrentUICulture, so a "{0:N1}" placeholder
        /// given 1.5 uses that culture's decimal separator. A missing entry gives string.Format a
        /// null format, which throws ArgumentNullException.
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
        /// Joins namespace, folder and name with dots: folder "Icons" and name "Open.ico" give
        /// "Ralvatix.ObjectModel.Reports.Resources.Icons.Open.ico". GetManifestResourceStream
        /// returns null when nothing is embedded under that name.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Caches icons only through weak references, so an icon can be collected once no caller
        /// holds it. The dictionary entry stays, and the next call reloads the icon into that same
        /// WeakReference. While an icon is alive, every caller gets the same instance.
        /// </summary>
        public static Icon GetIcon(string name)
        {
            Icon result;
            WeakReference resultRef;

            if (IconCache.TryGetValue(name, out resultRef))
            {
                result = resultRef.Target as Icon;
                if (result == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        result = new Icon(stream);
                    }
                    resultRef.Target = result;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    result = new Icon(stream);
                }
                resultRef = new WeakReference(result);
                IconCache[name] = resultRef;
            }


            return result;
        }

        /// <summary>
        /// Follows the GetIcon pattern, but uses the Bitmaps folder and its own cache, so an icon
        /// and a bitmap with the same file name never collide.
        /// </summary>
        public static Bitmap GetBitmap(string name)
        {
            Bitmap result;
            WeakReference resultRef;

            if (BitmapCache.TryGetValue(name, out resultRef))
            {
                result = resultRef.Target as Bitmap;
                if (result == null)
                {
                    result = new Bitmap(GetResourceStream("Bitmaps", name));
                    resultRef.Target = result;
                }
            }
            else
            {
                result = new Bitmap(GetResourceStream("Bitmaps", name));
                resultRef = new WeakReference(result);
                BitmapCache[name] = resultRef;
            }


            return result;
        }

#pragma warning restore 1591
        /// <summary>
        /// Uses base name "&lt;LR namespace&gt;.Strings" in this assembly; a lookup for a specific
        /// culture falls back through parent cultures to the neutral resources.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager = new ResourceManager(
            typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(
            typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// Keyed by resource file name. Entries are added but never removed, even after their
        /// targets are collected.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
    }

    /// <summary>
    /// Локализованный аттрибут <see cref="CategoryAttribute"/>
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="category">Строка из ресурсов для локализации содержимого категории</param>
        public LCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// Локализация по имени. Если нет в ресурсах, то вернет имя.
        /// </summary>
        /// <param name="name">Имя для локализации</param>
        /// <returns>Локализованная строка</returns>
        protected override string GetLocalizedString(string name)
        {
            // Returns the raw lookup, which is null for a key that is not in the Strings
            // resources; the CategoryAttribute base handles that case.
            return LR.GetString(name);
        }
    }


    /// <summary>
    /// Локализованный аттрибут <see cref="DescriptionAttribute"/>
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        //признак локализации элемента
        private bool m_localized;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="description">Строка из ресурсов для локализации содержимого описания элемента</param>
        public LDescriptionAttribute(string description)
            : base(description)
        {
        }

        /// <summary>
        /// Локализованный тест названия
        /// </summary>
        public override string Description
        {
            // Replaces the stored key with its localized text on the first read and marks the
            // instance done. Later reads skip the lookup, so a later UI culture change does not
            // re-translate it; a key such as "Desc_Name" with no entry stays "Desc_Name".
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

    /// <summary>
    /// Локализованный аттрибут <see cref="DisplayNameAttribute"/>
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        //признак локализации элемента
        private bool m_localized;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="displayName">Строка из ресурсов для локализации содержимого названия элемента</param>
        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        /// <summary>
        /// Локализованный тест названия
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (!m_localized)
                {
                    // Like LDescriptionAttribute, this localizes once per instance. A missing
                    // entry keeps the given text.
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }
                // Returns the field rather than base.DisplayName; after the first read it holds
                // either the localized text or the original key.
                return DisplayNameValue;
            }
        }
    }
}
