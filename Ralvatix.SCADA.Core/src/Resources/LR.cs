using System.IO;
using System;
using System.Globalization;
using System.Resources;
using System.Collections.Generic;
using System.Drawing;

namespace Ralvatix.SCADA.Core.Resources
{
    /// <summary>
    /// Localization Resource manager
    /// </summary>
    static class LR
    {
        /// <summary>
        /// Returns the localized string from the Strings table
        /// </summary>
        /// <param name="name">Key name</param>
        /// <returns>Localized string</returns>
        static public string GetString(string name)
        {
            // ResourceManager looks the key up for CurrentUICulture and falls back to the neutral
            // resources. A key missing everywhere yields null.
            string result = StringsResourceManager.GetString(name);
            return result;
        }

        /// <summary>
        /// Returns the localized string from the Strings table and formats it dynamically with string.Format
        /// </summary>
        /// <param name="name">Key name</param>
        /// <param name="args">Format args</param>
        /// <returns>String.Format-ed string</returns>
        static public string GetString(string name, params object[] args)
        {
            // The pattern is formatted with CurrentUICulture, so numbers and dates in args follow
            // the interface language. A missing key gives a null pattern, and String.Format then
            // throws.
            return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        /// <summary>
        /// Returns the object from the Objects resx file
        /// </summary>
        /// <param name="name">Key name</param>
        /// <returns>Object from the Objects resx file</returns>
        static public object GetObject(string name)
        {
            // Non-string resources, such as images stored in the Objects resx, come from a
            // separate ResourceManager.
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Returns the stream of an Embedded Resource from the given folder
        /// </summary>
        /// <param name="folder">Resource folder</param>
        /// <param name="name">Resource name</param>
        /// <returns>Stream object</returns>
        static public Stream GetResourceStream(string folder, string name)
        {
            // The manifest name is built as namespace.folder.name, e.g.
            // "Ralvatix.SCADA.Core.Resources.Icons.x.ico". If no resource has that
            // exact name, the result is null.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Returns an Icon instance from an Icon file, which is an Embedded Resource
        /// </summary>
        /// <param name="name">Resource name</param>
        /// <returns>Icon instance</returns>
        static public Icon GetIcon(string name)
        {
            Icon retval;
            WeakReference weakicon;

            // Icons are cached through WeakReference, so an icon nobody holds can be collected. It
            // is reloaded from the embedded stream when it is next requested.
            if (IconCache.TryGetValue(name, out weakicon))
            {
                retval = weakicon.Target as Icon;
                // The target was collected: the icon is rebuilt and the existing cache entry is
                // pointed at the new instance.
                if (retval == null)
                {
                    using (Stream stream = GetResourceStream("Icons", name))
                    {
                        retval = new Icon(stream);
                    }
                    weakicon.Target = retval;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream("Icons", name))
                {
                    retval = new Icon(stream);
                }
                weakicon = new WeakReference(retval);
                // The cache is a plain Dictionary with no locking, so lookups are expected to come
                // from a single thread.
                IconCache[name] = weakicon;
            }

            return retval;
        }

        /// <summary>
        /// Returns a Bitmap instance from an Bmp file, which is an Embedded Resource
        /// </summary>
        /// <param name="name">Resource name</param>
        /// <returns>Bitmap instance</returns>
        static public Bitmap GetBitmap(string name)
        {
            Bitmap retval;
            WeakReference weakbitmap;

            // Bitmaps use the same weak cache scheme as icons, kept in a separate dictionary, so
            // the same name under Icons and Bitmaps never collides.
            if (BitmapCache.TryGetValue(name, out weakbitmap))
            {
                retval = weakbitmap.Target as Bitmap;
                if (retval == null)
                {
                    // A collected bitmap is reloaded and its weak reference retargeted, rather
                    // than adding a new entry.
                    retval = new Bitmap(GetResourceStream("Bitmaps", name));
                    weakbitmap.Target = retval;
                }
            }
            else
            {
                retval = new Bitmap(GetResourceStream("Bitmaps", name));
                weakbitmap = new WeakReference(retval);
                BitmapCache[name] = weakbitmap;
            }

            return retval;
        }

        /// <summary>
        /// StringsResourceManager
        /// </summary>
        static readonly private ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

        /// <summary>
        /// ObjectsResourceManager
        /// </summary>
        static readonly private ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        /// <summary>
        /// IconCache
        /// </summary>
        static readonly private Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

        /// <summary>
        /// BitmapCache
        /// </summary>
        static readonly private Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
    }
}
