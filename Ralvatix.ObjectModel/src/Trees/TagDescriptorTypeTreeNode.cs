/*
 * A tree node that holds one TagDescriptorType and carries a designer visibility flag, and is
 * declared valid under TagDescriptorTypeTree. Holding a descriptor marks the node as not a folder,
 * and the descriptor is registered as a child at construction, after loading, and on clones.
 * Serialization stores both the descriptor and the flag; data lacking the flag loads with the flag
 * left true. Child nodes live in a TagDescriptorTypeTreeNodeCollection built with the
 * mixed-visibility setting, which is switched on after loading. Visitors going down get the
 * descriptor then the children; visitors going up get the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;

using Ralvatix.ObjectModel.ProjectManaging;


namespace Ralvatix.ObjectModel.Trees
{
    [Serializable()]
    [ValidChild(typeof(Ralvatix.ObjectModel.TagManaging.TagDescriptorType))]
    [ValidParent(typeof(TagDescriptorTypeTree))]
    public class TagDescriptorTypeTreeNode : ObjectHolderTreeNode
    {
        #region Private fields
        private Ralvatix.ObjectModel.TagManaging.TagDescriptorType m_tagDescriptorType = null;
        /// <summary>
        /// Readonly yet assigned in constructors after chaining; stays true unless a visibility
        /// argument or stored data says otherwise.
        /// </summary>
        private readonly bool m_isDesignerVisible = true;

        protected TagDescriptorTypeTreeNode(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_tagDescriptorType = (Ralvatix.ObjectModel.TagManaging.TagDescriptorType)info.GetValue(
                "TagDescriptorType", typeof(Ralvatix.ObjectModel.TagManaging.TagDescriptorType));
            // The flag is optional in stored data, so data without it still loads and the node
            // stays visible.
            if (SerializationUtilities.IsValueExists("IsDesignerVisible", info))
            {
                m_isDesignerVisible = info.GetBoolean("IsDesignerVisible");
            }
        }
        #endregion

        #region Get methods

        [Browsable(false)]
        public Ralvatix.ObjectModel.TagManaging.TagDescriptorType TagDescriptorType
        {
            get
            {
                return m_tagDescriptorType;
            }
        }

        [Browsable(false)]
        public bool IsDesignerVisible
        {
            get { return m_isDesignerVisible; }
        }

        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Constraints.CheckNotNull(info, "info");
            info.AddValue("TagDescriptorType", m_tagDescriptorType);
            info.AddValue("IsDesignerVisible", m_isDesignerVisible);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Runs this(name), which runs this(name, null) and the base constructor, and only then
        /// overwrites the default flag.
        /// </summary>
        public TagDescriptorTypeTreeNode(string name, bool isVisible)
            : this(name)
        {
            m_isDesignerVisible = isVisible;
        }

        public TagDescriptorTypeTreeNode(string name, Ralvatix.ObjectModel.TagManaging.TagDescriptorType tagDescriptorType, bool isVisible)
            : this(name, tagDescriptorType)
        {
            // The descriptor is set and registered by the chained constructor before the
            // visibility flag is overwritten here.
            m_isDesignerVisible = isVisible;
        }

        public TagDescriptorTypeTreeNode(string name) : this (name, null)
        {
        }

        public TagDescriptorTypeTreeNode(string name, Ralvatix.ObjectModel.TagManaging.TagDescriptorType tagDescriptorType)
            : base(name, true)
        {
            // A null descriptor leaves the node a folder; a non-null one turns the folder state
            // off before Initialize registers it.
            m_tagDescriptorType = tagDescriptorType;
            if (m_tagDescriptorType != null)
                ChangeIsFolder(false);
            Initialize();
        }

        [Browsable(false)]
        public virtual Ralvatix.ObjectModel.TagManaging.TagDescriptorType StoredObject
        {
            get
            {
                return m_tagDescriptorType;
            }
        }

        [Browsable(false)]
        public override bool IsDesignMode
        {
            get
            {
                return true;
            }
        }

        [Browsable(false)]
        public override bool Visible
        {
            get
            {
                // Visibility comes only from the designer flag, not from any base logic.
                return m_isDesignerVisible;
            }
        }

        [Browsable(false)]
        public bool HasVisibleSubfolders
        {
            get
            {
                // Each child is cast to TagDescriptorTypeTreeNode, so a child of any other type
                // raises InvalidCastException. Returns true at the first child that is both a
                // folder and visible; no children gives false.
                foreach (TagDescriptorTypeTreeNode node in Nodes)
                {
                    if (node.IsFolder && node.Visible)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Ralvatix.ObjectModel.TagManaging.TagDescriptorType FindTagDescriptorTypeLikeThis(
            Ralvatix.ObjectModel.TagManaging.TagDescriptorType prototype)
        {
            Constraints.CheckNotNull(prototype, "prototype");
            // Searches direct children only, skips nodes with no descriptor and returns the first
            // descriptor whose attribute descriptors, alarm condition types and tag script
            // handlers all compare equal by their Equals; null when none matches.
            foreach (TagDescriptorTypeTreeNode node in Nodes)
            {
                if (node.TagDescriptorType != null && 
                    node.TagDescriptorType.AttributeDescriptors.Equals(
                    prototype.AttributeDescriptors) &&
                    node.TagDescriptorType.AlarmConditionTypes.Equals(
                    prototype.AlarmConditionTypes) &&
					node.TagDescriptorType.TagScriptHandlers.Equals(
					prototype.TagScriptHandlers))
                {
                    return node.TagDescriptorType;
                }
            }
            return null;
        }

        protected override ObjectTreeNodeCollection CreateNodesCollection(IList<ObjectTreeNode> nodes)
        {
            // Passes the current SupportMixedVisibilityChildren value, which decides how the
            // collection treats children of differing visibility.
            return new TagDescriptorTypeTreeNodeCollection(
                this, nodes, SupportMixedVisibilityChildren);
        }

        public override object Clone()
        {
            TagDescriptorTypeTreeNode clonedTreeNode = (TagDescriptorTypeTreeNode)base.Clone();
            if (m_tagDescriptorType != null)
            {
                // The descriptor is deep-copied, and the copy is registered on the clone, not on
                // this node.
                clonedTreeNode.m_tagDescriptorType = (Ralvatix.ObjectModel.TagManaging.TagDescriptorType) m_tagDescriptorType.Clone();
                clonedTreeNode.RegisterChild(clonedTreeNode.m_tagDescriptorType);
            }
            return clonedTreeNode;
        }

        public override void AcceptVisitor(Visitor visitor)
        {
            ArrayList visitedObjects = new ArrayList();

            // Going down yields the descriptor (possibly null) followed by every child node; going
            // up yields only the owner.
            if (visitor.IsGoChild())
            {
                visitedObjects.Add(StoredObject);
                visitedObjects.AddRange(Nodes);
            }
            else
            {
                visitedObjects.Add(Owner);
            }

            visitor.Visit(this, visitedObjects.ToArray());
        }

        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Mixed-visibility support is switched on after loading, before registration and the
            // base completion step run.
            SupportMixedVisibilityChildren = true;
            Initialize();
            base.OnCompleteLoading (loadingType);
        }

        #endregion Public methods

        #region Private methods

        private void Initialize()
        {
            if (m_tagDescriptorType != null)
                RegisterChild(m_tagDescriptorType);
        }
        
        #endregion
    }
}
