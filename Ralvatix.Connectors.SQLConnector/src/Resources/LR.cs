/*
 * Gives the assembly's localized resources one static entry point. Strings and objects come from
 * two ResourceManagers named after this namespace. Icons and bitmaps are read from embedded
 * manifest streams and cached by name through weak references, so collected images are reloaded on
 * demand. The three attribute classes pass their keys through LR.GetString so property grids show
 * translated categories, descriptions and display names.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ralvatix.Connectors.SQLConnector.Resources
{
	internal sealed class LR
	{
		private LR () {}

        /// <summary>
        /// Resolves the embedded resource named by the namespace plus ".Strings", that is
        /// Ralvatix.Connectors.SQLConnector.Resources.Strings.
        /// </summary>
        private static readonly ResourceManager m_stringsResourceManager
			= new ResourceManager (typeof(LR).Namespace + ".Strings", typeof(LR).Assembly);

		private static readonly ResourceManager m_objectsResourceManager
			= new ResourceManager (typeof(LR).Namespace + ".Objects", typeof(LR).Assembly);

        private static readonly Dictionary <string, WeakReference> s_iconCache
            = new Dictionary <string, WeakReference> ();

        private static readonly Dictionary <string, WeakReference> s_bitmapCache
            = new Dictionary <string, WeakReference> ();

		public static string GetString (string name)
		{
			string val = m_stringsResourceManager.GetString (name);
			return val;
		}

		/// <summary>
		/// The looked-up text serves as the format pattern, and formatting follows
		/// CurrentUICulture, the same culture ResourceManager uses by default for the lookup.
		/// </summary>
		public static string GetString (string name, params object[] args)
		{
			return string.Format (System.Globalization.CultureInfo.CurrentUICulture,
				m_stringsResourceManager.GetString (name), args);
		}

		public static object GetObject (string name)
		{
			return m_objectsResourceManager.GetObject (name);
		}

		/// <summary>
		/// Builds the manifest name from namespace, folder and file joined by dots; for folder
		/// "Icons" and name "open.ico" it asks for
		/// Ralvatix.Connectors.SQLConnector.Resources.Icons.open.ico.
		/// </summary>
		public static Stream GetResourceStream (string folder, string name)
		{
			return typeof(LR).Assembly.GetManifestResourceStream (
				typeof(LR).Namespace + "." + folder + "." + name);
		}

		public static Icon GetIcon (string name)
		{
			// Checked only in debug builds; release builds accept any name.
			Debug.Assert (name.EndsWith (".ico"));

			Icon icon;
            WeakReference weakIconRef;

            // A cache hit whose target has been collected reuses the same WeakReference, reloading
            // the icon and retargeting the reference instead of adding a new entry.
            if (s_iconCache.TryGetValue (name, out weakIconRef))
            {
                icon = weakIconRef.Target as Icon;
                if (icon == null)
                {
                    // The stream is disposed as soon as the Icon has been built from it.
                    using (Stream stream = GetResourceStream ("Icons", name))
                    {
                        icon = new Icon(stream);
                    }
                    weakIconRef.Target = icon;
                }
            }
            else
            {
                using (Stream stream = GetResourceStream ("Icons", name))
                {
                    icon = new Icon(stream);
                }
                weakIconRef = new WeakReference (icon);
                s_iconCache [name] = weakIconRef;
            }
			
			return icon;
		}

		public static Bitmap GetBitmap (string name)
		{
			Debug.Assert (name.EndsWith (".bmp"));

			Bitmap bitmap;

            WeakReference weakBitmapRef;
            if (s_bitmapCache.TryGetValue (name, out weakBitmapRef))
            {
                bitmap = weakBitmapRef.Target as Bitmap;
                if (bitmap == null)
                {
                    // The stream is passed straight to Bitmap and is not disposed here, unlike on
                    // the icon path.
                    bitmap = new Bitmap(GetResourceStream ("Bitmaps", name));
                    weakBitmapRef.Target = bitmap;
                }
            }
            else
            {
                bitmap = new Bitmap(GetResourceStream ("Bitmaps", name));
                weakBitmapRef = new WeakReference (bitmap);
                s_bitmapCache [name] = weakBitmapRef;
            }

			return bitmap;
		}
	}

    // strongly typed attributes

    /// <summary>
    /// LCategoryAttribute localizes Category names.
    /// </summary>
    [Serializable]
    [AttributeUsage (AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute (string category)
            : base (category) {}

        /// <summary>
        /// Called by CategoryAttribute to translate the category key given to the constructor; here
        /// that key is looked up as a resource string name.
        /// </summary>
        protected override string GetLocalizedString (string name)
        {
            return LR.GetString (name);
        }
    }

    /// <summary>
    /// LDescriptionAttribute localizes class and property
    /// descriptions.
    /// </summary>
    [Serializable]
    [AttributeUsage (AttributeTargets.Property |
        AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        public LDescriptionAttribute (string description)
            : base (description) {}

        public override  string Description {
            get {
                // The flag makes the lookup happen once: after the first read, DescriptionValue
                // holds the translated text, which must not be looked up again as a key.
                if (!m_localized) {
                    DescriptionValue = LR.GetString (DescriptionValue);
                    m_localized = true;
                }
                return base.Description;
            }
        }
	
        private bool m_localized;
    }

    /// <summary>
    /// LDisplayNameAttribute localizes member names.
    /// </summary>
    [Serializable]
    [AttributeUsage (AttributeTargets.Class | 
        AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public LDisplayNameAttribute (string displayName)
            : base (displayName) {}

        public override string DisplayName {
            get {
                if (!m_localized) {
                    // Same one-time replacement as in LDescriptionAttribute: the constructor
                    // argument is a resource key, swapped for its localized text on first read.
                    DisplayNameValue = LR.GetString (DisplayNameValue);
                    m_localized = true;
                }
                return base.DisplayNameValue;
            }
        }
    
        private bool m_localized;
    }
}
