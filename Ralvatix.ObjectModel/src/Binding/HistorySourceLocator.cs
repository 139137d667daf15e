/*
 * Locates a tag's attribute descriptor like the base AttributeDescriptorLocator and adds a history
 * group id, which takes part in equality, hashing and both serialization paths. Instances come
 * from the Load factories: one builds from tag, attribute name, context and path type and then
 * runs Initialize, the other restores from a custom deserializer. Absolute and relative conversion
 * goes back through Load with the same attribute name and group id. The custom stream holds the
 * base data, then a version number, then the group id, and the deserializing constructor reads
 * them in that order.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// AttributeDescriptorLocator derived type which locate object of the TagDescriptor type.
    /// AttributeDescriptorLocator locate AttributeDescriptor object with specific name
    /// using TagDescriptorLocator.
    /// HistorySourceLocator extend this behavior and get AttributeDescriptor from HistorySourceStorage.
    /// </summary>
    [Serializable]
    public class HistorySourceLocator : AttributeDescriptorLocator
    {
        #region Fields

        /// <summary>
        /// Written by Serialize and checked by the deserializing constructor; any other stored
        /// value makes loading throw, so both sides must change together.
        /// </summary>
        private const int Version = 1;
        private readonly Guid _historyGroupId;

        #endregion

        #region Constructors

        protected HistorySourceLocator(TagDescriptor tagDescriptorToLocate, string attributeName, object context, PathType pathType , Guid historyGroupId)
            : base(tagDescriptorToLocate, attributeName, context, pathType)
        {
            _historyGroupId = historyGroupId;
        }

        protected HistorySourceLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData.
            _historyGroupId = info.GetValue<Guid>("HistoryGroupId");
        }

        protected HistorySourceLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            var version = deserializer.ReadInt32();
            if (version != Version)
                throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, Strings.UnknownSerializeVersion, version));

            // Read after the version, mirroring Serialize, which writes the group id last.
            _historyGroupId = CustomSerializerHelper.ReadGuid(deserializer);
        }

        #endregion

        /// <summary>
        /// Id of group in HistorySourceStorage.
        /// </summary>
        /// <value>The history group id.</value>
        public Guid HistoryGroupId { get { return _historyGroupId; } }

        /// <summary>
        /// loads locator from deserializer
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        /// <returns></returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            var locator = new HistorySourceLocator(deserializer);

            return locator;
        }

        /// <summary>
        /// Loads HistorySourceLocator with specified parameters.
        /// </summary>
        /// <param name="tagDescriptorToLocate">The tag descriptor to locate.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="context">The context.</param>
        /// <param name="pathType">Type of the path.</param>
        /// <param name="historyGroupId"></param>
        /// <returns></returns>
        public static HistorySourceLocator Load(TagDescriptor tagDescriptorToLocate,
            string attributeName, object context, PathType pathType, Guid historyGroupId)
        {
            var locator = new HistorySourceLocator(tagDescriptorToLocate, attributeName, context, pathType, historyGroupId);
            // Initialize runs after construction with the same tag descriptor, context and path
            // type.
            locator.Initialize(tagDescriptorToLocate, context, pathType);

            return locator;

        }
                
        #region ISerializable Members
        
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checked here so a null info fails before the base writes anything.
            if (info == null)
                throw new ArgumentNullException("info", Strings.ArgumentNull);

            base.GetObjectData(info, context);
            info.AddValue("HistoryGroupId", HistoryGroupId);
        }

        #endregion

        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            // Base data goes first, then the version, then the group id; the ICustomDeserializer
            // constructor reads in this same order.
            base.Serialize(serializer);

            serializer.Write(Version);
            CustomSerializerHelper.WriteGuid(serializer, HistoryGroupId);
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            // The cast takes a true result from base.Equals to mean obj is a HistorySourceLocator;
            // locators that match in the base but differ in group id are unequal.
            var other = (HistorySourceLocator) obj;
            
            return HistoryGroupId.Equals(other.HistoryGroupId);
        }

        public override int GetHashCode()
        {
            // Combines both parts compared by Equals, so equal locators hash alike.
            return base.GetHashCode() ^ HistoryGroupId.GetHashCode();
        }
        /// <summary>
        /// see <see cref="Binding.Locator.ConvertToAbsoluteImpl"/>
        /// </summary>
        /// <param name="locatedEntity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            // locatedEntity must be a TagDescriptor; the new locator keeps the attribute name and
            // group id and only changes context and path type.
            return Load((TagDescriptor)locatedEntity, AttributeDescriptorName, context, PathType.Absolute, HistoryGroupId);

        }
        /// <summary>
        /// see <see cref="Binding.Locator.ConvertToRelativeImpl"/>
        /// </summary>
        /// <param name="locatedEntity"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Load((TagDescriptor)locatedEntity, AttributeDescriptorName, context, PathType.Relative, HistoryGroupId);
        }
    }
}
