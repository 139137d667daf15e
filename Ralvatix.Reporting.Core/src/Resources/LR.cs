using System;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Collections.Generic;

namespace Ralvatix.Reporting.Core.Resources
{
	/// <summary>
	/// Allows static access to controls resources.
	/// </summary>
	/// <example><code>
	/// string sYes = LR.GetString("Yes");
	/// this.Text = LR.GetString("TestString");
	/// </code></example>
	internal static class LR
	{
		/// <summary>
		/// Resources are looked up as "&lt;namespace&gt;.Strings" and "&lt;namespace&gt;.Objects"
		/// in this assembly.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		/// <summary>
		/// Weak references let unused icons and bitmaps be collected. An entry whose target was
		/// collected is reloaded and stored back into the same reference.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Obtains the localizable string.
		/// </summary>
		/// <param name="name">Name of string resource.</param>
		/// <returns>Localizable string value.</returns>
		public static string GetString(string name)
		{
            return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Obtains the localizable string.
		/// </summary>
		/// <param name="name">Name of string resource.</param>
		/// <param name="args">Additional arguments for <seealso cref="string.Format(string,object[])"/></param>
		/// <returns>Localizable string value.</returns>
		public static string GetString(string name, params object[] args)
		{
			// Arguments are formatted with the current UI culture, so numbers and dates follow the
			// user's language.
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		/// <summary>
		/// Obtains the localizable object (which can be a string, Icon, Image or Stream).
		/// </summary>
		/// <param name="name">Name of string resource.</param>
		/// <returns>Localizable resource.</returns>
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		/// <summary>
		/// Gets the resource stream.
		/// </summary>
		/// <param name="folder">Folder name in resource assembly. It MUST NOT have "/" prefix or sufix</param>
		/// <param name="name">Name of resource stream.</param>
		/// <returns>Resource stream. It can be either image or icon or just a raw stream</returns>
		public static Stream GetResourceStream(string folder, string name)
		{
			// ReSharper disable PossibleNullReferenceException
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
			// ReSharper restore PossibleNullReferenceException
		}

		/// <summary>
		/// Gets the icon.
		/// </summary>
		/// <param name="name">Name of icon resource.</param>
		/// <returns>Requested icon</returns>
		public static Icon GetIcon(string name)
		{
			Icon result;

			WeakReference keeper;

			if (IconCache.TryGetValue(name, out keeper))
			{
				result = keeper.Target as Icon;

				if (result == null)
				{
					// The cache key exists but its target was collected, so the icon is loaded
					// again.
					using (Stream stream = GetResourceStream("Icons", name))
					{
						result = new Icon(stream);
					}
					keeper.Target = result;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					result = new Icon(stream);
				}
				keeper = new WeakReference(result);
				IconCache[name] = keeper;
			}

			return result;
		}

		/// <summary>
		/// Gets the bitmap.
		/// </summary>
		/// <param name="name">Name of image resource.</param>
		/// <returns>Requested bitmap</returns>
		public static Bitmap GetBitmap(string name)
		{
			Bitmap result;

			WeakReference keeper;

			if (BitmapCache.TryGetValue(name, out keeper))
			{
				result = keeper.Target as Bitmap;

				if (result == null)
				{
					result = new Bitmap(GetResourceStream("Bitmaps", name));
					keeper.Target = result;
				}
			}
			else
			{
				result = new Bitmap(GetResourceStream("Bitmaps", name));
				keeper = new WeakReference(result);
				BitmapCache[name] = keeper;
			}

			return result;
		}
	}
}
