using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Drawing;

namespace Ralvatix.SCADA.WebControl.Process.Resources
{
	/// <summary>
	/// Содержит ссылки на локализованные строки
	/// </summary>
	internal static class LR
	{
		/// <summary>
		/// Менеджер ресурсов локализованных строк
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		/// <summary>
		/// Менеджер ресурсов объектов
		/// </summary>
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);
		
		/// <summary>
		/// Ссылка на строку
		/// </summary>
		/// <param name="name">Ключ строки</param>
		/// <returns>Строка</returns>
		public static string GetString(string name)
		{
			// Returns null when the key is absent for every culture in the fallback chain.
			return StringsResourceManager.GetString(name);
		}
		
		/// <summary>
		/// Ссылка на строку с параметрами
		/// </summary>
		/// <param name="name">Ключ строки</param>
		/// <param name="args">Аргументы</param>
		/// <returns>Строка</returns>
		public static string GetString(string name, params object[] args)
		{
			// Formats with CurrentUICulture. A missing key gives a null format, and String.Format
			// throws ArgumentNullException.
			return String.Format(System.Globalization.CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		/// <summary>
		/// Ссылка на объект
		/// </summary>
		/// <param name="name">Ключ объекта</param>
		/// <returns>Объект</returns>
		public static object GetObject(string name)
		{
			return ObjectsResourceManager.GetObject(name);
		}

		/// <summary>
		/// Поток встроенного ресурса сборки
		/// </summary>
		/// <param name="folder">папка с файлом</param>
		/// <param name="name">Имя ресурса</param>
		/// <returns></returns>
		public static Stream GetResourceStream(string folder, string name)
		{
			// The manifest name is the namespace, folder and file joined by dots, e.g. ("Icons",
			// "x.ico") gives "Ralvatix.SCADA.WebControl.Process.Resources.Icons.x.ico". Returns
			// null when no such resource is embedded.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Кэш иконок
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Ссылка на иконку
		/// </summary>
		/// <param name="name">Имя иконки</param>
		/// <returns>Иконка</returns>
		public static Icon GetIcon(string name)
		{
			Icon ret;
			WeakReference ic;
			// Weak references let the GC reclaim unused images; a collected entry is reloaded into
			// the same reference. The returned instance is shared with later callers, so disposing
			// it affects them.
			if (IconCache.TryGetValue(name, out ic))
			{
				ret = ic.Target as Icon;
				if (ret == null)
				{
					using (Stream stream = GetResourceStream("Icons", name))
					{
						ret = new Icon(stream);
					}
					ic.Target = ret;
				}
			}
			else
			{
				using (Stream stream = GetResourceStream("Icons", name))
				{
					ret = new Icon(stream);
				}
				ic = new WeakReference(ret);
				IconCache[name] = ic;
			}
			return ret;
		}

		/// <summary>
		/// Кэш битмапов
		/// </summary>
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Ссылка на битмап
		/// </summary>
		/// <param name="name">Имя битмапа</param>
		/// <returns>Битмап</returns>
		public static Bitmap GetBitmap(string name)
		{
			Bitmap ret;
			WeakReference bc;
			// Same caching scheme as GetIcon.
			if (BitmapCache.TryGetValue(name, out bc))
			{
				ret = bc.Target as Bitmap;
				if (ret == null)
				{
					ret = new Bitmap(GetResourceStream("Bitmaps", name));
					bc.Target = ret;
				}
			}
			else
			{
				ret = new Bitmap(GetResourceStream("Bitmaps", name));
				bc = new WeakReference(ret);
				BitmapCache[name] = bc;
			}
			return ret;
		}
	}

	/// <summary>
	/// Localizable CategoryAttribute
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		/// <summary>
		/// Создает новый объект, инициализирует Category ключом из LR
		/// </summary>
		/// <param name="category">Ключ категории</param>
		public LCategoryAttribute(string category) : base(category) { }

		/// <summary>
		/// Получение локализованной строки
		/// </summary>
		/// <param name="name">ключ строки</param>
		/// <returns>Строка</returns>
		protected override string GetLocalizedString(string name)
		{
			// CategoryAttribute calls this once and caches the result; a null result leaves the
			// key as the category.
			return LR.GetString(name);
		}
	}

	/// <summary>
	/// Локализируемый DescriptionAttribute
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		/// <summary>
		/// Локализован ли текст чтобы не делать это второй раз
		/// </summary>
		private bool m_localized = false;

		/// <summary>
		/// Создает новый объект и инициализирует Description ключом из LR
		/// </summary>
		/// <param name="description">Ключ описания</param>
		public LDescriptionAttribute(string description) : base(description) { }

		/// <summary>
		/// Локализованное описание
		/// </summary>
		public override string Description
		{
			get
			{
				// The key is replaced by its text on first read. The flag keeps that text from
				// being looked up as a key again. The culture of the first read stays fixed, and a
				// missing key keeps the given text.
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
	/// Локализируемый DisplayNameAttribute
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
	internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		/// <summary>
		/// Локализован ли текст чтобы не делать это второй раз
		/// </summary>
		private bool m_localized = false;

		/// <summary>
		/// Создает новый объект, инициализирует DisplayName ключом из LR
		/// </summary>
		/// <param name="displayName">Ключ описани</param>
		public LDisplayNameAttribute(string displayName) : base(displayName) { }

		/// <summary>
		/// Локализованное отображаемое имя
		/// </summary>
		public override string DisplayName
		{
			get
			{
				// Same one-time replacement as Description.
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
