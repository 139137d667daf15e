using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;

namespace Ralvatix.ObjectModel.HistoricalService.Resources
{
	/// <summary>
	/// This class provides access to localized resources.
	/// </summary>
	internal static class LR
	{
		#region Fields

		/// <summary>
		/// Resource names are built from this namespace, so moving LR to another namespace breaks
		/// lookups.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		private static readonly Dictionary<string, System.WeakReference> IconCache = new Dictionary<string, System.WeakReference>();

		private static readonly Dictionary<string, System.WeakReference> BitmapCache = new Dictionary<string, System.WeakReference>();

		#endregion

		#region GetString

		/// <summary>
		/// Gets a string resource.
		/// </summary>
		/// <param name="name">The resource name.</param>
		/// <returns>The requested string.</returns>
		/// <remarks>Works only with string resources.</remarks>
		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Returns the value of the string resource takes specified arguments.
		/// </summary>
		/// <param name="name">The name of resource.</param>
		public static string GetString(string name,params object[] args)
		{

			// Arguments are formatted with the UI culture, the same culture resources are looked
			// up for.
			return string.Format(CultureInfo.CurrentUICulture,StringsResourceManager.GetString(name), args);
		}

		#endregion

		#region GetObject

		/// <summary>
		/// Gets a object resource.
		/// </summary>
		/// <param name="name">The resource name.</param>
		/// <returns>The requested object.</returns>
		public static object GetObject(string name)
		{

			return ObjectsResourceManager.GetObject(name);
		}

		#endregion

		#region GetResourceStream

		/// <summary>
		/// Gets imbedded resource as stream.
		/// </summary>
		/// <param name="folder">The name of the folder in resources. Pass null if root folder.</param>
		/// <param name="name">The name of the resource (file name).</param>
		public static Stream GetResourceStream(string folder, string name)
		{

			// A null folder gives the root name the remarks describe.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + '.' + (folder == null ? string.Empty : folder + '.') + name);
		}

		#endregion

		#region GetIcon

		/// <summary>
		/// Gets an icon resource.
		/// </summary>
		/// <param name="name">The resource name.</param>
		public static Icon GetIcon(string name)
		{

			Icon icon;
			System.WeakReference weak;
			// Weak references let unused icons be collected; a collected entry is reloaded and the
			// same cache slot reused.
			if (IconCache.TryGetValue(name, out weak))
			{
				icon = weak.Target as Icon;
				if (icon == null)
				{
					// The resource stream is reopened for every reload.
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}
					weak.Target = icon;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					icon = new Icon(stream);
				}
				weak = new System.WeakReference(icon);
				IconCache[name] = weak;
			}
			return icon;
		}

		#endregion

		#region GetBitmap

		/// <summary>
		/// Gets a bitmap resource.
		/// </summary>
		/// <param name="name">The resource name.</param>
		public static Bitmap GetBitmap(string name)
		{

			Bitmap bitmap;
			System.WeakReference weak;
			// Same weak cache scheme as GetIcon, with a separate dictionary for bitmaps.
			if (BitmapCache.TryGetValue(name, out weak))
			{
				bitmap = weak.Target as Bitmap;
				if (bitmap == null)
				{
					bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
					weak.Target = bitmap;
				}
			}
			else
			{
				bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
				weak = new System.WeakReference(bitmap);
				BitmapCache[name] = weak;
			}
			return bitmap;
		}

		#endregion
	}
}
