/*
 * Binds a value to one attribute of one tag on a tagged tree node. Reads and writes go through the
 * node's DataAccess. Change notifications arrive through OnAttributeChanged once
 * AdviseToDataSource has subscribed this object. A notification for another tag or attribute is
 * ignored, and a matching one reaches OnValueChanged only if the aperture check lets it through.
 * Security refusals on read or write are traced rather than thrown.
 */
using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Значение, привязанное к атрибуту тега объекта.
    /// </summary>
    public class AttributeBoundValue : BoundValue, IAttributeChangedCallback
    {
        private readonly string m_tagName;
        private readonly string m_attributeName;
        private readonly ITaggedObjectTreeNode m_node;
        private readonly double m_aperture;
        /// <summary>
        /// NaN means nothing has passed yet, so the next numeric change always passes the aperture
        /// check; only IsApertureExceeded and AdviseToDataSource change this field.
        /// </summary>
        private double m_lastNotifiedValue = double.NaN;

        public AttributeBoundValue(ObjectBinder binder, string tagName, string attributeName, ITaggedObjectTreeNode node)
            : base(binder)
        {
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
            Constraints.CheckNotNull(node, "node");
            m_tagName = tagName;
            m_attributeName = attributeName;
            m_node = node;
            var attributeBinder = binder as IAttributeBinder;
            // A binder that does not implement IAttributeBinder gets aperture 0, which lets every
            // change through.
            m_aperture = attributeBinder != null ? attributeBinder.Aperture : 0.0;
        }

        public string TagName
        {
            get { return m_tagName; }
        }

        public string AttributeName
        {
            get { return m_attributeName; }
        }

        public ITaggedObjectTreeNode Node
        {
            get { return m_node; }
        }

        public virtual void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
        {
            if (tag != m_tagName || attribute != m_attributeName)
            {
                return;
            }

            // The value is read again here, because the callback carries only the tag and
            // attribute names.
            if (IsApertureExceeded(GetValue()))
            {
                OnValueChanged(sender);
            }
        }

        /// <summary>
        /// A numeric change smaller than the binder's aperture since the last passed value does not
        /// pass; with no aperture every change passes.
        /// </summary>
        protected bool IsApertureExceeded(AttributeValue value)
        {
            if (m_aperture <= 0)
            {
                return true;
            }
            double current = value.FastPeekAsDouble;
            // Example with aperture 0.5 and last passed value 10.0: 10.3 differs by 0.3 and is
            // dropped without moving the reference, then 10.6 differs by 0.6 and passes, becoming
            // the new reference; small steps therefore add up until they reach the aperture.
            if (!double.IsNaN(m_lastNotifiedValue) && Math.Abs(current - m_lastNotifiedValue) < m_aperture)
            {
                return false;
            }
            m_lastNotifiedValue = current;
            return true;
        }

        public override void SetValue(AttributeValue value)
        {
            try
            {
                // A ProjectSecurityException from the write is traced at Information level and
                // swallowed, so the caller gets no sign that the value was not written.
                m_node.DataAccess.SetValue(m_tagName, m_attributeName, value);
            }
            catch (ProjectSecurityException ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }

        public override AttributeValue GetValue()
        {
            try
            {
                return m_node.DataAccess.GetValue(m_tagName, m_attributeName);
            }
            catch (ProjectSecurityException ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
            // Reached only after a security refusal; an empty value is returned instead of an
            // error.
            return new AttributeValue();
        }

        protected override void AdviseToDataSource()
        {
            // Resetting the reference means the first change after each advise passes, whatever
            // was passed before the last unadvise.
            m_lastNotifiedValue = double.NaN;
            m_node.DataAccess.Advise(m_tagName, m_attributeName, this);
        }

        protected override void UnadviseFromDataSource()
        {
            // The same tag, attribute and callback as in Advise are passed, so that subscription
            // is the one removed.
            m_node.DataAccess.Unadvise(m_tagName, m_attributeName, this);
        }
    }
}
