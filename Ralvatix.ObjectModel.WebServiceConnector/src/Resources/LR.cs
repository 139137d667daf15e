/*
 * Gives static access to this assembly's embedded resources. Strings and objects come from two
 * ResourceManagers named from this namespace plus ".Strings" or ".Objects". Raw streams are
 * located by namespace, folder and name. Icons and bitmaps are read from the "Icons" and "Bitmaps"
 * folders and cached per name through weak references, so they can be collected and later
 * reloaded.
 */
using System;
using System.Resources;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Ralvatix.ObjectModel.WebServiceConnector.Resources
{
	internal static class LR
	{
		static LR() { }

		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Both lookup and formatting use the current UI culture; a format "Found {0} items" with
		/// args 3 yields "Found 3 items".
		/// </summary>
		public static string GetString(string name, params object[] args)
		{
			var format = StringsResourceManager.GetString(name);
			return string.Format(CultureInfo.CurrentUICulture, format, args);
		}

		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		public static Stream GetResourceStream(string folder, string name)
		{
			var assembly = typeof(LR).Assembly;
			var resNamePrefix = typeof(LR).Namespace;
			// For folder "Icons" and name "x.ico" this gives
			// "Ralvatix.ObjectModel.WebServiceConnector.Resources.Icons.x.ico"; an unknown name
			// yields a null stream.
			var streamName = resNamePrefix + "." + folder + "." + name;
			return assembly.GetManifestResourceStream(streamName);
		}

		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		public static Icon GetIcon(string name)
		{
			Icon result;
			WeakReference reference;
			// A cached entry outlives its collected icon; then the icon is reloaded and the same
			// WeakReference is re-pointed rather than replaced.
			if (IconCache.TryGetValue(name, out reference))
			{
				result = reference.Target as Icon;
				if (result == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						result = new Icon(stream);
					}
					reference.Target = result;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					result = new Icon(stream);
				}
				reference = new WeakReference(result);
				IconCache[name] = reference;
			}
			return result;
		}

		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
		public static Bitmap GetBitmap(string name)
		{
			Bitmap result;
			WeakReference reference;
			if (BitmapCache.TryGetValue(name, out reference))
			{
				result = reference.Target as Bitmap;
				if (result == null)
				{
					result = new Bitmap(GetResourceStream("Bitmaps", name));
					reference.Target = result;
				}
			}
			else
			{
				result = new Bitmap(GetResourceStream("Bitmaps", name));
				reference = new WeakReference(result);
				BitmapCache[name] = reference;
			}
			return result;
		}
	}
}
