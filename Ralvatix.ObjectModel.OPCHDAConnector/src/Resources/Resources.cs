/*
 * Supplies this assembly's localized text, embedded icons and bitmaps, and attributes that use
 * that text. LR reads strings and objects through two ResourceManagers and raw files through
 * manifest resource names. Icons and bitmaps are cached by name behind weak references, so the
 * garbage collector may free them and a later call loads them again. The three attributes pass
 * their constructor argument as a resource key. The category attribute hands its key to the base
 * class. The description and display-name attributes look their key up once, on first read, and
 * keep the key itself when no string is found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Resources;
using System.IO;

namespace Ralvatix.ObjectModel.OPCHDAConnector.Resources
{
	internal static class LR
	{
		#region Construction
		/// <summary>
		/// Reads the "&lt;namespace&gt;.Strings" resources of this assembly, that is
		/// "Ralvatix.ObjectModel.OPCHDAConnector.Resources.Strings". Every lookup made by the
		/// attributes below goes through it.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager =
			new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager =
			new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
		#endregion

		#region Methods
		public static string GetString(string name)
		{
			return StringsResourceManager.GetString(name);
		}
		/// <summary>
		/// The text is formatted with CurrentUICulture. A missing name returns null, and
		/// string.Format rejects a null format string with ArgumentNullException.
		/// </summary>
		public static string GetString(string name, params object[] args)
		{
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}
		/// <summary>
		/// Builds the manifest name by joining namespace, folder and name with dots. For example,
		/// ("Icons", "app.ico") becomes
		/// "Ralvatix.ObjectModel.OPCHDAConnector.Resources.Icons.app.ico".
		/// </summary>
		public static Stream GetResourceStream(string folder, string name)
		{
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Holds weak references keyed by resource name, so cached icons do not stay alive only
		/// because of this cache.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		public static System.Drawing.Icon GetIcon(string name)
		{
			System.Drawing.Icon icon;
			WeakReference weakRef;
			if (IconCache.TryGetValue(name, out weakRef))
			{
				icon = weakRef.Target as System.Drawing.Icon;
				// The icon was collected. It is reloaded and put back into the same WeakReference
				// instead of adding a new entry.
				if (icon == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new System.Drawing.Icon(stream);
					}
					weakRef.Target = icon;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					icon = new System.Drawing.Icon(stream);
				}
				weakRef = new WeakReference(icon);
				IconCache[name] = weakRef;
			}
			return icon;
		}

		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
		public static System.Drawing.Bitmap GetBitmap(string name)
		{
			System.Drawing.Bitmap bitmap;
			WeakReference weakRef;
			if (BitmapCache.TryGetValue(name, out weakRef))
			{
				bitmap = weakRef.Target as System.Drawing.Bitmap;
				if (bitmap == null)
				{
					// The stream is handed to the Bitmap and is not disposed here, because GDI+
					// bitmaps read from their stream for as long as they live.
					bitmap = new System.Drawing.Bitmap(GetResourceStream("Bitmaps", name));
					weakRef.Target = bitmap;
				}
			}
			else
			{
				bitmap = new System.Drawing.Bitmap(GetResourceStream("Bitmaps", name));
				weakRef = new WeakReference(bitmap);
				BitmapCache[name] = weakRef;
			}
			return bitmap;
		}
		#endregion
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public LCategoryAttribute(string category)
			: base(category)
		{
		}

		/// <summary>
		/// The framework calls this with the key given to the constructor, for example
		/// "OPCHDATagDescriptor".
		/// </summary>
		protected override string GetLocalizedString(string name)
		{
			return LR.GetString(name);
		}
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		private bool m_localized = false;

		public LDescriptionAttribute(string description)
			: base(description)
		{
		}

		public override string Description
		{
			get
			{
				if (!m_localized)
				{
					// Replaces the stored key with the localized text. If the lookup returns null,
					// the key itself becomes the text. The flag below makes the lookup run only on
					// the first read.
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}

	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		private bool m_localized = false;

		public LDisplayNameAttribute(string displayName)
			: base(displayName)
		{
		}

		public override string DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// Works the same way as the description attribute, so "OPCItemId" shows its
					// localized display name when one exists.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
}
