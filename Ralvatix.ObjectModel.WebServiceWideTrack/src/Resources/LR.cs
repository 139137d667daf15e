using System;
using System.IO;
using Ralvatix.Tools;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using System.Resources;


using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Resources
{
    /// <summary>
    /// Centraliced access to resoruce
    /// </summary>
    static internal class LR
    {
        #region Private Variables

        /// <summary>
        /// Both managers use names derived from this namespace, so moving LR to another namespace
        /// breaks every lookup.
        /// </summary>
        private static readonly ResourceManager StringsResourceManager = new ResourceManager( typeof( LR ).Namespace + ".Strings", typeof( LR ).Assembly );
        private static readonly ResourceManager ObjectsResourceManager = new ResourceManager( typeof( LR ).Namespace + ".Objects", typeof( LR ).Assembly );

        /// <summary>
        /// Caches hold weak references, so an unused icon or bitmap can be collected and is
        /// reloaded from the stream on the next request. The dictionaries are not locked; callers
        /// should use them from one thread.
        /// </summary>
        private static readonly Dictionary<String, WeakReference> IconCache = new Dictionary<String, WeakReference>();
        private static readonly Dictionary<String, WeakReference> BitmapCache = new Dictionary<String, WeakReference>();

         #endregion

        #region Public Functions


        /// <summary>
        /// Static utility function to access string resource.
        /// </summary>
        /// <param name="name">
        /// Name of the string resource.
        /// </param>
        /// <returns>
        /// String localized.
        /// </returns>

        public static String GetString( String name )
        {

            return LR.StringsResourceManager.GetString( name );

        }

        /// <summary>
        /// Static utility function to access string resource.
        /// </summary>
        /// <param name="name">
        /// Name of the string resource.
        /// </param>
        /// <returns>
        /// String localized.
        /// </returns>

        public static String GetString( String name, params Object[] args )
        {

            // Uses the UI culture for formatting; String.Format throws when the resource is
            // missing or needs more arguments than given.
            return String.Format( CultureInfo.CurrentUICulture, LR.StringsResourceManager.GetString( name ), args );

        }

        /// <summary>
        /// Static utility function to access string resource.
        /// </summary>
        /// <param name="name">
        /// Name of the String resource.
        /// </param>
        /// <returns>
        /// String localized.
        /// </returns>

        public static Object GetObject( String name )
        {

            return LR.ObjectsResourceManager.GetObject( name );

        }


        /// <summary>
        /// Static utility function to access files obtained from the embebed resources.
        /// </summary>
        /// <param name="folder">
        /// Name of the folder where file is stored.
        /// </param>
        /// <param name="name">
        /// File name.
        /// </param>
        /// <returns>
        /// Stream representing the file.
        /// </returns>

        public static Stream GetResourceStream( String folder, String name )
        {
            Assembly assembly = typeof( LR ).Assembly;
            // The manifest name is Namespace.folder.name, e.g. folder "Icons" and name "a.ico"
            // give "<namespace>.Icons.a.ico". A wrong name yields null, and the Icon or Bitmap
            // constructor then fails.
            return assembly.GetManifestResourceStream( typeof( LR ).Namespace + "." + folder + "." + name );
        }
        /// <summary>
        /// Static utility function to access icons files obtained from the embebed resources.
        /// </summary>
        /// <param name="name">
        /// Name of icon.
        /// </param>
        /// <returns>
        /// Icon object.
        /// </returns>

        public static Icon GetIcon( String name )
        {
            Icon icon;

            WeakReference weakRef;
            if ( IconCache.TryGetValue( name, out weakRef ) )
            {
                // The entry survives collection; only its target is refilled, so the key is never
                // added twice.
                icon = weakRef.Target as Icon;
                if ( icon == null )
                {
                    using ( Stream stream = LR.GetResourceStream( "Icons", name ) )
                        icon = new Icon( stream );
                    weakRef.Target = icon;
                }
            } 
            else
            {
                using ( Stream stream = LR.GetResourceStream( "Icons", name ) )
                    icon = new Icon( stream );
                weakRef = new WeakReference( icon );
                IconCache[ name ] = weakRef;
            }

            return icon;
        }

        /// <summary>
        /// Static utility function to access bitmap files obtained from the embebed resources.
        /// </summary>
        /// <param name="name">
        /// Name of the bitmap.
        /// </param>
        /// <returns>
        /// Bitmap object.
        /// </returns>

        public static Bitmap GetBitmap( String name )
        {
            Bitmap bitmap;

            WeakReference weakRef;
            if ( BitmapCache.TryGetValue( name, out weakRef ) )
            {
                bitmap = weakRef.Target as Bitmap;
                if ( bitmap == null )
                {
                    bitmap = new Bitmap( LR.GetResourceStream( "Bitmaps", name ) );
                    weakRef.Target = bitmap;
                }
            } 
            else
            {
                bitmap = new Bitmap( LR.GetResourceStream( "Bitmaps", name ) );
                weakRef = new WeakReference( bitmap );
                BitmapCache[ name ] = weakRef;
            }

            return bitmap;
        }
        #endregion


    }   //class

    [Serializable]
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event )]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute( String category ): base( category )
        { }   

        /// <summary>
        /// The category text is a resource key resolved through LR.
        /// </summary>
        protected override String GetLocalizedString( String name )
        {
            return LR.GetString( name );
        }
    }   //class

    [Serializable]
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event )]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        private Boolean m_localized;
        public LDescriptionAttribute( String description ): base( description )
        { }   

        public override String Description
        {
            get
            {
                // Resolved once; after that DescriptionValue holds the localized text and is not
                // looked up again.
                if ( !this.m_localized )
                {
                    DescriptionValue = LR.GetString( DescriptionValue ) ?? DescriptionValue;
                    this.m_localized = true;
                }
                return base.Description;
            }
        }
    }   //class

    [Serializable]
    [AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        private Boolean m_localized;
        public LDisplayNameAttribute( String displayName ): base( displayName )
        { }   

        public override String DisplayName
        {
            get
            {
                if ( !this.m_localized )
                {
                    // The key is replaced by its localized text; a missing key keeps the given text.
                    DisplayNameValue = LR.GetString( DisplayNameValue ) ?? DisplayNameValue;
                    this.m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }   //class

}   //namespace
