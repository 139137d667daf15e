/*
 * Loads localized strings and resource objects through two ResourceManager instances rooted at
 * this namespace plus ".Strings" and ".Objects", and reads icons and bitmaps from manifest
 * resources in the "Icons" and "Bitmaps" folders of the same assembly. Icons and bitmaps are kept
 * in name-keyed caches of weak references, so a repeated request returns the same instance while
 * some caller still holds it, and reloads it from the stream once it has been collected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Globalization;

namespace Ralvatix.Clients.OPCDAClient.Resources
{
    internal static class LR
    {
        /// <summary>
        /// GetString(name) on a ResourceManager looks up the current UI culture with fallback to
        /// neutral resources and returns null for an unknown name, which the localized attributes
        /// rely on to keep their given text.
        /// </summary>
        static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof (LR).Namespace + ".Strings", typeof(LR).Assembly);
        static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// Weak references let an image be collected when no caller keeps it; the dictionary entry
        /// itself stays and is refilled on the next request.
        /// </summary>
        static readonly Dictionary<String, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        static readonly Dictionary<String, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
        public static string GetString(string name)
        {
            return StringsResourceManager.GetString(name);
        }
        public static string GetString(string name, params object[] args)
        {
            // Formats with the current UI culture, e.g. a resource "Tag {0}" with args "T1" gives
            // "Tag T1".
            return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }
        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }
        public static Stream GetResourceStream(string folder, string name)
        {
            // For folder "Icons" and name "run.ico" the manifest name becomes namespace +
            // ".Icons.run.ico".
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        public static Icon GetIcon(string name)
        {
            Icon icon;
            WeakReference weakReference;

            if (IconCache.TryGetValue(name, out weakReference))
            {
                icon = weakReference.Target as Icon;
                // The entry exists but its icon was collected: a fresh icon is loaded and stored
                // in the same WeakReference rather than a new entry.
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    weakReference.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                weakReference = new WeakReference(icon);
                IconCache[name] = weakReference;
            }

            return icon;
        }

        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;
            WeakReference weakReference;

            // Same caching scheme as GetIcon, keyed by name in a separate dictionary.
            if (BitmapCache.TryGetValue(name, out weakReference))
            {
                bitmap = weakReference.Target as Bitmap;
                if (bitmap == null)
                {
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    weakReference.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                weakReference = new WeakReference(bitmap);
                BitmapCache[name] = weakReference;
            }

            return bitmap;
        }
    }
}
