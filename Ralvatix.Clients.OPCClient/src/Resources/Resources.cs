using System;
using System.IO;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;

namespace Ralvatix.Clients.OPCClient.Resources
{
	#region Resource Helper

	internal static class LR
	{
		/// <summary>
		/// Resource base names are built from the class namespace, so moving LR into another
		/// namespace breaks every lookup.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + "." + "Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + "." + "Objects", typeof(LR).Assembly);

		/// <summary>
		/// Gets a localized string.
		/// </summary>
		/// <param name="name">Name of the string.</param>
		/// <returns>Localized string.</returns>
		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Gets a localized formatted string.
		/// </summary>
		/// <param name="name">Name of the string.</param>
		/// <param name="args">Arguments for formatting.</param>
		/// <returns>Localized formatted string.</returns>
		public static string GetString(string name, params object[] args)
		{
			// Formats with CurrentUICulture, so numbers and dates in the arguments follow the UI
			// language.
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		/// <summary>
		/// Gets a localized object.
		/// </summary>
		/// <param name="name">Name of the object.</param>
		/// <returns>Localized object or null if name is not found.</returns>
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		
		/// <summary>
		/// Gets a resource stream.
		/// </summary>
		/// <param name="folder">Folder of the resource.</param>
		/// <param name="name">Name of the resource.</param>
		/// <returns>Resource stream or null if name is not found.</returns>
		public static Stream GetResourceStream(string folder, string name)
		{
			// The manifest name is namespace, folder and file joined by dots; for example "Icons"
			// and "Run.ico" give Ralvatix.Clients.OPCClient.Resources.Icons.Run.ico.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Gets a Icon.
		/// </summary>
		/// <param name="name">Name of the Icon.</param>
		/// <returns>Icon or null if name is not found.</returns>
		public static Icon GetIcon(string name)
		{
			Icon icon;
      // Icons are cached through weak references, so the garbage collector may reclaim an icon no
      // one holds, and it is then reloaded on the next call.
      WeakReference cache;

      // check if icon is already cached and alive
			if (IconCache.TryGetValue(name, out cache))
			{
        icon = cache.Target as Icon;
        if (icon == null)
        {
          // create and renew cache
          using (Stream stream = GetResourceStream("Icons", name))
          {
              icon = new Icon(stream);
          }
          // The existing WeakReference is reused, so the dictionary entry for a name is created
          // only once.
          cache.Target = icon;
        }
			} 
		  else
			{
        // create, cache and keep info
        using (Stream stream = GetResourceStream("Icons", name))
        {
            icon = new Icon(stream);
        }
        cache = new WeakReference(icon);
        IconCache[name] = cache;
			}

			return icon;
		}

		/// <summary>
		/// Gets a Bitmap.
		/// </summary>
		/// <param name="name">Name of the Bitmap.</param>
		/// <returns>Bitmap or null if name is not found.</returns>
		public static Bitmap GetBitmap(string name)
		{
      // Follows the same weak-reference caching as GetIcon, but looks under the Bitmaps folder.
      Bitmap bitmap;
      WeakReference cache;

      // check if bitmap is already cached and alive
      if (BitmapCache.TryGetValue(name, out cache))
      {
        bitmap = cache.Target as Bitmap;
        if (bitmap == null)
        {
          // create and renew cache
          bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
          cache.Target = bitmap;
        }
      } 
      else
      {
        // create, cache and keep info
        bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
        cache = new WeakReference(bitmap);
        BitmapCache[name] = cache;
      }

			return bitmap;
		}

    /// <summary>
    /// These plain dictionaries have no locking, so the getters are meant to be called from one
    /// thread, such as the UI thread.
    /// </summary>
    private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
    private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
	}

	#endregion

	#region Resource Attributes

	/// <summary>
	/// Provides a localized <see cref="System.ComponentModel.CategoryAttribute"/>.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LCategoryAttribute"/> class.
		/// </summary>
		/// <param name="category">The category for this <see cref="LCategoryAttribute"/>.</param>
		public LCategoryAttribute(string category)
			:
			base(category)
		{
		}

		/// <summary>
		/// Gets a localized string.
		/// </summary>
		/// <param name="name">Name of the string.</param>
		/// <returns>Localized string.</returns>
		protected override string GetLocalizedString(string name)
		{
			return LR.GetString(name);
		}
	}

	/// <summary>
	/// Provides a localized <see cref="System.ComponentModel.DescriptionAttribute"/>.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Set once the description has been swapped for its localized text, so the resource lookup
		/// happens only on the first read.
		/// </summary>
		private bool m_localized = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="LDescriptionAttribute"/> class.
		/// </summary>
		/// <param name="description">The name (or reference to a resource) of the localized description.</param>
		public LDescriptionAttribute(string description)
			:
			base(description)
		{
		}

		/// <summary>
		/// Gets a localized string.
		/// </summary>
		public override string Description
		{
			get
			{
				if (!m_localized)
				{
					// DescriptionValue starts as a resource key and is replaced by the localized
					// string it names.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}

	/// <summary>
	/// Provides a localized <see cref="System.ComponentModel.DisplayNameAttribute"/>.
	/// </summary>
	[Serializable]
	[AttributeUsage(
		AttributeTargets.Property |
		AttributeTargets.Class |
		AttributeTargets.Field |
		AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		private bool m_localized = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="LDisplayNameAttribute"/> class.
		/// </summary>
		/// <param name="displayName">The name (or reference to a resource) of the localized display name.</param>
		public LDisplayNameAttribute(string displayName)
			:
			base(displayName)
		{
		}

		/// <summary>
		/// Gets a localized string.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// Replaces the resource key with its localized text on first read; later reads
					// return the stored value.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
	#endregion
}
