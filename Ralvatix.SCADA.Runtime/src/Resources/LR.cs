/*
 * Gives access to this assembly's embedded resources: strings and objects through two
 * ResourceManagers whose base names sit in this class's namespace, raw manifest streams by folder
 * and file name, and icons and bitmaps decoded from those streams. Icons and bitmaps are cached
 * per name through weak references. A decoded image is shared while something still holds it, and
 * it is rebuilt from its manifest stream after the garbage collector has reclaimed it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Ralvatix.SCADA.Runtime.Resources
{
    internal static class LR
    {
        /// <summary>
        /// The base name resolves to Ralvatix.SCADA.Runtime.Resources.Strings, the same table the
        /// generated Strings class reads, so a key works the same through either path.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager
            = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        private static readonly ResourceManager ObjectsResourceManager
            = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// A missing key gives null, and the localized attributes depend on that null to fall back
        /// to the key text.
        /// </summary>
        public static string GetString(string name)
        {
            var s = StringsResourceManager.GetString(name);
            return s;
        }

        /// <summary>
        /// Formats the resource text under the current UI culture; a text holding {0}, {1} and {2}
        /// takes three args, filled in order.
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
        /// The manifest name is built as namespace.folder.name, for example
        /// "Ralvatix.SCADA.Runtime.Resources.Icons.Exit.ico"; an unknown name gives a null stream.
        /// </summary>
        public static Stream GetResourceStream(string folder, string name)
        {
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Maps an icon file name to a weak reference; the entry remains after its icon is
        /// collected, so a later call refills that same reference instead of adding a new key.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

        public static Icon GetIcon(string name)
        {
            Icon icon;

            WeakReference weakRef;
            if (IconCache.TryGetValue(name, out weakRef))
            {
                icon = weakRef.Target as Icon;
                // Target is null once the icon has been collected, so the icon is decoded again
                // and stored back into the existing reference.
                if (icon == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    weakRef.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    icon = new Icon(stream);
                }
                weakRef = new WeakReference(icon);
                IconCache[name] = weakRef;
            }

            return icon;
        }

        /// <summary>
        /// Same weak-reference scheme as IconCache, keyed by file name inside the Bitmaps folder.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        public static Bitmap GetBitmap(string name)
        {
            Bitmap bitmap;

            WeakReference weakRef;
            if (BitmapCache.TryGetValue(name, out weakRef))
            {
                bitmap = weakRef.Target as Bitmap;
                if (bitmap == null)
                {
                    bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                    weakRef.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
                weakRef = new WeakReference(bitmap);
                BitmapCache[name] = weakRef;
            }

            return bitmap;
        }
    }
}
