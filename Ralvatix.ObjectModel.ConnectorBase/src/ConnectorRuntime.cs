/*
 * Run-time counterpart of a ConnectorObject. It collects the object's connector tags by name and
 * asks the connector for an IConnectorRuntime, passing itself in as the IConnectorDataAccess
 * through which the connector reports values and errors. Design-mode start and stop, and attribute
 * writes from the host, are forwarded to that runtime. Error state lives in the ErrorMessage and
 * IsError attributes of the System tag.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ConnectorBase.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConnectorBase
{
    internal sealed class ConnectorRuntime : TaggedObjectRuntime, IConnectorDataAccess
    {
        #region constructor

        public ConnectorRuntime(TaggedObjectPrimaryTreeNode node) :
            base(node)
        {
            Constraints.CheckNotNull(node, "node");

            ConnectorObject connectorObject = (ConnectorObject)node.StoredObject;
            // Keyed by descriptor name; if two descriptors share a name, the later one wins.
            Dictionary<String, IConnectorTag> tags = new Dictionary<String, IConnectorTag>(connectorObject.TagDescriptors.Count);
            foreach (Object tagDescriptor in connectorObject.TagDescriptors)
            {
                ConnectorTagDescriptor connectorTagDescriptor = tagDescriptor as ConnectorTagDescriptor;
                if (connectorTagDescriptor != null)
                {
                    tags[connectorTagDescriptor.Name] = connectorTagDescriptor.Tag;
                }
            }
            m_runtime = connectorObject.Connector.CreateRuntime(this, tags);
            // Every runtime starts with an empty error message and IsError false.
            SetupSystemTag();
        }

        #endregion

        public void ChangeDesignModePhase(ProjectItemState state)
        {
            OnDesignModeChanging(state);
        }

        /// <summary>
        /// Only Starting and Stopping reach the connector runtime; every state still goes on to the
        /// base handler afterwards.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            if (state == ProjectItemState.Starting)
            {
                m_runtime.Start();
            }
            if (state == ProjectItemState.Stopping)
            {
                m_runtime.Stop();
            }
            base.OnDesignModeChanging(state);
        }

        /// <summary>
        /// Host-side writes are handed to the connector as plain objects instead of calling the
        /// base handler.
        /// </summary>
        protected override void OnAttributeValueSetting(String tagName, String attributeName, AttributeValue value)
        {
            m_runtime.SetValue(tagName, attributeName, value.AsObject);
        }

        /// <summary>
        /// The connector runtime is disposed before the base object.
        /// </summary>
        public override sealed void Dispose()
        {
            if (m_runtime != null)
            {
                m_runtime.Dispose();
            }
            base.Dispose();
        }

        #region IConnectorDataAccess Members

        void IConnectorDataAccess.SetValue(String tagName, String attributeName, Object value)
        {
            SetValueInternal(tagName, attributeName, new AttributeValue(value), false);
        }
        /// <summary>
        /// The DateTime is stored as its tick count in LastChangingTime, along with the caller's
        /// quality code.
        /// </summary>
        void IConnectorDataAccess.SetValue(String tagName, String attributeName, Object value, DateTime time, Int32 quality)
        {
            AttributeValue attributeValue = new AttributeValue(value);
            attributeValue.Quality = quality;
            attributeValue.LastChangingTime = time.Ticks;
            SetValueInternal(tagName, attributeName, attributeValue, false);
        }
        Object IConnectorDataAccess.GetValue(String tagName, String attributeName)
        {
            return GetValue(tagName, attributeName).AsObject;
        }
        /// <summary>
        /// A null exception clears the error; otherwise the full ToString text becomes the message
        /// and IsError turns true.
        /// </summary>
        void IConnectorDataAccess.SetError(Exception e)
        {
            if (e != null)
            {
                SetValueInternal("System", "ErrorMessage", new AttributeValue(e.ToString()), false);
                SetValueInternal("System", "IsError", new AttributeValue(true), false);
            }
            else
            {
                SetValueInternal("System", "ErrorMessage", new AttributeValue(String.Empty), false);
                SetValueInternal("System", "IsError", new AttributeValue(false), false);
            }
        }

        #endregion

        #region private
        private void SetupSystemTag()
        {
            SetValueInternal("System", "ErrorMessage", new AttributeValue(String.Empty), false);
            SetValueInternal("System", "IsError", new AttributeValue(false), false);
        }

        #endregion

        private readonly IConnectorRuntime m_runtime;
    }
}
