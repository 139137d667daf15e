/*
 * Serves the assembly's localized strings, resource objects and embedded icons and bitmaps, and
 * supplies category, description and display-name attributes that translate their text through the
 * same string table. Strings and objects come from two ResourceManagers whose base names are built
 * from LR's namespace. Icons and bitmaps are read from manifest streams and cached per name
 * through weak references, so an unused image can be collected and is rebuilt on the next request.
 * The caches have no locking, so calls are expected on one thread.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.ComponentModel;
using System.Resources;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ConnectorBase.Resources
{
	static internal class LR
	{
		#region Fields

		private static readonly ResourceManager StringsResourceManager = 
			new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = 
			new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string,WeakReference>();
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string,WeakReference>();

		#endregion

		#region Methods

		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}

		public static string GetString(string name, params object[] args)
		{
			// A name missing from the table gives a null format, and String.Format then throws
			// ArgumentNullException instead of returning null.
			return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		public static Stream GetResourceStream(string folder, string name)
		{
			// For folder "Icons" and name "a.ico" this asks for
			// "...ConnectorBase.Resources.Icons.a.ico"; nothing embedded under that name gives a
			// null stream.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		public static Icon GetIcon(string name)
		{
			Icon icon;
			WeakReference reference;
			if (IconCache.TryGetValue(name, out reference))
			{
				icon = reference.Target as Icon;
				// The entry can outlive its target after a collection, so a dead target is rebuilt
				// and stored in the same WeakReference.
				if (icon != null)
				{
					return icon;
				}
				// The stream is disposed right after the icon is built; a null stream makes the
				// constructor throw, and nothing is cached for that name.
				using (Stream stream = GetResourceStream("Icons", name))
				{
					icon = new Icon(stream);
				}
				reference.Target = icon;
				return icon;
			}
			using (Stream stream = GetResourceStream("Icons", name))
			{
				icon = new Icon(stream);
			}
			reference = new WeakReference(icon);
			IconCache[name] = reference;
			return icon;
		}

		#region Bitmap loading

		public static Bitmap GetBitmap(string name)
		{
			Bitmap bitmap;
			WeakReference reference;
			if (BitmapCache.TryGetValue(name, out reference))
			{
				bitmap = reference.Target as Bitmap;
				if (bitmap != null)
				{
					return bitmap;
				}
				// Unlike icons, the stream is left open, since GDI+ needs it for the whole life of
				// a Bitmap loaded from a stream.
				bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
				reference.Target = bitmap;
				return bitmap;
			}
			bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
			reference = new WeakReference(bitmap);
			BitmapCache[name] = reference;
			return bitmap;
		}

		#endregion

		#endregion
	}

	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	sealed internal class LCategoryAttribute : CategoryAttribute
	{
		public LCategoryAttribute(string category) : base(category) {}

		/// <summary>
		/// A missing key gives null, which the base class treats as the raw category.
		/// </summary>
		protected override string GetLocalizedString(string name)
		{
			return LR.GetString(name);
		}
	}

	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	sealed internal class LDescriptionAttribute : DescriptionAttribute
	{
		private bool m_localized;

		public LDescriptionAttribute(string description) : base(description) {}

		public override string Description
		{
			get
			{
				// The key is replaced by its translation on the first read only, because a second
				// lookup would use the translated text as a key; a missing key keeps the given
				// text.
				if (!m_localized)
				{
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}
	[Serializable, AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	sealed internal class LDisplayNameAttribute : DisplayNameAttribute
	{
		private bool m_localized;

		public LDisplayNameAttribute(string displayName) : base(displayName) {}

		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
}
