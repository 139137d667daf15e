/*
 * Gives access to this assembly's embedded resources. Strings and objects come through two
 * ResourceManagers whose base names are the namespace plus ".Strings" or ".Objects". Raw streams
 * come from manifest names of the form namespace.folder.name. Icons and bitmaps are read from the
 * "Icons" and "Bitmaps" folders and held only through weak references, so the garbage collector
 * can free them and a later call reloads them.
 */
using System;
using System.Resources;
using System.Drawing;
using System.IO;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.ScheduleService.Resources {
	/// <summary>
	/// Localizable resources access class.
	/// </summary>
	internal static class LR {
		
		private static readonly ResourceManager StringsResourceManager = 
			new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		
		private static readonly ResourceManager ObjectsResourceManager = 
			new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
		
		private static readonly Dictionary<string, WeakReference> IconCache = 
			new Dictionary<string, WeakReference>();
		
		private static readonly Dictionary<string, WeakReference> BitmapCache = 
			new Dictionary<string, WeakReference>();
		
		public static string GetString(string name) {
			return StringsResourceManager.GetString(name);
		}
		
		public static string GetString(string name, params object[] args) {
			// Formats with the current UI culture. For example, a resource "{0} items" with
			// argument 5 gives "5 items".
			return string.Format(System.Globalization.CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		public static object GetObject(string name) {
			return ObjectsResourceManager.GetObject(name);
		}
		
		public static Stream GetResourceStream(string folder, string name) {
			// For example, folder "Icons" and name "a.ico" give
			// "Ralvatix.ObjectModel.ScheduleService.Resources.Icons.a.ico". An unknown name
			// returns null.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		public static Icon GetIcon(string name) {
			Icon icon;
			WeakReference res;
			// A cache hit can still hold a collected target; in that case the icon is reloaded and
			// the same WeakReference is pointed at it.
			if (IconCache.TryGetValue(name, out res)) {
				icon = res.Target as Icon;
				if (icon == null) {
					// The Icon is built while the stream is open, and the stream is disposed
					// afterwards.
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}
					res.Target = icon;
				}
			} else {
				using (Stream stream = GetResourceStream("Icons", name))
				{
					icon = new Icon(stream);
				}
				res = new WeakReference(icon);
				IconCache[name] = res;
			}
			return icon;
		}

		public static Bitmap GetBitmap(string name) {
			Bitmap bitmap;
			WeakReference res;
			if (BitmapCache.TryGetValue(name, out res)) {
				bitmap = res.Target as Bitmap;
				if (bitmap == null) {
					// No using block here: a Bitmap built from a stream needs that stream open for
					// the bitmap's whole life.
					bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
					res.Target = bitmap;
				}
			} else {
				bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
				res = new WeakReference(bitmap);
				BitmapCache[name] = res;
			}
			return bitmap;
		}
	}
}
