/*
 * Holds a library node's explicit attribute values and alarm conditions, each keyed by a (tag,
 * name) StringPair. Reads that miss the tables fall back to the defaults declared by the tag
 * descriptors of the node's stored TaggedObject. Writes mark the object dirty only when the stored
 * entry changes. Serialization writes just the two tables. The parent node and the dirty flag are
 * not serialized, and the owning node restores the parent through ChangeParentNode after loading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Trees
{
    [Serializable]
	internal class TaggedObjectLibraryTreeNodeDataAccess : IObjectTreeNodeProvider, ITaggedObjectDataAccess, ITaggedObjectConditionsAccess, ISerializable
	{
		/// <summary>
		/// Null after deserialization until ChangeParentNode is called; the fallback paths in
		/// GetValue and GetCondition dereference it.
		/// </summary>
		[NonSerialized]
        private TaggedObjectLibraryTreeNode _parentNode;
		/// <summary>
		/// Only values set explicitly through SetValue; descriptor defaults are never copied in
		/// here.
		/// </summary>
		private readonly Dictionary<StringPair, AttributeValue> _valuesTable;
		private readonly Dictionary<StringPair, IAlarmCondition> m_conditionsTable;
        /// <summary>
        /// Not serialized, so a deserialized instance starts clean.
        /// </summary>
        [NonSerialized]
        private bool _isDirty;
        
        #region Construction

        public TaggedObjectLibraryTreeNodeDataAccess(TaggedObjectLibraryTreeNode node)
		{
            Constraints.CheckNotNull(node, "node");

            _parentNode = node;
			_valuesTable = new Dictionary<StringPair, AttributeValue>();
			m_conditionsTable = new Dictionary<StringPair, IAlarmCondition>();
            // A newly created table set counts as an unsaved change, so the owning node reports
            // dirty until it is saved.
            _isDirty = true;
		}

        /// <summary>
        /// source must be non-null because its tables are read directly. The dirty flag is left
        /// false, so a copied set starts clean.
        /// </summary>
        public TaggedObjectLibraryTreeNodeDataAccess(TaggedObjectLibraryTreeNode node, TaggedObjectLibraryTreeNodeDataAccess source)
        {
            Constraints.CheckNotNull(node, "node");

            _parentNode = node;
            _valuesTable = new Dictionary<StringPair, AttributeValue>(source._valuesTable);
            m_conditionsTable = new Dictionary<StringPair, IAlarmCondition>(source.m_conditionsTable);
        }

        protected TaggedObjectLibraryTreeNodeDataAccess(SerializationInfo info, StreamingContext context)
		{
            // Missing keys produce empty tables. The parent stays null here and is set later by
            // the owning node.
            if (SerializationUtilities.IsValueExists("ValuesTable", info))
            {
                _valuesTable = (Dictionary<StringPair, AttributeValue>)info.GetValue("ValuesTable", 
                                                                                     typeof(Dictionary<StringPair, AttributeValue>));
            }
            else
            {
                _valuesTable = new Dictionary<StringPair, AttributeValue>();
            }
            if (SerializationUtilities.IsValueExists("ConditionsTable", info))
            {
			    m_conditionsTable = (Dictionary<StringPair, IAlarmCondition>)info.GetValue("ConditionsTable", 
                                                                                           typeof(Dictionary<StringPair, IAlarmCondition>));
            }
            else
            {
                m_conditionsTable = new Dictionary<StringPair, IAlarmCondition>();
            }
        }

        #endregion

        #region ITaggedObjectDataAccess Members

        public bool IsDirty
        {
            get{return _isDirty;}
        }

        public ObjectTreeNode ObjectTreeNode
        {
            get { return _parentNode; }
        }

        #region Values

        public void SetValue(string tag, string attribute, AttributeValue value)
		{
		    AttributeValue currValue;
		    StringPair attribKey = new StringPair(tag, attribute);
            // The == comparison decides whether anything changed; for example, storing the same
            // value twice marks the object dirty only once.
            if (_valuesTable.TryGetValue(attribKey, out currValue) && (currValue == value))
            {
                return;
            }
            _valuesTable[new StringPair(tag, attribute)] = value;
            _isDirty = true;
		}

		/// <summary>
		/// Checks explicit entries only, so this can be false while GetValue still returns a
		/// descriptor default.
		/// </summary>
		public bool ValueExist(string tag, string attribute)
		{
            return _valuesTable.ContainsKey(new StringPair(tag, attribute));
		}

		public AttributeValue GetValue(string tag, string attribute)
		{
            AttributeValue value;
            StringPair attributeKey = new StringPair(tag, attribute);
            // Lookup order: explicit table first, then the AttributeDescriptor default reached
            // through stored object, tag descriptor and descriptor type. If any link is missing,
            // the default of the failed lookup is returned.
            if (!_valuesTable.TryGetValue(attributeKey, out value))
            {
                // If value not exist on table, then try to retrieve it from original object link
                TaggedObject taggedObject = _parentNode.StoredObject as TaggedObject;
                if (taggedObject != null)
                {
                    TagDescriptor tagDescriptor = taggedObject.TagDescriptors[tag];
                    if(tagDescriptor != null)
                    {
                        TagDescriptorType taggedObjectDescriptorType = tagDescriptor.TagDescriptorType;
                        if (taggedObjectDescriptorType != null)
                        {
                            AttributeDescriptor attribDescriptor = taggedObjectDescriptorType.AttributeDescriptors[attribute];
                            if (attribDescriptor != null)
                            {
                                return attribDescriptor.DefaultValue;
                            }
                        }
                    }
                }
            }
            return value;
		}

        #endregion

        #region Change notification

        /// <summary>
        /// Subscriptions are accepted and ignored; SetValue raises no callbacks.
        /// </summary>
        public void Advise(string tag, string attribute, IAttributeChangedCallback callback)
        {
        }

        public void Unadvise(string tag, string attribute, IAttributeChangedCallback callback)
        {
        }

        #endregion 
        #endregion

        #region ITaggedObjectConditionsAccess Members

        /// <summary>
        /// Explicit entries only, unlike GetCondition, which also falls back to descriptor
        /// condition types.
        /// </summary>
        public bool ConditionExist(string tag, string condition)
        {
            return m_conditionsTable.ContainsKey(new StringPair(tag, condition));
        }

        public IAlarmCondition GetCondition(string tag, string condition)
        {
            IAlarmCondition alarmCondition;
            if (!m_conditionsTable.TryGetValue(new StringPair(tag, condition), out alarmCondition))
            {
                // If condition not exist on table, then try to retrieve it from original object link
                TaggedObject taggedObject = _parentNode.StoredObject as TaggedObject;
                if (taggedObject != null)
                {
                    TagDescriptor tagDescriptor = taggedObject.TagDescriptors[tag];
                    if(tagDescriptor != null)
                    {
                        TagDescriptorType taggedObjectDescriptorType = tagDescriptor.TagDescriptorType;
                        if (taggedObjectDescriptorType != null)
                        {
                            AlarmConditionType conditiontType = taggedObjectDescriptorType.AlarmConditionTypes[condition];
                            if (conditiontType != null)
                            {
                                // The fallback condition is built on each call and never stored,
                                // so repeated calls return distinct objects and do not mark
                                // anything dirty.
                                return new AlarmCondition(conditiontType, _parentNode, tag);
                            }
                        }
                    }
                }
            }
            return alarmCondition;
        }

        public void SetCondition(string tag, IAlarmCondition alarmCondition)
        {
            IAlarmCondition currValue;
            // The key comes from alarmCondition.Name, so a null condition throws before anything
            // is stored.
            StringPair conditionKey = new StringPair(tag, alarmCondition.Name);
            if (m_conditionsTable.TryGetValue(conditionKey, out currValue) && (currValue == alarmCondition))
            {
                return;
            }
            m_conditionsTable[new StringPair(tag, alarmCondition.Name)] = alarmCondition;
            _isDirty = true;
        }

        #endregion

        #region Change notification

        public void Advise(string tag, string condition, IConditionChangedCallback callback)
        {
        }

        public void Unadvise(string tag, string condition, IConditionChangedCallback callback)
        {
        }

        #endregion

        #region Acknowledgement

        // A library node holds default conditions only; alarms are raised and acknowledged at
        // runtime, as in TaggedObjectDesignTimeDataAccess.

        public void AckUnActiveUnAckedAlarm(string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID, string comment)
        {
            throw new NotImplementedException();
        }

        public void AckUnActiveUnAckedAlarms(string tagName, List<IAlarmLogItem> alarmLogItems, string acknowledgerId, string comment)
        {
            throw new NotImplementedException();
        }

        public void GetConditionType(string tagName, string conditionTypeName, out AlarmConditionType conditionType)
        {
            throw new NotImplementedException();
        }

        public List<IAlarmLogItem> GetUnActiveUnAckedAlarms(ITaggedObjectTreeNode node, string tagName, string conditionTypeName)
        {
            throw new NotImplementedException();
        }

        #endregion

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ValuesTable", _valuesTable);
            info.AddValue("ConditionsTable", m_conditionsTable);
            // Serializing counts as saving, so the dirty flag is cleared here.
            _isDirty = false;
        }

	    public void ChangeParentNode(TaggedObjectLibraryTreeNode node)
	    {
            Constraints.CheckNotNull(node, "node");
            _parentNode = node;
            // Also clears the dirty flag; the owning node calls this right after deserialization.
            _isDirty = false;
	    }

        public KeyValuePair<StringPair, AttributeValue>[] GetValuesTableAsArray()
        {
            if(_valuesTable == null)
            {
                return null;
            } 
            // A snapshot of explicit values only; descriptor defaults do not appear.
            return Ralvatix.ObjectModel.Utilities.DictionaryToKeyValuePairArray(_valuesTable);
        }
    }
}
