/*
 * Loads localized strings, resource objects, and embedded icon and bitmap images for this
 * assembly. Strings and objects come from two ResourceManager instances whose base names are the
 * class namespace plus Strings or Objects. Images are read from manifest resources named
 * namespace.folder.name. They are held in dictionaries of weak references, so a cached image can
 * be collected and is then reloaded on the next request.
 */
using System.Collections.Generic;
using System.Resources;
using System.Drawing;
using System.IO;
using System.Reflection;


namespace Ralvatix.ObjectModel.NotificationServiceInterfaces.Resources
{
    internal static class LR
    {
        private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
        private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
        private static readonly Dictionary<string, System.WeakReference> IconCache = new Dictionary<string, System.WeakReference>();
        private static readonly Dictionary<string, System.WeakReference> BitmapCache = new Dictionary<string, System.WeakReference>();

        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }

        /// <summary>
        /// If the resource is missing, the format string is null, and string.Format then throws
        /// ArgumentNullException instead of returning null.
        /// </summary>
        public static string GetString(string name, params object[] args)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Example: folder Icons and name a.ico give the manifest name
        /// Ralvatix.ObjectModel.NotificationServiceInterfaces.Resources.Icons.a.ico. A missing name
        /// yields a null stream.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        public static Icon GetIcon(string name)
        {
            Icon icon;
            System.WeakReference reference;
            // On a cache hit whose icon was collected, the image is reloaded and the same
            // WeakReference is reused, so there is one entry per name. While the icon is alive,
            // every caller gets the same instance.
            if (IconCache.TryGetValue(name, out reference))
            {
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
                reference = new System.WeakReference(icon);
                IconCache[name] = reference;
            }
            return icon;
        }

        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            System.WeakReference reference;
            if (BitmapCache.TryGetValue(name, out reference))
            {
                bitmap = reference.Target as Bitmap;
                if (bitmap == null)
                {
                    // The stream is not disposed, because a Bitmap built from a stream needs that
                    // stream open for its whole lifetime.
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    reference.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                reference = new System.WeakReference(bitmap);
                BitmapCache[name] = reference;
            }
            return bitmap;
        }
    }
}
