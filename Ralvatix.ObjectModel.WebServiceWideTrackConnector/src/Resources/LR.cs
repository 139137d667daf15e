using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Collections.Generic;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources
{
	#region LR class

	/// <summary>
	/// Centralized access to the application resource (icons, data, bitmaps)
	/// stored as embedded files of the assembly.
	/// </summary>
	internal static class LR
	{
		#region Static fields
		
		/// <summary>
		/// Handles the strings resource content.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager
			= new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		/// <summary>
		/// Handles the objects resource content.
		/// </summary>
		private static readonly ResourceManager ObjectsResourceManager
			= new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		/// <summary>
		/// Stores the previously claimed icons by their names.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache
			= new Dictionary<string, WeakReference>();

		/// <summary>
		/// Stores the previously claimed bitmaps by their names.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> BitmapCache
			= new Dictionary<string, WeakReference>();

		#endregion



		#region String resource loading

		/// <summary>
		/// Receives a string value of resource by the given name.
		/// </summary>
		/// <param name="name">Name of a string resource.</param>
		/// <returns>Returns a string value of a string resource.</returns>
		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Creates a string by the specified format in the string resource.
		/// </summary>
		/// <param name="name">Name of the resource among strings.</param>
		/// <param name="args">Arguments of the format.</param>
		public static string GetString(string name, params object[] args)
		{
			// Formatting uses the UI culture, so numbers and dates follow the user's display
			// language. A missing resource gives a null format, and String.Format throws
			// ArgumentNullException for it.
			return String.Format(Thread.CurrentThread.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		#endregion



		#region Object resource loading

		/// <summary>
		/// Receives a value of an object (bitmap, icon, etc.) by the specified name.
		/// </summary>
		/// <param name="name">Name of an object resource.</param>
		/// <returns>Returns a value of an object resource.</returns>
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		/// <summary>
		/// Creates a stream to a resource file.
		/// </summary>
		/// <param name="folder">Folder the resource is placed in.</param>
		/// <param name="name">Name of a resource.</param>
		/// <returns>Returns a stream to a resource file.</returns>
		public static Stream GetResourceStream(string folder, string name)
		{
			// The manifest name is the namespace, folder and file joined with dots; for example,
			// "Icons" and "WideTrackDAConnector.ico" resolve to
			// "<namespace>.Icons.WideTrackDAConnector.ico". An unknown name returns a null stream.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Receives a reference to the <see cref="Icon"/> object by the name of its resource.
		/// </summary>
		/// <param name="name">Name of the icon resource.</param>
		/// <returns>Returns a reference to an <see cref="Icon"/> object by its resource name.</returns>
		public static Icon GetIcon(string name)
		{
			Icon icon;

			WeakReference weakRef;

			// The cache holds weak references, so icons nobody uses can be collected and are
			// rebuilt from the stream on the next request. The dictionary has no lock, so callers
			// must stay on one thread.
			if (IconCache.TryGetValue(name, out weakRef))
			{
				icon = weakRef.Target as Icon;

				if (icon == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}

					// The existing entry is reused rather than replaced, so each name keeps one
					// WeakReference object.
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
		/// Receives a reference to the <see cref="Bitmap"/> object by the name of its resource.
		/// </summary>
		/// <param name="name">Name of the bitmap resource.</param>
		/// <returns>Returns a reference to an <see cref="Bitmap"/> object by its resource name.</returns>
		public static Bitmap GetBitmap(string name)
		{
			Bitmap bitmap;

			WeakReference weakRef;

			// Works the same way as the icon cache: entries are weak, collected bitmaps are
			// reloaded, and access is unsynchronized.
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

		#endregion
	}
	#endregion
}
