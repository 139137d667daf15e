/*
 * Gives access to the assembly's embedded resources: localized strings and objects through two
 * resource managers, and icons and bitmaps read from manifest streams named from this class's
 * namespace. Icons and bitmaps are cached per name through weak references, so an image is reused
 * while something still holds it and is reloaded from its stream after it has been collected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Globalization;

namespace Ralvatix.SCADA.RuntimeClient.Resources
{
    static class LR
    {
        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        public static string GetString(string name, params object[] args)
        {
            // The localized text is used as the format pattern, with the current UI culture, so a
            // resource such as "{0} failed" gets args[0] put in.
            return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        public static Stream GetResourceStream(string folder, string name)
        {
            // The name is built as namespace, folder and file joined with dots, for example folder
            // Icons and name a.ico give Ralvatix.SCADA.RuntimeClient.Resources.Icons.a.ico.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + '.' + folder + '.' + name);
        }

        public static Icon GetIcon(string name)
        {
            Icon icon;
            WeakReference reference;
            if (IconCache.TryGetValue(name, out reference))
            {
                icon = reference.Target as Icon;
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    // The existing cache entry is retargeted instead of replaced, so the
                    // dictionary keeps one weak reference per name.
                    reference.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                reference = new WeakReference(icon);
                IconCache[name] = reference;
            }
            return icon;
        }

        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            WeakReference reference;
            if (BitmapCache.TryGetValue(name, out reference))
            {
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
            return bitmap;
        }

        static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
        static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
        /// <summary>
        /// Keys are the resource file names passed to GetIcon and GetBitmap, and the values hold
        /// the loaded images weakly.
        /// </summary>
        static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
    }
}
