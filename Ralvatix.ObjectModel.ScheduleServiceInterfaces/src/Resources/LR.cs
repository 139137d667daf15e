using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces.Resources
{
    /// <summary>
    /// LR - Localized Resources, Локализованные Ресурсы
    /// </summary>
    internal static class LR
    {
        /// <summary>
        /// Resource names are built from this class's namespace, so moving LR to another namespace
        /// changes every lookup path.
        /// </summary>
        static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
        static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// Weak references let unused icons and bitmaps be collected while the key stays, and a
        /// collected entry is rebuilt on the next request. The dictionaries have no locking, so
        /// callers are expected to stay on one thread.
        /// </summary>
        static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        /// <summary>
        /// Получить строку
        /// </summary>
        /// <param name="name">Имя строки</param>
        /// <returns>Локализованная строка</returns>
        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        /// <summary>
        /// Получить строку с параметрами
        /// </summary>
        /// <param name="name">Имя строки</param>
        /// <param name="args">Параметры строки Format</param>
        /// <returns>Локализованная строка с подставленными параметрами</returns>
        public static string GetString(string name, params Object[] args)
        {
            // The format string comes from resources and the current UI culture; if the name is
            // missing, the format call receives null and throws.
            return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        /// <summary>
        /// Получить объект
        /// </summary>
        /// <param name="name">Имя объекта</param>
        /// <returns>Локализованный объект</returns>
        public static Object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }
        // Получает Stream для ресурса из сборки.
        // folder = папка ресурса (напр., "Icons"), name = имя файла ресурса.
        public static Stream GetResourceStream(string folder, string name)
        {
            // Example: folder "Icons" and name "a.ico" give
            // "Ralvatix.ObjectModel.ScheduleServiceInterfaces.Resources.Icons.a.ico". An unknown
            // name yields a null stream and the Icon or Bitmap constructor then fails.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        // Получает иконку из файла (или кэша).
        // name - имя файла 
        public static Icon GetIcon(string name)
        {
            Icon icon;
            WeakReference reference;
            if (IconCache.TryGetValue(name, out reference))
            {
                // The key can outlive its target, so a null here means the icon was collected and
                // is loaded again into the same reference.
                icon = reference.Target as Icon;
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    reference.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                // Every caller receives the same shared instance, so a caller must not dispose or
                // change it.
                reference = new WeakReference(icon);
                IconCache[name] = reference;
            }
            // В любом случае мы возвращаем созданный Icon или найденный в кэше.
            return icon;
        }

        // Получает картинку из файла (или кэша).
        // name - имя файла 
        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            WeakReference reference;

            if (BitmapCache.TryGetValue(name, out reference))
            {
                // A null target means the bitmap was collected; it is reloaded and stored back
                // into the existing reference.
                bitmap = reference.Target as Bitmap;
                if (bitmap == null)
                {
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    reference.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                reference = new WeakReference(bitmap);
                BitmapCache[name] = reference;
            }
            // В любом случае мы возвращаем созданный Bitmap или найденный в кэше.
            return bitmap;
        }
    }
}
