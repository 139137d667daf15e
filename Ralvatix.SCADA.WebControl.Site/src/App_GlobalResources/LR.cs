using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Ralvatix.SCADA.WebControl.Site.App_GlobalResources {
    /// <summary>
    /// Класс-помощник для получения локализованных ресурсов.
    /// </summary>
    internal static class LR {
		/// <summary>
		/// Resolves the embedded "Strings" resources in this namespace and assembly. A missing name
		/// yields null.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		#region Получение локализованных строковых ресурсов

		public static string GetString(string name) {
			return StringsResourceManager.GetString(name);
		}

		/// <summary>
		/// Получает локализованную строку из ресурсов и заполняет ее параметрами.
		/// </summary>
		/// <param name="name">Имя получаемой сроки.</param>
		/// <param name="args">Параметры строки.</param>
		/// <returns>Полученная строка.</returns>
		public static string GetString(string name, params object[] args) {
			// Formats with the UI culture. A missing resource makes string.Format throw on its
			// null format string.
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);
		}

		#endregion

		#region Получение локализованных объектов

		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

		/// <summary>
		/// Получает из ресурса локализованный объект.
		/// </summary>
		/// <param name="name">Имя объекта.</param>
		/// <returns>Полученный объект.</returns>
		public static object GetObject(string name) {
			return ObjectsResourceManager.GetObject(name);
		}

		#endregion

		#region Получение ресурсов

		public static Stream GetResourceStream(string folder, string name) {
			// The manifest name is built as namespace, folder and name joined by dots, for example
			// "…App_GlobalResources.Icons.x.ico". It returns null when no resource has that name.
			return typeof(LR).Assembly.GetManifestResourceStream(typeof(LR).Namespace + "." + folder + "." + name);
		}

		/// <summary>
		/// Cache entries hold weak references, so unused icons can be collected and are reloaded on
		/// demand. Access to the dictionary is synchronized by locking on it.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Получает из ресурса иконку.
		/// </summary>
		/// <param name="name">Имя иконки.</param>
		/// <returns>Полученная иконка.</returns>
		public static Icon GetIcon(string name) {
			Icon icon;
			WeakReference reference;

			// A collected target is recreated and stored back into the same reference, keeping one
			// entry per name.
			lock (IconCache) {
				if (IconCache.TryGetValue(name, out reference)) {
					icon = reference.Target as Icon;

					if (icon == null) {
						using (Stream stream = GetResourceStream("Icons", name))
						{
							icon = new Icon(stream);
						}
						reference.Target = icon;
					}
				}
				else {
					using (Stream stream = GetResourceStream("Icons", name))
					{
						icon = new Icon(stream);
					}
					reference = new WeakReference(icon);
					IconCache[name] = reference;
				}
			}

			return icon;
		}

		/// <summary>
		/// Bitmap cache with the same weak-reference reload rule as the icon cache.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

		/// <summary>
		/// Получает из ресурса изображение.
		/// </summary>
		/// <param name="name">Имя изображения.</param>
		/// <returns>Полученное изображение.</returns>
		public static Bitmap GetBitmap(string name) {
			Bitmap bitmap;
			WeakReference reference;

			lock (BitmapCache) {
				if (BitmapCache.TryGetValue(name, out reference)) {
					bitmap = reference.Target as Bitmap;

					if (bitmap == null) {
						bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
						reference.Target = bitmap;
					}
				}
				else {
					bitmap = new Bitmap(GetResourceStream("Bitmaps", name));
					reference = new WeakReference(bitmap);
					BitmapCache[name] = reference;
				}
			}

			return bitmap;
		}

		#endregion
	}
}
