/*
 * Locates one attribute of a tag descriptor by adding an attribute name to the tag locator, and
 * supports both standard and custom serialization. The Load factories construct an instance and
 * then call Initialize with the same tag, context and path type. Conversions to absolute or
 * relative form go back through Load. CheckValid and GetObjectType resolve the tag with Find and
 * then look up the attribute by name, while the hint, script and display names are built from the
 * tag and attribute names. Both serialization paths store the base data first and then the
 * attribute name; the custom path puts version 1 between them.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Локатор дескриптора атрибута
    /// </summary>
    [Serializable()]
    public class AttributeDescriptorLocator : TagDescriptorLocator
    {
        /// <summary>
        /// Set to a non-empty value by the main constructor, but the setter and both deserializing
        /// constructors store it without checks.
        /// </summary>
        private string m_attributeDescriptorName;

        /// <summary>
        /// The base constructor runs before these checks, so it has already received the arguments;
        /// an empty name raises ArgumentException.
        /// </summary>
        protected AttributeDescriptorLocator( TagDescriptor tagDescriptorToLocate, string attributeName, object context, PathType pathType )
            : base( tagDescriptorToLocate, context, pathType )
        {
            if (tagDescriptorToLocate == null)
                throw new ArgumentNullException( "tagDescriptorToLocate", Strings.ArgumentNull );
            if (attributeName == null)
                throw new ArgumentNullException( "attributeName", Strings.ArgumentNull );
            if (attributeName.Length == 0)
                throw new ArgumentException( Strings.ArgumentEmpty, "attributeName" );

            m_attributeDescriptorName = attributeName;
        }

        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if (info == null)
                throw new ArgumentNullException( "info", Strings.ArgumentNull );

            base.GetObjectData( info, context );

            // The key must match the one read in the SerializationInfo constructor.
            info.AddValue( "AttributeDescriptorName", m_attributeDescriptorName );
        }

        public static object Load( ICustomDeserializer deserializer )
        {
            // Reads the base data, then the version, then the name, in the order Serialize writes
            // them.
            AttributeDescriptorLocator locator = new AttributeDescriptorLocator( deserializer );
            return locator;
        }

        protected AttributeDescriptorLocator( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            Constraints.CheckNotNull( deserializer, "deserializer" );
            int version = deserializer.ReadInt32();
            // Only version 1 is understood; any other number raises NotImplementedException.
            if (version != 1)
                throw new NotImplementedException( string.Format( CultureInfo.CurrentUICulture, Strings.UnknownSerializeVersion, version ) );

            m_attributeDescriptorName = deserializer.ReadString();
        }

        protected AttributeDescriptorLocator( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
            if (info == null)
                throw new ArgumentNullException( "info", Strings.ArgumentNull );

            m_attributeDescriptorName = info.GetString( "AttributeDescriptorName" );
        }

        public static AttributeDescriptorLocator Load( TagDescriptor tagDescriptorToLocate, string attributeName, object context, PathType pathType )
        {
            AttributeDescriptorLocator locator = new AttributeDescriptorLocator( tagDescriptorToLocate, attributeName, context, pathType );
            // Initialize is called after construction with the same tag, context and path type.
            locator.Initialize( tagDescriptorToLocate, context, pathType );
            return locator;
        }

        public static AttributeDescriptorLocator Load( TagDescriptor tagDescriptorToLocate, string attributeName )
        {
            // With no context, the locator is built and initialized with a relative path.
            AttributeDescriptorLocator locator = new AttributeDescriptorLocator( tagDescriptorToLocate, attributeName, null, PathType.Relative );
            locator.Initialize( tagDescriptorToLocate, null, PathType.Relative );
            return locator;
        }

        public string AttributeDescriptorName
        {
            get
            {
                return m_attributeDescriptorName;
            }
            set
            {
                // No checks here; changing the name changes the Equals and GetHashCode results of
                // this instance.
                m_attributeDescriptorName = value;
            }
        }

        /// <summary>
        /// True only when the tag resolves, the tag has an attribute with this name, its type
        /// locator exists, and that type locator is valid with a null context; anything else
        /// returns false.
        /// </summary>
        public override bool CheckValid( object context )
        {
            // The cast throws InvalidCastException if Find returns something other than a
            // TagDescriptor.
            TagDescriptor tagDescriptor = (TagDescriptor)Find( context );
            if (tagDescriptor != null)
            {
                if (tagDescriptor.AttributeDescriptors[m_attributeDescriptorName] != null && tagDescriptor.TagDescriptorTypeLocator != null)
                {
                    if (tagDescriptor.TagDescriptorTypeLocator.CheckValid( null ))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Serialize( ICustomSerializer serializer )
        {
            Constraints.CheckNotNull( serializer, "serializer" );
            base.Serialize( serializer );
            // The version goes after the base data and before the name; the custom-deserializing
            // constructor reads them in that order.
            serializer.Write( 1 );
            serializer.Write( m_attributeDescriptorName );
        }

        public override bool Equals( object obj )
        {
            if (!base.Equals( obj ))
                return false;

            AttributeDescriptorLocator locator = (AttributeDescriptorLocator)obj;
            // Attribute names are compared with ordinal, case-sensitive string equality.
            return m_attributeDescriptorName.Equals( locator.m_attributeDescriptorName );
        }

        public override int GetHashCode()
        {
            // The hash combines the base hash and the name hash with XOR, so two locators that are
            // equal under Equals get the same hash.
            return base.GetHashCode() ^ m_attributeDescriptorName.GetHashCode();
        }

        protected override Locator ConvertToAbsoluteImpl( object locatedEntity, object context )
        {
            // Builds a new locator for the same attribute on the located tag, carrying the given
            // context and an absolute path type.
            return Load( (TagDescriptor)locatedEntity, m_attributeDescriptorName, context, PathType.Absolute );
        }

        protected override Locator ConvertToRelativeImpl( object locatedEntity, object context )
        {
            return Load( (TagDescriptor)locatedEntity, m_attributeDescriptorName, context, PathType.Relative );
        }

        public override string GetHintPathFromItem( object locatedEntity, object context )
        {
            TagDescriptor tagDescriptor = (TagDescriptor)locatedEntity;
            return GetHintPathFromItem( tagDescriptor, context, m_attributeDescriptorName );
        }

        /// <summary>
        /// Each run of whitespace becomes one underscore; for example, tag "Pump 1" and attribute
        /// "Flow  rate" give "Pump 1_Flow  rate", which becomes "Pump_1_Flow_rate".
        /// </summary>
        public override string GetNameForScript( object context )
        {
            string name = String.Format( "{0}_{1}", TagDescriptorName, AttributeDescriptorName );
            Regex rx = new Regex( @"\s+" );
            string result = rx.Replace( name, "_" );
            return result;
        }

        public override string GetName( object context )
        {
            return AttributeDescriptorName;
        }

        public static string GetHintPathFromItem( TagDescriptor tagDescriptor, object context, string attributeDescriptorName )
        {
            if (tagDescriptor == null)
                throw new ArgumentNullException( "tagDescriptor", Strings.ArgumentNull );
            if (attributeDescriptorName == null)
                throw new ArgumentNullException( "attributeDescriptorName", Strings.ArgumentNull );
            if (attributeDescriptorName.Length == 0)
                throw new ArgumentEmptyException( "attributeDescriptorName", Strings.NameEmpty );

            // Without a context the result is only bracketed: tag "T1", attribute "Value" gives
            // "[T1.Value]".
            if (context == null)
            {
                return string.Format( CultureInfo.InvariantCulture, "[{0}.{1}]", tagDescriptor.Name, attributeDescriptorName );
            }
            else
            {
                // With a context, the project item name, a dot and the full name of the tag
                // owner's owner come before the brackets: "P", "Root.Area" gives
                // "P.Root.Area[T1.Value]". The owner's owner must be an ObjectTreeNode, or the
                // cast throws.
                return string.Format( CultureInfo.InvariantCulture, "{0}{1}{2}[{3}.{4}]", tagDescriptor.ProjectItem.Name, '.', ( (ObjectTreeNode)tagDescriptor.Owner.Owner ).FullName, tagDescriptor.Name, attributeDescriptorName );
            }
        }

        public override Type GetObjectType( object context )
        {
            // Stays typeof(TagDescriptor) when the tag cannot be resolved or the attribute's value
            // type names no known System type.
            Type objectType = typeof( TagDescriptor );
            TagDescriptor tagDescriptor = (TagDescriptor)Find( context );
            if (tagDescriptor != null)
            {
                AttributeDescriptor attributeDescriptor = tagDescriptor.AttributeDescriptors[m_attributeDescriptorName];
                if (attributeDescriptor != null)
                {
                    // The value type is added to "System."; for example, a value type shown as
                    // "Int32" gives "System.Int32", which is typeof(int).
                    string returnType = "System." + attributeDescriptor.ValueType;
                    // With throwOnError false, an unknown name returns null here instead of
                    // throwing.
                    Type retType = Type.GetType( returnType, false );

                    if (retType != null)
                    {
                        objectType = retType;
                    }
                }
                else
                {
                    // A resolved tag without the named attribute gives null, unlike the
                    // TagDescriptor fallback used when the tag itself is missing.
                    return null;
                }
            }

            return objectType;
        }


    }
}
