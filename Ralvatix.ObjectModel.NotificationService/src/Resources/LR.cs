namespace Ralvatix.ObjectModel.NotificationService.Resources
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Resources;

	#endregion Using Directives

	/// <summary>
	/// This class looks up a localized string value with a given key.
	/// </summary>
	internal static class LR
	{
		#region Private Fields

		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		/// <summary>
		/// Weak references let unused icons and bitmaps be collected; an entry whose target is gone
		/// is reloaded in place. The dictionaries have no locking, so these caches expect a single
		/// thread.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

		#endregion Private Fields





		#region Public Methods

		/// <summary>
		/// Returns a localized string identified by its key.
		/// </summary>
		/// <param name="name">The key to look up the string for.</param>
		/// <returns>Returns a localized string identified by its key.</returns>
		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Returns a formatted string resulting from
		/// the localized string identified by its
		/// key and flled with the parameters args.
		/// </summary>
		/// <param name="name">The key to look up the string for.</param>
		/// <param name="args">The parameters used to format the resulting string.</param>
		/// <returns>Returns a formatted string.</returns>
		public static string GetString(string name, params object[] args)
		{
			// Uses the UI culture for formatting so numbers and dates match the language of the
			// looked-up text.
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		/// <summary>
		/// Returns a resource object identified by its key.
		/// </summary>
		/// <param name="name">The key to look up the object for.</param>
		/// <returns>Returns a localized object identified by its key.</returns>
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}
		
		public static Stream GetResourceStream(string folder, string name)
		{
			// Manifest names are namespace, folder and file joined by dots; returns null when no
			// resource matches, which makes the Icon or Bitmap constructor throw.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}
		
		public static Icon GetIcon(string name)
		{
			Icon icon;
			WeakReference wr;
			if (IconCache.TryGetValue(name, out wr))
			{
				icon = wr.Target as Icon;
				if (icon == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}
					// Reuses the existing dictionary entry instead of adding a new one after the
					// old target was collected.
					wr.Target = icon;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					icon = new Icon(stream);
				}
				wr = new WeakReference(icon);
				IconCache[name] = wr;
			}
			// The same instance goes to every caller while alive, so callers must not dispose it.
			return icon;
		}
		
		public static Bitmap GetBitmap(string name)
		{
			Bitmap bitmap;
			WeakReference wr;
			if (BitmapCache.TryGetValue(name, out wr))
			{
				bitmap = wr.Target as Bitmap;
				if (bitmap == null)
				{
					bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
					wr.Target = bitmap;
				}
			}
			else
			{
				bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
				wr = new WeakReference(bitmap);
				BitmapCache[name] = wr;
			}
			return bitmap;
		}
		#endregion Public Methods
	}
}
