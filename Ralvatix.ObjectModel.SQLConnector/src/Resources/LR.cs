/*
 * Gives access to this assembly's embedded resources: strings and objects through two
 * ResourceManagers rooted at this namespace, and raw manifest streams, icons and bitmaps by folder
 * and file name. Icons and bitmaps are cached per name through weak references. While a caller
 * still holds an image, the same instance comes back; once it is no longer referenced and
 * collected, it is reloaded on the next request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Globalization;
using System.Reflection;
namespace Ralvatix.ObjectModel.SQLConnector.Resources
{
    internal static class LR
    {
        private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		public static string GetString(string name)
        {
            string s = StringsResourceManager.GetString(name);
			return s;
        }

        public static string GetString(string name, params object[] args)
        {
			return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

        public static object GetObject(string name)
        {
			return ObjectsResourceManager.GetObject(name);
		}


        public static Stream GetResourceStream(string folder, string name)
        {
            // Manifest names join namespace, folder and file with dots; for example, folder
            // "Icons" and name "x.ico" give
            // "Ralvatix.ObjectModel.SQLConnector.Resources.Icons.x.ico".
            return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
        }

		/// <summary>
		/// Weak references let cached icons be garbage collected, while their names stay as
		/// dictionary keys.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, System.WeakReference>();

		public static Icon GetIcon(string name)
		{
			Icon icon;

			WeakReference iconWeakRef;
			if (IconCache.TryGetValue(name, out iconWeakRef))
			{
				icon = iconWeakRef.Target as Icon;
				// The cached icon was collected, so it is reloaded and the existing weak reference
				// is pointed at the new instance.
				if (icon == null)
				{
					using (Stream stream = LR.GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}
					iconWeakRef.Target = icon;
				}
			}
			else
			{
				using (Stream stream = LR.GetResourceStream("Icons", name))
				{
					icon = new Icon(stream);
				}
				iconWeakRef = new WeakReference(icon);
				IconCache[name] = iconWeakRef;
			}

			return icon;
		}

		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

		public static Bitmap GetBitmap(string name)
		{
			Bitmap bitmap;

			WeakReference bitmapWeakRef;
			if (BitmapCache.TryGetValue(name, out bitmapWeakRef))
			{
				bitmap = bitmapWeakRef.Target as Bitmap;
				if (bitmap == null)
				{
					bitmap = new Bitmap(LR.GetResourceStream("Bitmaps", name));
					bitmapWeakRef.Target = bitmap;
				}
			}
			else
			{
				bitmap = new Bitmap(LR.GetResourceStream("Bitmaps", name));
				bitmapWeakRef = new WeakReference(bitmap);
				BitmapCache[name] = bitmapWeakRef;
			}

			return bitmap;
		}
    }
}
