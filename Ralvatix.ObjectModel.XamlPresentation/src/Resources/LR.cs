/*
 * Reads localized strings and objects through two ResourceManagers whose base names come from the
 * class's namespace. It loads icons and bitmaps from manifest resources in an "Icons" or "Bitmaps"
 * folder and keeps each image in a per-name weak-reference cache. The three attribute classes pass
 * their constructor text to LR.GetString as a resource key, so property grids show localized text
 * and fall back to the key itself.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;

using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.XamlPresentation.Resources
{
	internal static class LR
	{
		#region Объекты ресурсов

		static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + "." +
			"Strings", typeof(LR).Assembly);
		static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + "." +
			"Objects", typeof(LR).Assembly);

		#endregion Объекты ресурсов

		#region Методы чтения String

		public static String GetString(String name)
		{
			return StringsResourceManager.GetString(name);
		}
		public static String GetString(String name, params object[] args)
		{
			// For a resource "Count: {0}" and args {3}, the result is "Count: 3" in the current UI
			// culture. An unknown key gives a null format, which String.Format rejects with
			// ArgumentNullException.
			return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		#endregion Методы чтения String

		#region Методы чтения Object

		public static Object GetObject(String name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		#endregion Методы чтения Object

		#region Методы чтения Stream, Icon, Bitmap

		public static Stream GetResourceStream(String folder, String name)
		{
			// Folder "Icons" and name "Run.ico" give the namespace followed by ".Icons.Run.ico". A
			// missing resource returns null, and the image constructors below then throw.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." +
				folder + "." + name);
		}

		static readonly Dictionary<String, WeakReference> IconCache = new Dictionary<String, WeakReference>();

		public static Icon GetIcon(String name)
		{
			WeakReference weakReferenceToIcon;
			// A live cached image is returned as it is. A collected one is reloaded into the same
			// WeakReference, so the dictionary gets one entry per name, made on the first request.
			if (IconCache.TryGetValue(name, out weakReferenceToIcon))
			{
				Icon result = weakReferenceToIcon.Target as Icon;
				if (result == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						result = new Icon(stream);
					}
					weakReferenceToIcon.Target = result;
				}
				return result;
			}
			else
			{
				Icon result;
				using (Stream stream = GetResourceStream("Icons", name))
				{
					result = new Icon(stream);
				}
				weakReferenceToIcon = new WeakReference(result);
				IconCache[name] = weakReferenceToIcon;
				return result;
			}
		}

		static readonly Dictionary<String, WeakReference> BitmapCache = new Dictionary<String, WeakReference>();

		public static Bitmap GetBitmap(String name)
		{
			WeakReference weakReferenceToBitmap;
			if (BitmapCache.TryGetValue(name, out weakReferenceToBitmap))
			{
				Bitmap result = weakReferenceToBitmap.Target as Bitmap;
				if (result == null)
				{
					// The stream is not disposed here, because a Bitmap built from a stream needs
					// that stream kept open for the Bitmap's whole lifetime.
					result = new Bitmap(GetResourceStream("Bitmaps", name));
					weakReferenceToBitmap.Target = result;
				}
				return result;
			}
			else
			{
				Bitmap result = new Bitmap(GetResourceStream("Bitmaps", name));
				weakReferenceToBitmap = new WeakReference(result);
				BitmapCache[name] = weakReferenceToBitmap;
				return result;
			}
		}

		#endregion Методы чтения Stream, Icon, Bitmap
	}

	[Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		public LCategoryAttribute(String category) : base(category)
		{
		}

		/// <summary>
		/// When this returns null, CategoryAttribute uses the name text itself as the category.
		/// </summary>
		protected override String GetLocalizedString(String name)
		{
			return LR.GetString(name);
		}
	}

	[Serializable, AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		public LDescriptionAttribute(String description) : base(description)
		{
		}

		private Boolean m_localized;
		public override String Description
		{
			get
			{
				if (!m_localized)
				{
					// On the first read the key is swapped for its localized text, or kept when no
					// resource matches. Later reads skip the lookup.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}

	[Serializable, AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		public LDisplayNameAttribute(String displayName) : base(displayName)
		{
		}

		private Boolean m_localized;
		public override String DisplayName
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
