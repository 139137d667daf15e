/*
 * Gives access to this assembly's embedded resources: localized strings and objects through two
 * ResourceManagers rooted at this namespace, and icons and bitmaps read from manifest streams.
 * Icons and bitmaps are cached per name behind weak references. Callers asking for the same name
 * share one instance while it is alive, and it is rebuilt from its stream after being collected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;
namespace Ralvatix.GraphicEngine.Primitives.Resources
{
	static class LR
	{
		private static readonly ResourceManager StringsResourceManager =
			new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager =
			new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
		/// <summary>
		/// Keyed by resource name. Entries are never removed, only refilled when their target has
		/// been collected.
		/// </summary>
		private static readonly Dictionary<String, WeakReference> IconCache = new Dictionary<String, WeakReference>();
		private static readonly Dictionary<String, WeakReference> BitmapCache = new Dictionary<String, WeakReference>();

		/// <summary>
		/// Returns null when no string has that name, which the localizing attributes use to fall
		/// back to their key.
		/// </summary>
		public static String GetString(String name)
		{
			String value = StringsResourceManager.GetString(name);
			return value;
		}
		/// <summary>
		/// Formats with the current UI culture. The named string must exist, because a null format
		/// makes String.Format throw.
		/// </summary>
		public static String GetString(String name, params Object[] args)
		{
			return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}
		public static Object GetObject(String name)
		{
			return ObjectsResourceManager.GetObject(name);
		}
		/// <summary>
		/// Builds the manifest name from the namespace, folder and file joined by dots: folder
		/// "Icons" and name "AddVertex.ico" give the namespace followed by ".Icons.AddVertex.ico".
		/// </summary>
		public static System.IO.Stream GetResourceStream(String folder, String name)
		{
			return typeof(LR).Assembly.GetManifestResourceStream(
				typeof(LR).Namespace + "." + folder + "." + name);
		}
		public static Icon GetIcon(String name)
		{
			Icon oIcon;
			WeakReference oReference;
			if (IconCache.TryGetValue(name, out oReference))
			{
				oIcon = oReference.Target as Icon;
				if (oIcon == null)
				{
					// The stream is disposed as soon as the Icon has been built from it.
					using (System.IO.Stream stream = GetResourceStream("Icons", name))
					{
						oIcon = new Icon(stream);
					}
					oReference.Target = oIcon;
				}
			}
			else
			{
				using (System.IO.Stream stream = GetResourceStream("Icons", name))
				{
					oIcon = new Icon(stream);
				}
				oReference = new WeakReference(oIcon);
				IconCache[name] = oReference;
			}
			return oIcon;
		}
		public static Bitmap GetBitmap(String name)
		{
			Bitmap oBitmap;
			WeakReference oReference;
			if (BitmapCache.TryGetValue(name, out oReference))
			{
				oBitmap = oReference.Target as Bitmap;
				if (oBitmap == null)
				{
					// The stream is handed to the Bitmap and left open, because a GDI+ bitmap
					// keeps reading its source stream for its lifetime.
					oBitmap = new Bitmap(GetResourceStream("Bitmaps", name));
					oReference.Target = oBitmap;
				}
			}
			else
			{
				oBitmap = new Bitmap(GetResourceStream("Bitmaps", name));
				oReference = new WeakReference(oBitmap);
				BitmapCache[name] = oReference;
			}
			return oBitmap;
		}		
	}
}
