/*
 * Gives access to this assembly's localized strings, resource objects and embedded icon and bitmap
 * streams. The attribute classes use it to translate category, description and display-name keys.
 * Icons and bitmaps are cached by name through weak references: a repeat request returns the same
 * instance while it is still alive, and reloads it from the manifest stream once it has been
 * collected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace Ralvatix.ObjectModel.DataSources.Resources
{
	internal static class LR
	{
        /// <summary>
        /// Base names are built from this class's namespace, so the .Strings and .Objects resource
        /// files must stay in that namespace.
        /// </summary>
        static readonly ResourceManager StringsResourceManager =
            new ResourceManager( typeof( LR ).Namespace + ".Strings" , typeof( LR ).Assembly );
        static readonly ResourceManager ObjectsResourceManager =
            new ResourceManager( typeof( LR ).Namespace + ".Objects" , typeof( LR ).Assembly );
                
        /// <summary>
        /// Weak references let cached images be garbage-collected; the dictionary entry stays, and
        /// its target is refilled on the next request.
        /// </summary>
        static readonly Dictionary<string, WeakReference> IconCache = new Dictionary<string, WeakReference>();
        static readonly Dictionary<string, WeakReference> BitmapCache = new Dictionary<string, WeakReference>();
                
        public static string GetString( string name )
        {
            return StringsResourceManager.GetString( name );
        }

        public static string GetString( string name, params object[] args )
        {
            // The resource text is a format pattern filled with args using the current UI
            // culture's formatting rules.
            return string.Format( CultureInfo.CurrentUICulture, StringsResourceManager.GetString( name ), args );
        }

        public static object GetObject( string name )
        {
            return ObjectsResourceManager.GetObject( name );
        }

        public static Stream GetResourceStream( string folder, string name )
        {
            // The manifest name is namespace.folder.name: folder "Icons" and name
            // "ComplexTableDataSource.ico" give
            // Ralvatix.ObjectModel.DataSources.Resources.Icons.ComplexTableDataSource.ico.
            return typeof( LR ).Assembly.GetManifestResourceStream( 
                typeof( LR ).Namespace +"."+ folder + "." +name );
        }

        public static Icon GetIcon( string name )
        {
            Icon value;
            WeakReference reference;
            // A cached entry whose icon has been collected reuses its WeakReference object, and
            // only its target is replaced.
            if ( IconCache.TryGetValue( name, out reference ) )
            {
                value = reference.Target as Icon;
                if ( value == null )
                {
                    value = new Icon( GetResourceStream( "Icons", name ) );
                    reference.Target = value;
                }
            }
            else
            {
                value = new Icon( GetResourceStream( "Icons", name ) );
                reference = new WeakReference( value );
                IconCache[name] = reference;
            }

            return value;
        }

        public static Bitmap GetBitmap( string name )
        {
            Bitmap value;
            WeakReference reference;
            if ( BitmapCache.TryGetValue( name, out reference ) )
            {
                value = reference.Target as Bitmap;
                if ( value == null )
                {
                    value = new Bitmap( GetResourceStream( "Bitmaps", name ) );
                    reference.Target = value;
                }
            }
            else
            {
                value = new Bitmap( GetResourceStream( "Bitmaps", name ) );
                reference = new WeakReference( value );
                BitmapCache[name] = reference;
            }

            return value;
        }
	}

    [Serializable]
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event )]
    internal sealed class LCategoryAttribute : CategoryAttribute
    {
        public LCategoryAttribute( string category )
            : base( category )
        {
        }

        protected override string GetLocalizedString( string name )
        {
            // ResourceManager returns null for a missing key, and CategoryAttribute then keeps the
            // key as the category text.
            return LR.GetString( name );
        }
    }

    [Serializable]
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event )]
    internal sealed class LDescriptionAttribute : DescriptionAttribute
    {
        bool m_localized;

        public LDescriptionAttribute( string description )
            : base( description )
        {
        }

        public override string Description
        {
            get
            {
                // Translated once, on first read: the key is replaced by its resource text, or
                // kept as it is if no resource exists, and the flag stops a second lookup.
                if ( !m_localized )
                {
                    DescriptionValue = LR.GetString( DescriptionValue ) ?? DescriptionValue;
                    m_localized = true;
                }
                return base.Description;
            }
        }
    }

    [Serializable]
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Class )]
    internal sealed class LDisplayNameAttribute : DisplayNameAttribute
    {
        bool m_localized;

        public LDisplayNameAttribute( string displayName )
            : base( displayName )
        {
        }

        public override string DisplayName
        {
            get
            {
                if ( !m_localized )
                {
                    // Works like LDescriptionAttribute, translating the display name once and
                    // falling back to the key when no resource is found.
                    DisplayNameValue = LR.GetString( DisplayNameValue ) ?? DisplayNameValue;
                    m_localized = true;
                }
                return DisplayNameValue;
            }
        }
    }
}
