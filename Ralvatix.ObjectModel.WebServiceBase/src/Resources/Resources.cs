using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Resources
{
	/// <summary>
	/// Хелпер объект для доступа к локальным ресурсам.
	/// </summary>
	internal static class LR
	{
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof (LR).Namespace + ".Strings", typeof (LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof (LR).Namespace + ".Objects", typeof (LR).Assembly);
		/// <summary>
		/// Weak references let unused icons be collected; a collected entry is reloaded on the next
		/// request.
		/// </summary>
		private static readonly Dictionary<String, WeakReference> IconCache = new Dictionary<String, WeakReference>();
		private static readonly Dictionary<String, WeakReference> BitmapCache = new Dictionary<String, WeakReference>();

        /// <summary>
        /// Получить строковый ресурс.
        /// </summary>
		/// <param name="name">имя ресурса</param>
		/// <returns>ресурс</returns>
		public static String GetString(String name)
        {
			return StringsResourceManager.GetString(name);
		}

        /// <summary>
        /// Получить строковый ресурс.
        /// </summary>
        /// <param name="name">имя ресурса</param>
        /// <param name="args">аргументы строки</param>
        /// <returns>ресурс</returns>
		public static String GetString(String name, params Object[] args)
        {
			// Formatting uses the current UI culture, the same culture used to look up the string.
			return String.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
        }

		/// <summary>
		/// Получить объект ресурсов.
		/// </summary>
		/// <param name="name">имя ресурса</param>
		/// <returns>объект</returns>
		public static Object GetObject(String name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		/// <summary>
		/// Получить поток c ресурсом.
		/// </summary>
		/// <param name="folder">папка</param>
		/// <param name="name">имя</param>
		/// <returns>поток</returns>
		public static Stream GetResourceStream(String folder, String name)
		{
			// The manifest resource name is built as namespace.folder.name; for a name that does
			// not exist the stream is null and the constructors below fail.
			return typeof (LR).Assembly.GetManifestResourceStream(typeof (LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Получить иконку.
		/// </summary>
		/// <param name="name">имя иконки.</param>
		/// <returns>иконка</returns>
		public static Icon GetIcon(String name)
		{
			Icon icon;
			WeakReference reference;

			// The dictionary is not locked, so concurrent calls from several threads are not
			// protected.
			if (IconCache.TryGetValue(name, out reference))
			{
				icon = reference.Target as Icon;
				if (icon == null)
				{
					// The target was collected, so the icon is reloaded and the same reference
					// object is reused.
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}
					reference.Target = icon;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					icon = new Icon(stream);
				}
				reference = new WeakReference(icon);
				IconCache[name] = reference;
			}

			return icon;
		}

		/// <summary>
		/// Получить картинку.
		/// </summary>
		/// <param name="name">имя</param>
		/// <returns>картинка</returns>
		public static Bitmap GetBitmap(String name)
		{
			Bitmap bitmap;
			WeakReference reference;

			if (BitmapCache.TryGetValue(name, out reference))
			{
				bitmap = reference.Target as Bitmap;
				if (bitmap == null)
				{
					bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
					reference.Target = bitmap;
				}
			}
			else
			{
				bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
				reference = new WeakReference(bitmap);
				BitmapCache[name] = reference;
			}

			return bitmap;
		}
	}

	/// <summary>
	/// Реализация переопределения локализации CategoryAttribute.
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// Инициализация объекта.
		/// </summary>
		/// <param name="category">категория</param>
		public LCategoryAttribute(String category) : base(category)
		{
		}

		protected override String GetLocalizedString(String name)
		{
			return LR.GetString(name);
		}
	}

	/// <summary>
	/// Реализация переопределения локализации DescriptionAttribute.
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : DescriptionAttribute
	{
		private Boolean m_localized;

		/// <summary>
		/// Инициализация объекта.
		/// </summary>
		/// <param name="description">описание</param>
		public LDescriptionAttribute(String description)
			: base(description)
		{
		}

		public override String Description
		{
			get
			{
				// The resource key is translated only once; after that DescriptionValue holds the
				// text instead of the key.
				if (!m_localized)
				{
					DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
					m_localized = true;
				}
				return base.Description;
			}
		}
	}

	/// <summary>
	/// Реализация переопределения атрибута DisplayNameAttribute.
	/// </summary>
	[Serializable, AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : DisplayNameAttribute
	{
		private Boolean m_localized;

		/// <summary>
		/// Инициализация объекта.
		/// </summary>
		/// <param name="displayName">отображаемое имя</param>
		public LDisplayNameAttribute(String displayName) : base(displayName)
		{
		}

		public override String DisplayName
		{
			get
			{
				if (!m_localized)
				{
					// Same lazy single translation as in LDescriptionAttribute: the key is
					// replaced by its localized text.
					DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
					m_localized = true;
				}
				return DisplayNameValue;
			}
		}
	}
}
