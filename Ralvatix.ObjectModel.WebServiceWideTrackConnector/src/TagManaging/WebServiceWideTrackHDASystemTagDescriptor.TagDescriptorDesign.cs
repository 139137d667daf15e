namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging
{
    using System;
    using Tools.CustomSerialize;
    using ObjectModel.TagManaging;
    using Tools.Utilities;

    /// <summary>
    /// Represent WideTrack 7 system tag.
    /// </summary>
    [Serializable]
    internal sealed class WebServiceWideTrackHDASystemTagDescriptor : TagDescriptor
    {
        #region Constants

        /// <summary>
        /// Only a version marker follows the base state; this type adds no fields of its own.
        /// </summary>
        private const int VERSION = 1;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceWideTrackHDASystemTagDescriptor"/> class.
        /// </summary>
        /// <param name="name">Unique tag descriptor name.</param>
        /// <param name="type">System tag tag descriptor type.</param>
        public WebServiceWideTrackHDASystemTagDescriptor(string name, TagDescriptorType type) : base(name, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceWideTrackHDASystemTagDescriptor"/> class.
        /// </summary>
        /// <param name="deserializer">Instance of type that implements <see cref="ICustomDeserializer"/> interface.</param>
        private WebServiceWideTrackHDASystemTagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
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
            return new WebServiceWideTrackHDASystemTagDescriptor(deserializer);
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
                // Any assignment of a different name fails; setting the same name is allowed and
                // has no effect, so the system tag keeps its name.
                Constraints.CheckNotIsReadOnly(value != base.Name, "Name");
                base.Name = value;
            }
        }

        #endregion
    }
}
