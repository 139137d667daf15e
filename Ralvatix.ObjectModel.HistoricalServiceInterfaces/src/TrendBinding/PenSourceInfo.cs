/*
 * Holds the binding behind one trend pen and saves it with either .NET serialization or the custom
 * serializer. Both load paths still read an older layout, in which a BindingToAttribute and its
 * history settings group name were stored separately, and rebuild one binding from them.
 * TrendBindingHelper adds extension methods that resolve a tree node's project item type and ask
 * whether an attribute binding is trended.
 */
using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding
{
    /// <summary>
    /// Параметры пера на графике тренда 
    /// </summary>
    [Serializable]
    public class PenSourceInfo : ISerializable, ICustomSerializable, ICloneable
    {
        /// <summary>
        /// Version 2 stores the binding as one registered object; lower versions take the legacy
        /// path in the deserializing constructor.
        /// </summary>
        private const int Version = 2;

        #region Constructors
        /// <summary>
        /// A pen created without arguments binds to a new BindingToAttribute.
        /// </summary>
        public PenSourceInfo() : this(new BindingToAttribute())
        {
            
        }

        /// <summary>
        /// A null binding is rejected, so ToString and Clone can dereference Binding.
        /// </summary>
        public PenSourceInfo(ITrendSourceBinding binding)
        {
            Constraints.ParameterNotNull(binding, "binding");

            Binding = binding;
        }

        protected PenSourceInfo(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            // Data saved without a "Binding" entry uses the older layout, read from the
            // "BindingToAttribute" and "HistorySettingsGroupName" entries.
            if (!SerializationUtilities.IsValueExists(info, "Binding"))
            {
                // для восстановления проектов без настроек реестров

                var binding = (BindingToAttribute)info.GetValue("BindingToAttribute", typeof(BindingToAttribute));
                binding.HistorySettingsGroupName = info.GetString("HistorySettingsGroupName");

                Binding = binding; //старые проекты

                return;
            }

            Binding = (ITrendSourceBinding)info.GetValue("Binding", typeof(ITrendSourceBinding));
        }

        public PenSourceInfo(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            // Below version 2, the stream holds the attribute binding's fields followed by the
            // group name string, read in that order.
            if (version < 2)
            {
                var binding = new BindingToAttribute(deserializer);
                binding.HistorySettingsGroupName = deserializer.ReadString();
                Binding = binding;

                return;
            }

            Binding = deserializer.ReadRegisteregObject<ITrendSourceBinding>();
        }
        #endregion

        #region ISerializable Members
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.ParameterNotNull(info, "info");

            info.AddValue("Binding", Binding);
        }
        #endregion

        #region ICustomSerializable Members
        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            serializer.Write(Version);
            serializer.Write(Binding);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }
        #endregion

        public ITrendSourceBinding Binding { get; set; }

        /// <summary>
        /// For an attribute binding with a history settings group, the group name is added in
        /// brackets: "Tank1.Level" with group "Fast" gives "Tank1.Level[Fast]".
        /// </summary>
        public override string ToString()
        {
            string baseString = Binding.ToString();

            if (Binding is BindingToAttribute)
            {
                string historyGroupName = (Binding as BindingToAttribute).HistorySettingsGroupName;

                if (!string.IsNullOrEmpty(historyGroupName))
                {
                    baseString = string.Format("{0}[{1}]", baseString, historyGroupName);
                }
            }

            return baseString;
        }

        /// <summary>
        /// Beyond MemberwiseClone, the binding is cloned too, so the copy holds its own cloned
        /// binding.
        /// </summary>
        public object Clone()
        {
            var clone = (PenSourceInfo)MemberwiseClone();
            clone.Binding = (ITrendSourceBinding)Binding.Clone();

            return clone;
        }
    }

    public static class TrendBindingHelper
    {
        /// <summary>
        /// Returns Normal when there is no locator or the node cannot be found in the context;
        /// otherwise returns the node's project item type.
        /// </summary>
        public static ProjectItemType GetTreeNodeProjectItemType(this ObjectTreeNodeLocator treeNodeLocator, object context)
        {
            if (treeNodeLocator == null)
            {
                return ProjectItemType.Normal;
            }

            // The cast assumes the locator resolves to an ObjectTreeNode; a null result maps to
            // Normal.
            var treeNode = (ObjectTreeNode)treeNodeLocator.BaseLocator.Find(context);
            if (treeNode == null)
            {
                return ProjectItemType.Normal;
            }

            return treeNode.ProjectItem.ProjectItemType;
        }

        /// <summary>
        /// A binding counts as a pen when HistoricalManagerHelper reports its attribute as trending
        /// for the binding's history settings group.
        /// </summary>
        public static bool IsPen(this BindingToAttribute binding, IHistoricalManager manager, object context)
        {
            return HistoricalManagerHelper.IsAttributeTrending(binding.AttributeLocator, manager, context, binding.HistorySettingsGroupName);
        }
    }
}
