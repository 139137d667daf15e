/*
 * Reads localized strings and objects from the assembly's Strings and Objects resource tables and
 * opens embedded resources by folder and name. Icons and bitmaps are cached per resource name
 * behind weak references, so an image still in use is reused and a collected one is loaded again.
 * The attribute classes pass property-grid category, description and display-name text through
 * LR.GetString, so their constructor argument is a resource key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace Ralvatix.GraphicEngine.Resources
{
	internal static class LR
	{
		/// <summary>
		/// Both table names derive from LR's namespace, so the .resx files must share that
		/// namespace.
		/// </summary>
		private static readonly ResourceManager StringsResourceManager = new ResourceManager(typeof (LR).Namespace + ".Strings", typeof (LR).Assembly);
		private static readonly ResourceManager ObjectsResourceManager = new ResourceManager(typeof (LR).Namespace + ".Objects", typeof (LR).Assembly);

		/// <summary>
		/// Keyed by resource name; the weak references let the collector free images that no caller
		/// holds.
		/// </summary>
		private static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
		private static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();

        public static string GetString(string name)
        {
            string s = StringsResourceManager.GetString(name);

            return s;
        }

        public static string GetString (string name, params object[] args)
        {
			// Placeholders in the resource text are filled from args using the current UI culture.
			return string.Format(CultureInfo.CurrentUICulture, StringsResourceManager.GetString(name), args);

        }

        public static object GetObject (string name)
        {
            return ObjectsResourceManager.GetObject (name);
        }

		/// <summary>
		/// GetManifestResourceStream returns null when no embedded resource has the composed name.
		/// </summary>
		public static Stream GetResourceStream (string folder, string name)
        {
			// Resource names follow the embedded pattern Namespace.Folder.Name, e.g.
			// "Ralvatix.GraphicEngine.Resources.Icons.Window.ico".
			return typeof (LR).Assembly.GetManifestResourceStream(typeof (LR).Namespace + "." + folder + "." + name);
        } 

        public static Icon GetIcon(string name)
		{
			Icon icon;
			WeakReference reference;
			// An entry whose icon was collected is reloaded into the same WeakReference, so each
			// name keeps one dictionary entry. For example, the first call for "Window.ico" adds
			// an entry; after a collection, the next call rebuilds the icon and sets Target again.
			if (IconCache.TryGetValue(name, out reference))
			{
				icon = reference.Target as Icon;
				if (icon == null)
				{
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


        public static Bitmap GetBitmap(string name)
        {
			Bitmap bitmap;
			WeakReference reference;
			if (BitmapCache.TryGetValue(name, out reference))
			{
				bitmap = reference.Target as Bitmap;
				if (bitmap == null)
				{
					// The stream is not disposed because GDI+ needs a bitmap's source stream kept
					// open for the bitmap's lifetime.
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

    // ResourceType:Strings
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event, AllowMultiple=false)]
    [Serializable()]
    internal sealed class LCategoryAttribute : CategoryAttribute {
        public LCategoryAttribute(string category) : base (category) {
            ;
        }
        /// <summary>
        /// CategoryAttribute calls this with the constructor's key when Category is first read.
        /// </summary>
        protected override string GetLocalizedString(string name) {
            return LR.GetString(name);
        }
    }

    // ResourceType:Strings
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event, AllowMultiple=false)]
    [Serializable()]
    internal sealed class LDescriptionAttribute : DescriptionAttribute {
        private bool m_localized;
        public LDescriptionAttribute (string description) : base(description) {
            ;
        }
        public override string Description {
            get {
                // The lookup runs only on the first read; when the key has no resource, the key
                // text itself stays as the description.
                if (!m_localized) {
                    DescriptionValue = LR.GetString(DescriptionValue) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }

    // ResourceType:Strings
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event, AllowMultiple=false)]
    [Serializable()]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute {
        private bool m_localized;
        public LDisplayNameAttribute (string displayName) : base (displayName) {
            ;
        }
        public override string DisplayName {
            get {
                // Same one-time lookup as the description attribute, with the key kept when no
                // resource matches.
                if (!m_localized) {
                    DisplayNameValue = LR.GetString(DisplayNameValue) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }
}
