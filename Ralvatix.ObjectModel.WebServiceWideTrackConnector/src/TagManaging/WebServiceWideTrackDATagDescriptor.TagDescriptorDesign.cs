namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using AttributeManaging;
    using Tools.CustomSerialize;
    using ObjectModel.TagManaging;
    using Resources;
    using Tools;
    using Tools.Collections;
    using Tools.UndoServices;
    using Tools.Utilities;
    using WebServiceWideTrack.Configuration;
    using TypeCode = Tools.AttributeValue.TypeCode;

    /// <summary>
    /// Represent web service tag descriptor.
    /// </summary>
    [Serializable]
    public sealed class WebServiceWideTrackDATagDescriptor : TagDescriptor
    {
        #region Constants

        /// <summary>
        /// Version written after the base state by Serialize and checked first by the deserializing
        /// constructor; raise it whenever the fields written below change.
        /// </summary>
        private const int VERSION = 1;

        private const string WIDETRACKTAGNAME_PROPERTY_NAME = "WideTrackTagName";

        private const string WIDETRACKTAGFULLNAME_PROPERTY_NAME = "WideTrackTagFullName";

        /// <summary>
        /// Service attribute names; every type built by Create starts with these two, and
        /// GetAttributeDescriptorsExceptService filters them back out by name.
        /// </summary>
        internal const string IS_ERROR_ATTRIBUTE_NAME = "IsError";

        internal const string ERROR_ATTRIBUTE_NAME = "ErrorMessage";

        #endregion
        #region Fields

        private readonly Guid _wideTrackTagId;

        /// <summary>
        /// Path parts of the remote tag; the last element is dropped when building the full name.
        /// </summary>
        private string[] _fullPath;

        private string _wideTrackTagName;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceWideTrackDATagDescriptor"/> class.
        /// </summary>
        /// <param name="name">Unique tag descriptor name.</param>
        /// <param name="type">Tag descriptor tag descriptor type.</param>
        /// <param name="wideTrackTagId">The wide traack tag id.</param>
        /// <param name="wideTrackTagFullPath">The wide track tag full path.</param>
        /// <param name="wideTrackTagName">Name of the wide track tag.</param>
        public WebServiceWideTrackDATagDescriptor(string name, TagDescriptorType type, Guid wideTrackTagId, string[] wideTrackTagFullPath, string wideTrackTagName) : base(name, type)
        {
            this._wideTrackTagId = wideTrackTagId;
            this._fullPath = wideTrackTagFullPath;
            this._wideTrackTagName = wideTrackTagName;
            // The full name is derived, not stored; it must be rebuilt here and wherever the path
            // or tag name changes.
            this.WideTrackTagFullName = GetFullName(this._fullPath, this._wideTrackTagName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceWideTrackDATagDescriptor"/> class.
        /// </summary>
        /// <param name="deserializer">Instance of type that implements <see cref="ICustomDeserializer"/> interface.</param>
        public WebServiceWideTrackDATagDescriptor(ICustomDeserializer deserializer) : base(deserializer)
        {
            // Reads must follow the order Serialize writes: version, id, tag name, then path
            // strings.
            Constraints.CheckVersion(deserializer.ReadInt32(), VERSION);

            this._wideTrackTagId = CustomSerializerHelper.ReadGuid(deserializer);
            this._wideTrackTagName = deserializer.ReadString();
            this._fullPath = CustomSerializerHelper.ReadStrings(deserializer);
            this.WideTrackTagFullName = GetFullName(this._fullPath, this._wideTrackTagName);
        }

        /// <summary>
        /// Load type state using custom deserializer.
        /// </summary>
        /// <param name="deserializer"> Instance of type that implements <see cref="ICustomDeserializer"/> interface.</param>
        /// <returns> Types instance.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new WebServiceWideTrackDATagDescriptor(deserializer);
        }

        #endregion

        #region Methods

        public static WebServiceWideTrackDATagDescriptor Create(
            WebServiceWideTrackDAGroup group,
            WtTagItem tagItem,
            WtTagAttributeItem[] attributes)
        {
            Constraints.ParameterNotNull(group, "group");

            // The two service attributes go in first so a remote attribute with the same name gets
            // a unique variant name rather than replacing them.
            var tagType = new TagDescriptorType();
            tagType.AttributeDescriptors.Add(new AttributeDescriptor(IS_ERROR_ATTRIBUTE_NAME, IS_ERROR_ATTRIBUTE_NAME, TypeCode.Boolean, false, true));
            tagType.AttributeDescriptors.Add(new AttributeDescriptor(ERROR_ATTRIBUTE_NAME, ERROR_ATTRIBUTE_NAME, TypeCode.String, String.Empty, true));

            foreach (WtTagAttributeItem wtAttribute in attributes)
            {
                // Remote attribute names may collide with names already added; CreateUniqueName
                // keeps descriptor names distinct while the display name stays the remote one.
                string typeName = ArrayUtilities.CreateUniqueName(tagType.AttributeDescriptors, wtAttribute.Name);

                // Unlike the HDA descriptor, the read-only flag comes from the remote attribute.
                tagType.AttributeDescriptors.Add(new AttributeDescriptor(
                        typeName,
                        wtAttribute.Name,
                        wtAttribute.TypeCode,
                        null,
                        wtAttribute.IsReadOnly));
            }

            // The returned type may be an existing library type instead of the one built here, so
            // the reassignment is needed.
            tagType = ObjectModel.Utilities.EnsureTagDescriptorTypeExistsInLib(group.ProjectItem, tagType);

            // Dots become underscores, for example "Line1.Temp" becomes "Line1_Temp", made unique
            // among the group's tags.
            return new WebServiceWideTrackDATagDescriptor(
                ArrayUtilities.CreateUniqueName(group.TagDescriptors, tagItem.TagName.Replace('.', '_')),
                tagType, tagItem.Id, tagItem.FullIdParts, tagItem.TagName);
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

            serializer.Write(VERSION);

            CustomSerializerHelper.WriteGuid(serializer, this._wideTrackTagId);
            serializer.Write(this._wideTrackTagName);
            CustomSerializerHelper.WriteStrings(serializer, this._fullPath);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets Wide Track tag identifier.
        /// </summary>
        [Browsable(false)]
        public Guid WideTrackTagId
        {
            get { return this._wideTrackTagId; }
        }
        
        /// <summary>
        /// Gets Wide Track tag full path.
        /// </summary>
        [Browsable(false)]
        public string[] FullPath
        {
            get
            {
                return this._fullPath;
            }
            set
            {
                // An equal path leaves the stored array and full name untouched.
                if (ArrayUtilities.Equals2(this._fullPath, value))
                {
                    return;
                }

                this._fullPath = value;
                this.WideTrackTagFullName = GetFullName(this._fullPath, this._wideTrackTagName);
            }
        }
        
        /// <summary>
        /// Gets Wide Track tag name.
        /// </summary>
        [LCategory("WebServiceTagDescriptor")]
        [LDisplayName("WideTrackTagName")]
        [LDescription("WideTrackTagNameDescription")]
        public string WideTrackTagName
        {
            get
            {
                return  this._wideTrackTagName;
            }
            set
            {
                if (this._wideTrackTagName == value)
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(this.UndoPolicy, Strings.WebServiceOperationAsyncChanged, this, WIDETRACKTAGNAME_PROPERTY_NAME, this._wideTrackTagName))
                {
                    // Execute command.
                    this._wideTrackTagName = value;
                    this.WideTrackTagFullName = GetFullName(this._fullPath, this._wideTrackTagName);

                    // Notify subscribers.
                    this.OnPropertyChanged(WIDETRACKTAGFULLNAME_PROPERTY_NAME);

                    // End transaction.
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets Wide Track tag full name.
        /// </summary>
        [LCategory("WebServiceTagDescriptor")]
        [LDisplayName("WideTrackTagFullName")]
        [LDescription("WideTrackTagFullNameDescription")]
        public string WideTrackTagFullName { get; private set; }

        #endregion

        #region Private methods.

        private static string GetFullName(ICollection<string> fullPath, string name)
        {
            // Joins all path parts but the last with the tag name; path {"Plant","Area","Old"} and
            // name "Pump" give "Plant.Area.Pump".
            return string.Join(".", fullPath.Take(fullPath.Count - 1).Concat(new[] { name }).ToArray());
        }

        #endregion

        #region TagDescriptor

        /// <summary>
        /// Gets a value indicating if a specified property is read only.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns><b>true</b> if a specified property is read only; otherwise <b>false</b>.</returns>
        public override bool GetPropertyReadOnlyState(string propertyName)
        {
            // The remote tag name is shown read-only in the property grid whatever the base says.
            return propertyName.Equals(WIDETRACKTAGNAME_PROPERTY_NAME) || base.GetPropertyReadOnlyState(propertyName);
        }

        #endregion

        #region Internal methods.

        /// <summary>
        /// Get all tag descriptors except service (e.g. IsError, ErrorMessage)
        /// </summary>
        /// <returns>Collection of attribute descriptors</returns>
        internal IEnumerable<AttributeDescriptor> GetAttributeDescriptorsExceptService()
        {
            string[] system_attributes = new[] { ERROR_ATTRIBUTE_NAME, IS_ERROR_ATTRIBUTE_NAME };
            return this.AttributeDescriptors.Where(attr => system_attributes.Contains(attr.Name) == false);
        }

        /// <summary>
        /// True when the remote attribute set differs from this tag's non-service attributes in
        /// count, or when any remote attribute has no local match on both name and type.
        /// </summary>
        internal bool IsWideTrackTagChanged(WtTagAttributeItem[] attributes)
        {
            Constraints.ParameterNotNull(attributes, "attributes");

            // Count check first, since the per-attribute check alone would miss local attributes
            // removed remotely.
            if (attributes.Length != this.GetAttributeDescriptorsExceptService().Count())
            {
                return true;
            }

            return attributes.Any(wtAttr => this.AttributeDescriptors.All(attr => attr.UserName != wtAttr.Name || attr.ValueType != wtAttr.TypeCode));
        }

        #endregion
        #region Event handling methods.

        /// <summary>
        /// Marks the tag dirty before notifying, so handlers see the unsaved state.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            Constraints.ParameterNotNullOrEmpty(propertyName, "propertyName");

            // Set dirty flag.
            this.IsDirty = true;

            // Invoke event handler if any.
            if (PropertyChangedEventHandlerMap.CanInvoke(this.PropertyChangedEventHandlerMap, propertyName))
            {
                PropertyChangedEventHandlerMap.InvokeHandler(this.PropertyChangedEventHandlerMap, propertyName, this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
