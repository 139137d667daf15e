using System;
using System.Globalization;
using System.Resources;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace Ralvatix.Clients.OPCHDAClient.Resources
{
	/// <summary>
	/// Обертка над классом ResourceManager.
	/// </summary>
    internal static class LR
	{
        #region Private Fields
        /// <summary>
        /// The resource base names come from this class's namespace, so moving LR to another
        /// namespace changes which resources are found.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager  = new ResourceManager(typeof(LR).Namespace + ".Strings",typeof(LR).Assembly);
        private static readonly ResourceManager ObjectsResourceManager  = new ResourceManager(typeof(LR).Namespace + ".Objects",typeof(LR).Assembly);
        /// <summary>
        /// Entries hold weak references, so the garbage collector may reclaim an icon or bitmap;
        /// the next request then loads it again into the same entry. The dictionaries have no
        /// locking.
        /// </summary>
        private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>(); 
        #endregion

		#region Public Methods

		/// <summary>
		/// Returns the value for the string key from the 
		/// resource file using the current UI culture.
		/// </summary>
		/// <param name="name">The name of the string resource.</param>
		/// <returns></returns>
		public static string GetString(string name)
		{
			// Looks the string up in the current UI culture; a missing key gives null.
			return StringsResourceManager.GetString(name);
        }

		/// <summary>
		/// Formats the value of the specified string key from the 
		/// resource file using the current UI culture.
		/// </summary>
		/// <param name="name">The name of the string resource.</param>
		/// <param name="args">An object array that contains zero or more 
		/// objects to format.</param>
		/// <returns></returns>
		public static string GetString(string name, params object[] args)
		{
			// A missing key passes a null format to string.Format, which throws.
			return string.Format(CultureInfo.CurrentUICulture,StringsResourceManager.GetString(name),args);
        }

		/// <summary>
		/// Returns the value for the object key from the 
		/// resource file using the current UI culture.
		/// </summary>
		/// <param name="name">The name of the object resource.</param>
		/// <returns></returns>
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		/// <summary>
		/// Returns the manifest stream for the specified name.
		/// </summary>
		/// <param name="name"></param>
        /// <param name="folder"></param>
		/// <returns></returns>
		public static Stream GetResourceStream(string folder, string name)
		{
            // The manifest name is built as namespace, then folder, then name, joined with dots.
            // Null is returned when no such resource exists.
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

        /// <summary>
        /// Retruns the cached icon with the specified name.
        /// </summary>
        public static System.Drawing.Icon GetIcon(string name)
        {
            System.Drawing.Icon icon;

            if (IconCache.TryGetValue(name, out WeakReference reference))
            {
                icon = reference.Target as System.Drawing.Icon;

                if (icon == null)
                {
                    // The target was collected, so the icon is loaded again and the existing weak
                    // reference is pointed at it.
                    using (Stream stream = LR.GetResourceStream("Icons", name))
                    {
                        icon = new System.Drawing.Icon(stream);
                    }
                    reference.Target = icon;
                }
            }
            else
            {
                using (Stream stream = LR.GetResourceStream("Icons", name))
                {
                    icon = new System.Drawing.Icon(stream);
                }
                reference = new WeakReference(icon);
                IconCache[name] = reference;
            }

            return icon;
        }

        /// <summary>
        /// Retruns the cached bitmap with the specified name.
        /// </summary>
        public static System.Drawing.Bitmap GetBitmap(string name)
        {
            System.Drawing.Bitmap bitmap;

            if (BitmapCache.TryGetValue(name, out WeakReference reference))
            {
                bitmap = reference.Target as System.Drawing.Bitmap;

                if (bitmap == null)
                {
                    // The target was collected, so the bitmap is loaded again and the existing
                    // weak reference is pointed at it.
                    bitmap = new System.Drawing.Bitmap(LR.GetResourceStream("Bitmaps", name));
                    reference.Target = bitmap;
                }
            }
            else
            {
                bitmap = new System.Drawing.Bitmap(LR.GetResourceStream("Bitmaps", name));
                reference = new WeakReference(bitmap);
                BitmapCache[name] = reference;
            }

            return bitmap;
        } 
        #endregion
    }
}
