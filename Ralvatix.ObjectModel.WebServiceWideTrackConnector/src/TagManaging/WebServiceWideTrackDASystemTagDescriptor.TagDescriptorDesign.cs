namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging
{
    using System;
    using Tools.CustomSerialize;
    using ObjectModel.TagManaging;
    using Tools.Utilities;

    /// <summary>
    /// Represent service tags.
    /// </summary>
    [Serializable]
    internal sealed class WebServiceWideTrackDASystemTagDescriptor : TagDescriptor
    {
        #region Constants

        /// <summary>
        /// Only a version marker follows the base state; this type adds no fields of its own.
        /// </summary>
        private const int VERSION = 1;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceWideTrackDASystemTagDescriptor"/> class.
        /// </summary>
        public WebServiceWideTrackDASystemTagDescriptor(string name, TagDescriptorType type) : base(name, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceWideTrackDASystemTagDescriptor"/> class.
        /// </summary>
        /// <param name="deserializer">Instance of type that implements <see cref="ICustomDeserializer"/> interface.</param>
        private WebServiceWideTrackDASystemTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
        {
            // Must match the single version value Serialize writes after the base state.
            Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);
        }

        /// <summary>
        /// Load type state using custom deserializer.
        /// </summary>
        /// <param name="deserializer"> Instance of type that implements <see cref="ICustomDeserializer"/> interface.</param>
        /// <returns> Types instance.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            // Entry point for the custom deserializer, which reaches the private constructor only
            // through here.
            return new WebServiceWideTrackDASystemTagDescriptor(deserializer);
        }
        #endregion
        #region Tag descriptor implementation

        /// <summary>
        /// Serialize type state using custom serializer.
        /// </summary>
        /// <param name="serializer">Instance of type that implements <see cref="ICustomSerializer"/> interface.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);

            // Written after base.Serialize to match the read order in the private constructor.
            serializer.Write(VERSION);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets tag name.
        /// </summary>
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Any assignment of a different name fails; setting the same name passes through,
                // so the service tag keeps the name it was created with.
                Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
                base.Name = value;
            }
        }

        #endregion
    }
}
