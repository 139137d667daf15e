/*
 * Couples two tag attributes for a TagBinder. The base class watches the bound side: the remote
 * node, its tag and pair.Second. This class adds the context side: the owning node, its tag and
 * pair.First. Depending on direction, a change on one side is copied to the other and then
 * reported through OnValueChanged. Copy filters by aperture and equality, and m_isCopying drops
 * the notification a write can echo back.
 */
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Связь одной пары атрибутов <see cref="TagBinder"/>: атрибут First тега-владельца привязки
    /// и атрибут Second связанного тега. Значение переносится в направлении привязки.
    /// </summary>
    public class AttributeToAttributeBoundValue : AttributeBoundValue
    {
        private readonly ITaggedObjectTreeNode m_context;
        private readonly string m_contextTagName;
        private readonly string m_contextAttributeName;
        private readonly DataExchangeDirection m_direction;
        /// <summary>
        /// True only while Copy runs to.SetValue; the finally resets it even if the write throws.
        /// </summary>
        private bool m_isCopying;

        public AttributeToAttributeBoundValue(TagBinder binder, ITaggedObjectTreeNode context, string tagName,
            ITaggedObjectTreeNode node, string boundTagName, StringPair pair)
            : base(binder, boundTagName, pair.Second, node)
        {
            Constraints.CheckNotNull(context, "context");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(pair.First, "pair");
            m_context = context;
            m_contextTagName = tagName;
            m_contextAttributeName = pair.First;
            m_direction = binder.Direction;
        }

        public ITaggedObjectTreeNode Context
        {
            get { return m_context; }
        }

        /// <summary>
        /// Any direction other than SetToRemote enables reading from remote, and any other than
        /// GetFromRemote enables writing to remote, so a direction that is neither turns on both.
        /// </summary>
        private bool IsGetFromRemote
        {
            get { return m_direction != DataExchangeDirection.SetToRemote; }
        }

        private bool IsSetToRemote
        {
            get { return m_direction != DataExchangeDirection.GetFromRemote; }
        }

        public override void OnAttributeChanged(ITaggedObjectDataAccess sender, string tag, string attribute)
        {
            // A change made by the copy itself comes back here and is not copied again.
            if (m_isCopying)
            {
                return;
            }

            // Sender and names are both matched because this one callback is advised on two data
            // sources that may use the same tag and attribute names.
            if (IsGetFromRemote && sender == Node.DataAccess && tag == TagName && attribute == AttributeName)
            {
                Copy(Node.DataAccess, TagName, AttributeName, m_context.DataAccess, m_contextTagName, m_contextAttributeName);
                // OnValueChanged is raised whether or not Copy actually wrote anything.
                OnValueChanged(sender);
            }
            else if (IsSetToRemote && sender == m_context.DataAccess && tag == m_contextTagName && attribute == m_contextAttributeName)
            {
                Copy(m_context.DataAccess, m_contextTagName, m_contextAttributeName, Node.DataAccess, TagName, AttributeName);
                OnValueChanged(sender);
            }
        }

        private void Copy(ITaggedObjectDataAccess from, string fromTag, string fromAttribute,
            ITaggedObjectDataAccess to, string toTag, string toAttribute)
        {
            AttributeValue value = from.GetValue(fromTag, fromAttribute);
            // The aperture check runs before the equality check, and both directions share one
            // reference value, so a copy either way moves it. A value equal to the destination's
            // current one is not written.
            if (!IsApertureExceeded(value) || value == to.GetValue(toTag, toAttribute))
            {
                return;
            }

            m_isCopying = true;
            try
            {
                to.SetValue(toTag, toAttribute, value);
            }
            finally
            {
                m_isCopying = false;
            }
        }

        protected override void AdviseToDataSource()
        {
            if (IsGetFromRemote)
            {
                base.AdviseToDataSource();
                // Right after subscribing, the context takes the remote value; the base has just
                // reset the reference to NaN, so this copy passes the aperture check.
                Copy(Node.DataAccess, TagName, AttributeName, m_context.DataAccess, m_contextTagName, m_contextAttributeName);
            }
            if (IsSetToRemote)
            {
                // The context side is advised here directly because the base subscription covers
                // only the remote attribute.
                m_context.DataAccess.Advise(m_contextTagName, m_contextAttributeName, this);
            }
        }

        protected override void UnadviseFromDataSource()
        {
            // Unsubscribes exactly the sides AdviseToDataSource subscribed, chosen by the same
            // direction flags.
            if (IsGetFromRemote)
            {
                base.UnadviseFromDataSource();
            }
            if (IsSetToRemote)
            {
                m_context.DataAccess.Unadvise(m_contextTagName, m_contextAttributeName, this);
            }
        }
    }
}
