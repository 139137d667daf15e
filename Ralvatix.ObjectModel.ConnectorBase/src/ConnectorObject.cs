/*
 * Project-tree object that wraps one plugin IConnector together with the Id of the factory that
 * made it, and holds the tag descriptors the connector exposes. It is built from a factory through
 * Create, or rebuilt by either of two deserialization paths. In each case the connector gets this
 * object as its Services once it is usable. The object adds a System tag descriptor when it joins
 * a project item and replaces its connector tag descriptors as one undoable step. It also serves
 * as the ITransactionService the connector uses for undoable property changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ConnectorBase.Resources;
using Ralvatix.ObjectModel.ConnectorBase.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectorBase
{
    [Serializable]
    [ValidParent(typeof(TaggedObjectTree))]
    [ValidParent(typeof(TaggedObjectHolderTreeNode))]
    sealed internal class ConnectorObject : TaggedObject, ITransactionService
    {
        #region construction

        /// <summary>
        /// Reached through Create; the factory supplies both the connector instance and the Id kept
        /// for icon lookup and saving.
        /// </summary>
        private ConnectorObject(IConnectorFactory connectorFactory)
        {
            Constraints.CheckNotNull(connectorFactory, "connectorFactory");

            m_connector = connectorFactory.CreateConnector();
            m_connectorFactoryId = connectorFactory.Id;

            m_connector.Services = this;
        }
        /// <summary>
        /// Standard ISerializable path, reading the two values GetObjectData wrote under the same
        /// keys; Services is set later, in OnCompleteLoading.
        /// </summary>
        private ConnectorObject(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_connector = (IConnector)info.GetValue("Connector", typeof(IConnector));
            m_connectorFactoryId = (Guid)info.GetValue("ConnectorFactoryId", typeof(Guid));
        }
        /// <summary>
        /// Custom format path: after the base class reads its part, this reads the version, the
        /// binary-formatted connector and the factory Id in the exact order Serialize writes them.
        /// </summary>
        private ConnectorObject(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
            m_connector = (IConnector)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
            m_connectorFactoryId = CustomSerializerHelper.ReadGuid(deserializer);
        }

        #endregion

        #region public
        [Browsable(false)]
        public IConnector Connector
        {
            get { return m_connector; }
        }
        [Browsable(false)]
        public Guid ConnectorFactoryId
        {
            get { return m_connectorFactoryId; }
        }

        /// <summary>
        /// Dirty when either the connector or the tagged object itself has unsaved changes.
        /// </summary>
        public override Boolean IsDirty
        {
            get
            {
                if (m_connector.IsDirty)
                {
                    return true;
                }
                return base.IsDirty;
            }
        }

        public static Object Load(ICustomDeserializer deserializer)
        {
            return new ConnectorObject(deserializer);
        }
        public static ConnectorObject Create(IConnectorFactory connectorFactory)
        {
            ConnectorObject result = new ConnectorObject(connectorFactory);
            result.AfterCreate();
            return result;
        }

        #region TaggedObject override
        public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
        {
            return new ConnectorRuntime(node);
        }
        #endregion

        /// <summary>
        /// Counts only ConnectorTagDescriptor entries; other descriptor kinds in the collection are
        /// skipped.
        /// </summary>
        public Int32 QueryConnectorTagsAmount()
        {
            Int32 amount = 0;
            foreach (Object tagDescriptor in TagDescriptors)
            {
                ConnectorTagDescriptor descriptor = tagDescriptor as ConnectorTagDescriptor;
                if (descriptor != null)
                {
                    ++amount;
                }
            }
            return amount;
        }

        /// <summary>
        /// Replaces all connector tag descriptors with one descriptor per item. When undo is
        /// available, the removals and additions form one transaction sequence, rolled back and
        /// rethrown on any failure and committed otherwise. When undo is off, obj stays null and is
        /// passed on as such.
        /// </summary>
        public void UpdateTagDescriptors(IConnectorTag[] items)
        {
            String transactionName = StringUtilities.Format(Strings.ConnectorUpdateTags, Name);
            Object obj = null;
            if (UndoPolicy.CanUndo())
            {
                obj = UndoPolicy.BeginTransactionSequence(transactionName);
            }
            try
            {
                // The step total matches the work below: one step per existing descriptor, removed
                // or kept, plus one per new item. With 3 descriptors, 2 of them connector tags,
                // and 4 items: 2 removals + 1 kept + 4 additions = 7 steps.
                using (new LongProcessUI(items.Length + TagDescriptors.Count, transactionName))
                {
                    RemoveConnectorTagDescriptors();

                    AddNewConnectorTagsDescriptors(items);
                }
            }
            catch
            {
                UndoPolicy.RollbackTransactionSequence(obj);
                throw;
            }
            UndoPolicy.CommitTransactionSequence(obj);
        }

        #endregion

        #region protected

        /// <summary>
        /// Also clears the connector's own dirty flag, so IsDirty can turn false again.
        /// </summary>
        protected override void ResetDirtyRecursive()
        {
            base.ResetDirtyRecursive();
            m_connector.IsDirty = false;
        }

        /// <summary>
        /// Deserialized objects get their Services link here, after loading completes, because
        /// neither deserializing constructor sets it.
        /// </summary>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            base.OnCompleteLoading(loadingType);

            m_connector.Services = this;
        }

        #endregion

        #region ISerializable Members

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            info.AddValue("Connector", m_connector);
            info.AddValue("ConnectorFactoryId", m_connectorFactoryId);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The order of writes must match the ICustomDeserializer constructor: base data, Version,
        /// connector, factory Id.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteWithBinaryFormatter(serializer, m_connector);
            CustomSerializerHelper.WriteGuid(serializer, m_connectorFactoryId);
        }

        #endregion

        #region IServiceContainer Members

        /// <summary>
        /// Answers ITransactionService with this object so the connector can find undo support
        /// through the service container; other types go to the base class.
        /// </summary>
        public override Object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITransactionService))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        #endregion
        #region ITransactionService Members

        [Browsable(false)]
        public Boolean IsEnabled
        {
            get
            {
                return UndoPolicy.CanUndo();
            }
        }

        /// <summary>
        /// Wraps the undo property-command transaction in the connector-facing Transaction adapter.
        /// </summary>
        public ConnectorBase.ITransaction Create<TPropertyType>(String name, Object target, String propertyName, TPropertyType oldValue)
        {
            return new Transaction(PropertyCommand<TPropertyType>.CreateTransaction(UndoPolicy, name, target, propertyName, oldValue));
        }

        #endregion

        /// <summary>
        /// Adds the System tag descriptor once the object belongs to a project item. Nothing
        /// happens when the project item is cleared or a descriptor named System already exists, so
        /// repeated changes add it only once.
        /// </summary>
        protected override void OnProjectItemChanged()
        {
            base.OnProjectItemChanged();
            if (ProjectItem == null)
            {
                return;
            }
            if (TagDescriptors["System"] != null)
            {
                return;
            }
            TagDescriptorType tagDescriptorType = new TagDescriptorType();
            // ErrorMessage and IsError are the attributes ConnectorRuntime writes when a connector
            // reports or clears an error.
            tagDescriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                "ErrorMessage", Strings.ErrorMessage, Tools.AttributeValue.TypeCode.String,
                1024, new Tools.AttributeValue(Tools.AttributeValue.TypeCode.String),
                true));
            tagDescriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                "IsError", Strings.IsError, Tools.AttributeValue.TypeCode.Boolean,
                new Tools.AttributeValue(Tools.AttributeValue.TypeCode.Boolean),
                true));

            foreach (AttributeInfo attributeInfo in m_connector.QuerySystemTagAttributes())
            {
                tagDescriptorType.AttributeDescriptors.Add(new AttributeManaging.AttributeDescriptor(
                    attributeInfo.Name,
                    attributeInfo.UserName,
                    Tools.AttributeValue.GetValueTypeAsTypeCode(attributeInfo.Type),
                    attributeInfo.DefaultValue,
                    attributeInfo.IsValueReadOnly));
            }

            // Undo is switched off so adding the System descriptor is not recorded as a user
            // action; the finally block turns it back on even when adding fails.
            UndoPolicy.DisableUndo();
            try
            {
                // The returned type, not the locally built one, is what the new descriptor uses.
                tagDescriptorType = Utilities.EnsureTagDescriptorTypeExistsInLib(ProjectItem, tagDescriptorType);
                TagDescriptors.Add(new SystemTagDescriptor("System", tagDescriptorType));
            }
            finally
            {
                UndoPolicy.EnableUndo();
            }
        }

        /// <summary>
        /// Removes one connector descriptor per pass and restarts the scan, because the collection
        /// cannot change while foreach enumerates it. Each removal and each remaining descriptor
        /// advances the progress display by one step.
        /// </summary>
        private void RemoveConnectorTagDescriptors()
        {
            while (true)
            {
                TagDescriptor descriptorToRemove = null;

                foreach (TagDescriptor descriptor in TagDescriptors)
                {
                    if (descriptor is ConnectorTagDescriptor)
                    {
                        descriptorToRemove = descriptor;
                    }
                }
                if (descriptorToRemove == null)
                {
                    break;
                }
                TagDescriptors.Remove(descriptorToRemove);
                LongProcessUI.DoStep(descriptorToRemove.Name);
            }
            foreach (TagDescriptor descriptor in TagDescriptors)
            {
                LongProcessUI.DoStep(descriptor.Name);
            }
        }
        private void AddNewConnectorTagsDescriptors(IConnectorTag[] items)
        {
            for (Int32 i = 0; i < items.Length; ++i)
            {
                LongProcessUI.DoStep(items[i].QueryName());
                ConnectorTagDescriptor.AddToConnector(this, items[i]);
            }
        }

        private const Int32 Version = 1;
        private readonly IConnector m_connector;
        private readonly Guid m_connectorFactoryId;
    }
}
