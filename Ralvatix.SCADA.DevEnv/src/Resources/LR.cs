using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Collections.Generic;

namespace Ralvatix.SCADA.Devenv.Resources
{
	/// <summary>
	/// Helper methods for resource localizaton
	/// </summary>
	static class LR
	{
		#region Fields

		/// <summary>
		/// Base names follow this class's namespace, so the .resx files must stay in the same
		/// namespace as LR.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(
            typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(
            typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		/// <summary>
		/// Weak references let unused images be collected while repeat calls share one instance.
		/// The dictionaries are not locked, so they are meant for use from a single thread such as
		/// the UI thread.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        #endregion // Fields

        #region Methods

        /// <summary>
        /// Returns localized string by name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetString(string name)
		{
			var localizedStr = StringsResourceManager.GetString(name);
			return localizedStr;
		}

        /// <summary>
        /// Returns localized formatted string by name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="args"></param>
        /// <returns></returns>
		public static string GetString(string name, params object[] args)
        {
            // Formatting uses the UI culture, the same culture used to look up the text.
            return string.Format(CultureInfo.CurrentUICulture,
                StringsResourceManager.GetString(name), args);
        }

        /// <summary>
        /// Returns object from resources by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static object GetObject(string name)
        {
            return ObjectsResourceManager.GetObject(name);
        }

        /// <summary>
        /// Returns embedded resource stream
        /// </summary>
        /// <param name="folder">Folder from root</param>
        /// <param name="name">Name of resource</param>
        /// <returns></returns>
        public static Stream GetResourceStream(string folder, string name)
        {
            // Manifest names join the namespace, folder and file with dots, so a request for
            // "Icons" and "a.ico" looks up "<namespace>.Icons.a.ico".
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + @"." + folder + @"." + name);
        }

        /// <summary>
        /// Returns icon by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Icon GetIcon(string name)
		{
			Icon icon;
			WeakReference weakRef;

			if (IconCache.TryGetValue(name, out weakRef))
			{
				// The entry may still exist after the image was collected; in that case the image
				// is reloaded into the same weak reference.
				icon = weakRef.Target as Icon;

				if (icon == null)
				{
					// Throws if no resource has this name, because the stream is null.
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
		/// Returns bitmap by name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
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

        #endregion // Methods
    }
}
