using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace DataBase.Tools.Resources
{
    /// <summary>
    /// Класс для получения локализованных ресурсов.
    /// </summary>
    internal static class LR
    {
        /// <summary>
        /// Объект предоставляющий доступ к строким ресурсам.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        /// <summary>
        /// Объект предоставляющий доступ к ресурсам, таким как объекты.
        /// </summary>
        private static readonly ResourceManager ObjectsResourceManager =
            new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// Кэш со ссылками на загруженные иконки.
        /// </summary>
        private static readonly Dictionary<String, WeakReference> IconCache =
            new Dictionary<string, WeakReference>();

        /// <summary>
        /// Кэш со ссылками на загруженные изображения.
        /// </summary>
        private static readonly Dictionary<String, WeakReference> BitmapCache =
            new Dictionary<string, WeakReference>();

        /// <summary>
        /// Возвращает строку ресурсов, соответствующую указанному имени.
        /// </summary>
        /// <param name="name">Имя ресурса.</param>
        /// <returns>
        /// Значение ресурса, локализованное для текущей культуры,
        /// или значение null, если сбои поиска в ресурсах.
        /// </returns>
        public static String GetString(String name)
        {
            // ResourceManager returns null for a missing key, so callers must handle null.
            String result = StringsResourceManager.GetString(name);
            return result;
        }

        /// <summary>
        /// Возвращает строку ресурсов, соответствующую указанному имени,
        /// после форматирования.
        /// </summary>
        /// <param name="name">Имя ресурса.</param>
        /// <param name="args">Список аргументов.</param>
        /// <returns>
        /// Значение ресурса, локализованное для текущей культуры,
        /// или значение null, если сбои поиска в ресурсах.
        /// </returns>
        public static String GetString(String name, params Object[] args)
        {
            // A missing key passes a null format to String.Format, which throws
            // ArgumentNullException instead of returning null.
            return String.Format(CultureInfo.CurrentUICulture,
                StringsResourceManager.GetString(name), args);
        }

        /// <summary>
        /// Возвращает объект, соответствующий указанному имени.
        /// </summary>
        /// <param name="name">Имя получаемого ресурса.</param>
        /// <returns>
        /// Значение ресурса, локализованное для текущей культуры.
        /// </returns>
        public static Object GetObject(String name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Возвращает поток для объекта ресурса.
        /// </summary>
        /// <param name="folder">Папка внутри сборки.</param>
        /// <param name="name">Имя ресурса.</param>
        /// <returns>
        /// Поток для объекта ресурса.
        /// </returns>
        public static System.IO.Stream GetResourceStream(String folder, String name)
        {
            // The manifest name is built as namespace, folder and file name joined by dots, for
            // example DataBase.Tools.Resources.Icons.open.ico.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Возвращает объект иконки связанной с заданным именем.
        /// </summary>
        /// <param name="name">Имя ресурса.</param>
        /// <returns>
        /// Объект иконки.
        /// </returns>
        public static Icon GetIcon(String name)
        {
            // The caches hold weak references, so an icon stays cached only while someone else
            // still references it; after collection it is loaded again.
            Icon icon;
            WeakReference icoWr;

            // The dictionary has no locking, so concurrent calls from several threads can corrupt
            // it.
            if (IconCache.TryGetValue(name, out icoWr) == true)
            {
                icon = icoWr.Target as Icon;
                if (icon == null)
                {
                    // The entry is reused and only its target is replaced, so the dictionary keeps
                    // one entry per name.
                    using (System.IO.Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    icoWr.Target = icon;
                }
            }
            else
            {
                // A missing resource gives a null stream, and the Icon constructor then throws.
                using (System.IO.Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                icoWr = new WeakReference(icon);
                IconCache[name] = icoWr;
            }
            return icon;
        }

        /// <summary>
        /// Возвращает объект изображения связанного с заданным именем.
        /// </summary>
        /// <param name="name">Имя ресурса.</param>
        /// <returns>
        /// Объект изображения.
        /// </returns>
        public static Bitmap GetBitmap(String name)
        {
            // Same weak-reference caching as GetIcon, with a separate cache and the Bitmaps
            // folder.
            Bitmap bmp;
            WeakReference icoWr;

            if (BitmapCache.TryGetValue(name, out icoWr) == true)
            {
                bmp = icoWr.Target as Bitmap;
                if (bmp == null)
                {
                    // The Bitmap keeps reading from its source stream, so the stream is left open
                    // for the life of the image.
                    bmp = new Bitmap(GetResourceStream("Bitmaps", name));
                    icoWr.Target = bmp;
                }
            }
            else
            {
                bmp = new Bitmap(GetResourceStream("Bitmaps", name));
                icoWr = new WeakReference(bmp);
                BitmapCache[name] = icoWr;
            }
            return bmp;
        }
    }

    /// <summary>
    /// Определяет категорию, к которой принадлежит свойство или событие.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute
    {
        /// <summary>
        /// Определяет класс CategoryAttribute.
        /// </summary>
        /// <param name="category">Категория.</param>
        public LCategoryAttribute(String category) : base(category) { }

        /// <summary>
        /// Переопределяет метод CategoryAttribute.GetLocalizedString.
        /// </summary>
        /// <param name="name">Ключ для ресурса с категорией.</param>
        /// <returns>Локализованная строка категории.</returns>
        protected override String GetLocalizedString(String name)
        {
            // The category string passed to the constructor is used as the resource key.
            return LR.GetString(name);
        }
    }

    /// <summary>
    /// Определяет описание свойства, события или представления.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        /// <summary>
        /// Указывает, была ли получена локализованная строка.
        /// </summary>
        private Boolean m_localized;

        /// <summary>
        /// Определяет класс DescriptionAttribute.
        /// </summary>
        /// <param name="description">Описание элемента.</param>
        public LDescriptionAttribute(String description) : base(description) { }

        /// <summary>
        /// Выдает описание элемента.
        /// </summary>
        public override String Description
        {
            get
            {
                // The constructor argument is treated as a resource key and replaced by the
                // localized text the first time it is read.
                if (m_localized == false)
                {
                    // If the key is missing, the given text is kept.
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }

    /// <summary>
    /// Определяет для элемента управления программным интерфейсом 
    /// приложения (API) отображаемое имя свойства, события.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    [Serializable]
    internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        /// <summary>
        /// Указывает, была ли получена локализованная строка.
        /// </summary>
        private Boolean m_localized;

        /// <summary>
        /// Определяет класс DisplayNameAttribute.
        /// </summary>
        /// <param name="displayName">Отображаемое имя.</param>
        public LDisplayNameAttribute(String displayName) : base(displayName) { }

        /// <summary>
        /// Возвращает отображаемое имя для элемента.
        /// </summary>
        public override String DisplayName
        {
            get
            {
                if (m_localized == false)
                {
                    // Same one-time substitution as LDescriptionAttribute; a missing key keeps
                    // the given text.
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }
}
