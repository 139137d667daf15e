/*
 * Gives the assembly access to its embedded resources. Strings and objects come from two
 * ResourceManager tables named after this namespace, while icons and bitmaps are read as manifest
 * streams named namespace.folder.name. Icons and bitmaps are cached per name through weak
 * references, so the garbage collector can reclaim an image that nothing holds, and the next
 * request reloads it into the same cache entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Resources
{
	internal static class LR
	{
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
		
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

		public static string GetString(string name)
		{
			string str = StringsResourceManager.GetString(name);
			
			return str;
		}

		public static string GetString(string name, params object[] args)
		{
			// ResourceManager.GetString returns null for an unknown name, and string.Format then
			// throws ArgumentNullException.
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		public static Stream GetResourceStream(string folder, string name)
		{
			// For folder "Icons" and name "a.ico" the manifest name is
			// Ralvatix.Tools.Resources.Icons.a.ico; a name that matches no resource yields a null
			// stream.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." +folder + "." + name);
		}

		public static Icon GetIcon(string name)
		{
			Icon res;
			WeakReference wrIcon;
			if (IconCache.TryGetValue(name, out wrIcon))
			{
				res = wrIcon.Target as Icon;
				if (res == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						res = new Icon(stream);
					}
					wrIcon.Target = res;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					res = new Icon(stream);
				}
				wrIcon = new WeakReference(res);
				IconCache[name] = wrIcon;
			}

			return res;
		}

		public static Bitmap GetBitmap(string name)
		{
			Bitmap res;
			WeakReference wrBitmap;
			if (BitmapCache.TryGetValue(name, out wrBitmap))
			{
				res = wrBitmap.Target as Bitmap;
				if (res == null)
				{
					// The stream stays open because a GDI+ Bitmap needs its source stream for as
					// long as the bitmap lives.
					res = new Bitmap(GetResourceStream("Bitmaps", name));
					wrBitmap.Target = res;
				}
			}
			else
			{
				res = new Bitmap(GetResourceStream("Bitmaps", name));
				wrBitmap = new WeakReference(res);
				BitmapCache[name] = wrBitmap;
			}

			return res;
		}


	}
}
