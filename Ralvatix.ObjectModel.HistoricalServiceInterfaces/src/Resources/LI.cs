/*
 * Gives static access to this assembly's embedded resources. Strings and objects come through two
 * ResourceManagers named after this namespace, raw manifest streams are found by folder and name,
 * and icons and bitmaps are built from those streams. Icons and bitmaps are cached per name behind
 * weak references. A loaded image is reused while something still holds it and is reloaded after
 * the garbage collector frees it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.Resources
{
    internal static class LR
    {
        private static readonly System.Resources.ResourceManager StringsResourceManager;

        private static readonly System.Resources.ResourceManager ObjectsResourceManager;

        /// <summary>
        /// Each cache maps a resource name to a weak reference to its loaded image. Entries are
        /// never removed, only given a new target after the image has been collected.
        /// </summary>
        private static readonly Dictionary<string, System.WeakReference> IconCache;

        private static readonly Dictionary<string, System.WeakReference> BitmapCache;

        static LR()
        {
            // The base names are the namespace plus .Strings or .Objects, resolved against this
            // assembly.
            StringsResourceManager = new System.Resources.ResourceManager(string.Concat(typeof(LR).Namespace, ".Strings"), typeof(LR).Assembly);
            ObjectsResourceManager = new System.Resources.ResourceManager(string.Concat(typeof(LR).Namespace, ".Objects"), typeof(LR).Assembly);
            IconCache = new Dictionary<string, System.WeakReference>();
            BitmapCache = new Dictionary<string, System.WeakReference>();
        }

        public static string GetString(string name)
        {
            return LR.StringsResourceManager.GetString(name);
        }

        public static string GetString(string name, params object[] args)
        {
            // Formats with the current UI culture, the same culture in which ResourceManager looks
            // up the string.
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture, LR.StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
            return LR.ObjectsResourceManager.GetObject(name);
        }

        public static System.IO.Stream GetResourceStream(string folder, string name)
        {
            // Manifest names join namespace, folder and name with dots; for folder Icons and name
            // a.ico this gives the namespace followed by .Icons.a.ico.
            return typeof(LR).Assembly.GetManifestResourceStream(string.Concat(typeof(LR).Namespace, ".", folder, ".", name));
        }

        public static System.Drawing.Icon GetIcon(string name)
        {
            System.Drawing.Icon target;
            System.WeakReference weakReference;
            // On the first request for a name, the icon is loaded from the Icons folder and stored
            // under a new weak reference. The stream is closed once the Icon has been built.
            if (!LR.IconCache.TryGetValue(name, out weakReference))
            {
                using (Stream stream = LR.GetResourceStream("Icons", name))
                {
                    target = new System.Drawing.Icon(stream);
                }
                weakReference = new System.WeakReference(target);
                LR.IconCache[name] = weakReference;
            }
            else
            {
                target = weakReference.Target as System.Drawing.Icon;
                // The cached icon was collected, so it is reloaded and put back into the existing
                // weak reference rather than a new entry.
                if (target == null)
                {
                    using (Stream stream = LR.GetResourceStream("Icons", name))
                    {
                        target = new System.Drawing.Icon(stream);
                    }
                    weakReference.Target = target;
                }
            }
            return target;
        }

        public static Bitmap GetBitmap(string name)
        {
            Bitmap target;
            System.WeakReference weakReference;
            // Uses the same caching as GetIcon, but reads from the Bitmaps folder.
            if (!LR.BitmapCache.TryGetValue(name, out weakReference))
            {
                target = new Bitmap(LR.GetResourceStream("Bitmaps", name));
                weakReference = new System.WeakReference(target);
                LR.BitmapCache[name] = weakReference;
            }
            else
            {
                target = weakReference.Target as Bitmap;
                if (target == null)
                {
                    target = new Bitmap(LR.GetResourceStream("Bitmaps", name));
                    weakReference.Target = target;
                }
            }
            return target;
        }
    }
}
