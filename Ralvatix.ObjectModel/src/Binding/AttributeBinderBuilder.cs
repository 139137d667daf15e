/*
 * Builds AttributeBinder objects from editable settings and exposes the builder to a property grid
 * through a wrapper. AttributeBinderBuilder holds an aperture value, copied from an existing
 * binder when one is given. It passes that value to a new AttributeBinder in CreateInstance, or
 * writes it into an existing binder in Setup after the base setup runs. The wrapper checks the
 * target tag and attribute name, creates the builder, removes the Locator property from the grid
 * and answers path-type questions by delegating to TagDescriptorLocator with its stored tag and
 * context. Create constructs the wrapper and then calls Initialize with the typed builder.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Объект, строящий привязчик значения к сигналу <see cref="AttributeBinder"/> 
    /// </summary>
    public class AttributeBinderBuilder : ObjectBinderBuilder
    {
        /// <summary>
        /// Aperture passed on to binders; it stays 0 when the builder starts without a binder.
        /// </summary>
        private double m_aperture;

        /// <summary>
        /// Конструктор <see cref="AttributeBinderBuilder"/>
        /// </summary>
        public AttributeBinderBuilder()
            : this( null )
        {
        }

        /// <summary>
        /// Конструктор <see cref="AttributeBinderBuilder"/>
        /// </summary>
        public AttributeBinderBuilder( AttributeBinder binder )
            : base( binder )
        {
            // A null binder (from the parameterless constructor or the wrapper) leaves the
            // aperture at 0.
            if (binder != null)
            {
                m_aperture = binder.Aperture;
            }
        }

        /// <summary>
        /// Точность
        /// </summary>
        [LDisplayName( "Aperture" )]
        [LCategory( "DataExchange_category" )]
        [LDescription( "Aperture_description" )]
        public double Aperture
        {
            get
            {
                return m_aperture;
            }
            set
            {
                m_aperture = value;
            }
        }

        /// <summary>
        /// Any locator that is not an AttributeDescriptorLocator is rejected, null included, since
        /// "null is T" is false; the message names the expected type.
        /// </summary>
        protected override void CheckLocator( Locator locator )
        {
            if (!( locator is AttributeDescriptorLocator ))
                throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, Strings.InvalidArgumentType, typeof( AttributeDescriptorLocator ) ), "locator" );
        }

        protected override ObjectBinder CreateInstance()
        {
            // The new binder takes the locator and exchange strategy from the base builder, plus
            // this builder's aperture.
            return new AttributeBinder( Locator, ExchangeStrategy, m_aperture );
        }

        protected override void Setup( ObjectBinder binder )
        {
            // Base settings are applied first, and the aperture is written afterwards.
            base.Setup( binder );

            // Throws InvalidCastException if the binder is not an AttributeBinder.
            AttributeBinder attributeBinder = (AttributeBinder)binder;
            attributeBinder.m_aperture = m_aperture;
        }

    }

    public class AttributeBinderBuilderCustomTypeDescriptorWrapper : ObjectBinderBuilderCustomTypeDescriptorWrapper
    {
        private readonly TagDescriptor m_bindTargetTag;
        private readonly string m_attributeName;
        private readonly object m_context;

        /// <summary>
        /// The builder is created inside the base-constructor argument, so CreateBinderBuilder's
        /// argument checks run before the base constructor and before any field is set.
        /// </summary>
        protected AttributeBinderBuilderCustomTypeDescriptorWrapper( AttributeBinder binder, TagDescriptor bindTargetTag, string attributeName, object context, bool isReadOnly )
            : base( CreateBinderBuilder( binder, bindTargetTag, attributeName ), isReadOnly )
        {
            m_bindTargetTag = bindTargetTag;
            m_attributeName = attributeName;
            m_context = context;

            // The cast assumes the base set up a MutablePropertiesStrategy; any other strategy
            // throws InvalidCastException here.
            MutablePropertiesStrategy strategy = (MutablePropertiesStrategy)PropertiesStrategy;
            for (int i = 0; i < strategy.Properties.Count; i++)
            {
                // The name match is ordinal and case-sensitive, so only a property named exactly
                // "Locator" is removed from the grid, which stops the locator being edited there;
                // break stops after the first match, since removal shifts the later indexes.
                if (strategy.Properties[i].Name.Equals( "Locator" ))
                {
                    ArrayUtilities.RemoveAtTroubleShooter( strategy.Properties, i );
                    break;
                }
            }
        }

        public override PathType PreferredPathType
        {
            get
            {
                // Uses the wrapper's stored tag and context rather than the builder's locator.
                return TagDescriptorLocator.GetPreferredPathType( TagDescriptor, m_context );
            }
        }

        public override bool IsPathTypeSupported( PathType pathType )
        {
            return TagDescriptorLocator.IsPathTypeSupported( TagDescriptor, m_context, pathType );
        }

        public static AttributeBinderBuilderCustomTypeDescriptorWrapper Create( AttributeBinder binder, TagDescriptor bindingTag, string attributeName, object context, bool isReadOnly )
        {
            AttributeBinderBuilderCustomTypeDescriptorWrapper wrapper = new AttributeBinderBuilderCustomTypeDescriptorWrapper( binder, bindingTag, attributeName, context, isReadOnly );
            // Initialize runs only after the constructor has fully finished, and gets the builder
            // through RawUnwrap.
            wrapper.Initialize( wrapper.RawUnwrap );
            return wrapper;
        }

        private static AttributeBinderBuilder CreateBinderBuilder( AttributeBinder binder, TagDescriptor bindingTag, string attributeName )
        {
            // Empty and null attribute names both raise ArgumentNullException; the binder itself
            // may be null.
            if (bindingTag == null)
                throw new ArgumentNullException( "bindingTag", Strings.ArgumentNull );
            if (attributeName == null)
                throw new ArgumentNullException( "attributeName", Strings.ArgumentNull );
            if (attributeName.Length == 0)
                throw new ArgumentNullException( "attributeName", Strings.ArgumentNull );

            AttributeBinderBuilder builderObject = new AttributeBinderBuilder( binder );
            return builderObject;
        }

        public override object Unwrap
        {
            get
            {
                // Throws InvalidCastException if the base returns something other than an
                // AttributeBinderBuilder.
                AttributeBinderBuilder builder = (AttributeBinderBuilder)base.Unwrap;
                return builder;
            }
        }

        protected AttributeBinderBuilder RawUnwrap
        {
            get
            {
                return (AttributeBinderBuilder)base.Unwrap;
            }
        }

        public string AttributeName
        {
            get
            {
                return m_attributeName;
            }
        }

        public TagDescriptor TagDescriptor
        {
            get
            {
                return m_bindTargetTag;
            }       
        }
    }    
}
