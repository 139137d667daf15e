using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Binding;
using System;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.Exporters
{
    /// <summary>
    /// Base tag descriptor for exporter setup. 
    /// </summary>
    [Serializable]
    internal abstract class ExporterSetupTagDescriptor : Ralvatix.ObjectModel.TagManaging.TagDescriptor    
    {
        #region Fields

        /// <summary>
        /// Public name of the attribute that holds the make value, for code reading it from derived
        /// descriptors.
        /// </summary>
        public const string MakeAttribute = "Make";
        internal const string TagName = "ExporterSetup";

        #endregion        

        #region ctr's

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        protected ExporterSetupTagDescriptor( string name, Ralvatix.ObjectModel.TagManaging.TagDescriptorType type )
            : base( name, type )
        {
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="deserializer"></param>        
        protected ExporterSetupTagDescriptor( ICustomDeserializer deserializer )
            : base( deserializer )
        {
        }

        #endregion
	

        #region props

        /// <summary>
        /// The name is fixed once set; only assigning the current name again passes the read-only
        /// check.
        /// </summary>
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                Ralvatix.Tools.Utilities.Constraints.CheckNotIsReadOnly( value != base.Name, "Name" );
                base.Name = value;
            }
        }

        /// <summary>
        /// Locator to the original TagDescriptorType that this node was made from making a copy.
        /// </summary>
        [Browsable( false )]
        public ObjectTreeNodeLocator TagDescriptorTypeLocator
        {
            // Redeclared so it can be hidden from the property grid; reads and writes go straight
            // to the base property.
            get
            {
                return base.TagDescriptorTypeLocator;
            }
            set
            {
                base.TagDescriptorTypeLocator = value;
            }
        }


        #endregion
    }
}
