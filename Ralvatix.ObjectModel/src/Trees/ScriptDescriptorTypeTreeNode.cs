/*
 * A tree node that can hold one ScriptDescriptorType object. When a descriptor is given, the node
 * is marked as not a folder, and the descriptor is registered as a child at construction, again
 * after loading, and on each copy made by Clone. The descriptor is written to and read back from
 * serialization data under the key "ScriptDescriptorType". Visitors walking down the tree receive
 * the stored descriptor followed by the child nodes, while visitors walking up receive only the
 * owner.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.TreeWalking;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;

namespace Ralvatix.ObjectModel.Trees
{
    [Serializable()]
    [ValidChild(typeof(ScriptDescriptorType))]
    public class ScriptDescriptorTypeTreeNode : ObjectHolderTreeNode
    {
        #region Private fields

        /// <summary>
        /// When null, ChangeIsFolder(false) is never called, so the node keeps the folder state set
        /// by the base constructor.
        /// </summary>
        private ScriptDescriptorType m_scriptDescriptorType = null;

        protected ScriptDescriptorTypeTreeNode(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            // Reads the key written by GetObjectData; the descriptor is not registered here but
            // later, in OnCompleteLoading through Initialize.
            m_scriptDescriptorType = (ScriptDescriptorType)info.GetValue(
                "ScriptDescriptorType", typeof(ScriptDescriptorType));
        }
        #endregion

        #region Get methods

        [Browsable(false)]
        public ScriptDescriptorType ScriptDescriptorType
        {
            get
            {
                return m_scriptDescriptorType;
            }
        }
        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Constraints.CheckNotNull(info, "info");
            // The key must stay identical to the one read in the deserialization constructor, or
            // stored nodes load without their descriptor.
            info.AddValue("ScriptDescriptorType", m_scriptDescriptorType);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Chains with a null descriptor, so the node stays a folder and registers nothing.
        /// </summary>
        public ScriptDescriptorTypeTreeNode(string name) : this (name, null)
        {
        }

        public ScriptDescriptorTypeTreeNode(string name, ScriptDescriptorType scriptDescriptorType)
            : base(name)
        {
            m_scriptDescriptorType = scriptDescriptorType;
            if (m_scriptDescriptorType != null)
                ChangeIsFolder(false);
            // Registration happens only after the field is set, so Initialize sees the descriptor
            // passed in.
            Initialize();
        }

        [Browsable(false)]
        public virtual ScriptDescriptorType StoredObject
        {
            get
            {
                return m_scriptDescriptorType;
            }
        }

        [Browsable(false)]
        public override bool IsDesignMode
        {
            get
            {
                // Fixed at true for every node of this type, regardless of the stored descriptor.
                return true;
            }
        }

        public override object Clone()
        {
            ScriptDescriptorTypeTreeNode clonedTreeNode = (ScriptDescriptorTypeTreeNode)base.Clone();
            if (m_scriptDescriptorType != null)
            {
                // The descriptor is cloned rather than shared, and the clone registers its own
                // copy so the two trees stay independent.
                clonedTreeNode.m_scriptDescriptorType = (ScriptDescriptorType) m_scriptDescriptorType.Clone();
                clonedTreeNode.RegisterChild(clonedTreeNode.m_scriptDescriptorType);
            }

            return clonedTreeNode;
        }

        public override void AcceptVisitor(Visitor visitor)
        {
            ArrayList visitedObjects = new ArrayList();

            // The visitor chooses the direction: going down yields the descriptor (possibly null)
            // and then every child node; going up yields only the owner.
            if (visitor.IsGoChild())
            {
                visitedObjects.Add(StoredObject);
                visitedObjects.AddRange(Nodes);
            }
            else
            {
                visitedObjects.Add(Owner);
            }

            visitor.Visit(this,visitedObjects.ToArray());
        }

        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            // Registers the loaded descriptor before the base completion step runs.
            Initialize();
            base.OnCompleteLoading (loadingType);
        }

        #endregion Public methods

        #region Private methods

        private void Initialize()
        {
            if (m_scriptDescriptorType != null)
                RegisterChild(m_scriptDescriptorType);
        }
        
        #endregion
    }
}
