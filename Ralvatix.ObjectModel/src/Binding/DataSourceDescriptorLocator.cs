/*
 * Serializable locator that stores only a data source descriptor's Guid, on top of the
 * presentation path data kept by PresentationLocator, and resolves it back to a
 * DataSourceDescriptor for a given context. Resolution tries the context itself as a descriptors
 * provider, then searches presentations in the object tree below the node the base locator finds,
 * and finally asks the base class for a provider. Two serialization paths exist: ISerializable
 * through GetObjectData and the SerializationInfo constructor, and the custom serializer, which
 * writes a version int of 1 and then the Guid after the base data. Create builds and initializes
 * instances, and the Convert implementations rebuild them with the requested path type.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    public sealed class DataSourceDescriptorLocator:PresentationLocator
    {
        /// <summary>
        /// The only state added here; it takes part in Equals and GetHashCode and is read by every
        /// lookup.
        /// </summary>
        private readonly Guid m_dataSourceId;

        private DataSourceDescriptorLocator(IPresentation presentation, DataSourceDescriptor dataSource, object context, PathType pathType)
            :base(presentation, context, pathType)
        {
            // Checked before dataSource.Id is read.
            Constraints.ParameterNotNull(dataSource, "dataSource");
            m_dataSourceId = dataSource.Id;
        }
        private DataSourceDescriptorLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData.
            m_dataSourceId = SerializationUtilities.GetValue<Guid>(info, "DataSourceId");
        }
        private DataSourceDescriptorLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Reads in the same order Serialize writes: base data, version 1, then the Guid.
            Constraints.CheckVersion(deserializer.ReadInt32(), 1);
            m_dataSourceId = CustomSerializerHelper.ReadGuid(deserializer);
        }

    #region Валидные методы для сохранения запуска   ---  Будет работать только при вызове через рефлексию. Нужно для более простого создания и проверки
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("DataSourceId", m_dataSourceId);
        }
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // Version marker for this class's part of the stream, checked by the deserializing
            // constructor.
            serializer.Write(1);
            CustomSerializerHelper.WriteGuid(serializer, m_dataSourceId);
        }
        /// <summary>
        /// Entry point for the custom deserializer, since every constructor is private.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            return new DataSourceDescriptorLocator(deserializer);
        }
    #endregion
        public Guid DataSourceDescriptorId
        {
            get { return m_dataSourceId; }
        }

    #region Locator
        public override Type ValidContextType
        {
            get { return ValidContextTypeForThisType; }
        }
        public static Type ValidContextTypeForThisType
        {
            get
            {
                // Contexts passed to this locator are expected to be descriptor providers such as
                // a presentation.
                return typeof(IDataSourcesAndParametersDescriptorsProvider);
            }
        }
        public static DataSourceDescriptorLocator Create(DataSourceDescriptor dataSource, object context, PathType pathType)
        {
            // The descriptor's Owner must be an IPresentation; any other owner makes this cast
            // throw.
            IPresentation presentation = (IPresentation)dataSource.Owner;
            DataSourceDescriptorLocator locator = new DataSourceDescriptorLocator(presentation, dataSource, context, pathType);
            // Initialize runs with the same descriptor, context and path type before the locator
            // is handed out.
            locator.Initialize(dataSource, context, pathType);
            return locator;
        }
        public override bool Equals(object obj)
        {
            // Two locators are equal when base equality holds and both point to the same Guid;
            // GetHashCode XORs the same two parts, so equal locators hash equally.
            if (!base.Equals(obj))
            {
                return false;
            }
            DataSourceDescriptorLocator locator = (DataSourceDescriptorLocator)obj;
            return (m_dataSourceId == locator.m_dataSourceId);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ m_dataSourceId.GetHashCode();
        }
        public override Type GetObjectType(object context)
        {
            return typeof(object);
        }
        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            DataSourceDescriptor dataSource = (DataSourceDescriptor)locatedEntity;
            IPresentation presentation = (IPresentation)dataSource.Owner;
            // Builds project item, tree node full name and presentation name joined by dots, plus
            // the descriptor name in brackets; for example Proj, Root.Folder, Main and Orders give
            // "Proj.Root.Folder.Main[Orders]". The tree node is the presentation's Owner.Owner.
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{1}{3}[{4}]", presentation.ProjectItem.Name, '.', ((ObjectTreeNode)presentation.Owner.Owner).FullName, presentation.Name, dataSource.Name);
        }

        public override string GetNameForScript(object context)
        {
            DataSourceDescriptor descriptor = (DataSourceDescriptor)Find(context);
            if (descriptor == null)
            {
                return string.Empty;
            }
            
            string name = descriptor.Name;
            // Each run of whitespace becomes one underscore, so "Daily  Orders" gives
            // "Daily_Orders".
            Regex spaceRemove = new Regex(@"\s+"); //убираем пробелы из названий = таг может быть только как имя переменной.
            string rename = spaceRemove.Replace(name, "_");
            return rename;
        }
        public override string GetName(object context)
        {
            DataSourceDescriptor descriptor = (DataSourceDescriptor)Find(context);
            if (descriptor == null)
            {
                return string.Empty;
            }

            string name = descriptor.Name;
            return name;
        }

        /// <summary>
        /// Searches the root's own presentations as well as its descendants.
        /// </summary>
        public static object FindPresentationToList(ObjectTreeNode rootNode,string presentationName)
        {
            return FindPresentationToList(rootNode, presentationName,true);
        }
        /// <summary>
        /// Depth-first search that returns the first presentation with the given name. With
        /// checkRoot false the root's own presentations are skipped, but all its children are still
        /// searched with their own presentations included. Nodes that are not ITaggedObjectTreeNode
        /// or have no StoredObject are only descended into.
        /// </summary>
        public static object FindPresentationToList(ObjectTreeNode rootNode, string presentationName, bool checkRoot)
        {
            ITaggedObjectTreeNode node = rootNode as ITaggedObjectTreeNode;
            if (checkRoot&&node != null && node.StoredObject != null)
            {
                IPresentation result = node.StoredObject.Presentations[presentationName];
                if (result != null)
                {
                    return result;
                }
            }
            foreach (ObjectTreeNode child in rootNode.Nodes)
            {
                object rs = FindPresentationToList(child, presentationName, true);
                if (rs != null)
                    return rs;
            }
            return null;
        }
        /// <summary>
        /// Each step returns as soon as the Guid matches, so a descriptor in the context wins over
        /// one found below it in the tree, and that one wins over the base result.
        /// </summary>
        protected override object FindAbsolute(object context)
        {
            IDataSourcesAndParametersDescriptorsProvider provider = context as IDataSourcesAndParametersDescriptorsProvider;
            //1. Ищем в текущей области т.е. в текущем презентейшине
            if (provider != null)
            {
                DataSourceDescriptor dataSource = provider.DataSourceDescriptors[m_dataSourceId];
                if (dataSource != null)
                {
                    return dataSource;
                }
            }
            //2. Ищем среди дочерних вспомогательных узлов
            DataSourceDescriptor descriptor=FindDown(context);
            if(descriptor!=null)
            {
                return descriptor;
            }
            //3. Ищем среди родительских вспомогательных узлов
            provider = (IDataSourcesAndParametersDescriptorsProvider)base.FindAbsolute(context);
            if (provider != null)
            {
                DataSourceDescriptor dataSource = provider.DataSourceDescriptors[m_dataSourceId];
                if (dataSource != null)
                {
                    return dataSource;
                }
            }
            return null;
        }

        private DataSourceDescriptor FindDown(object context)
        {
            // Starts from the tree node the base locator resolves; without it nothing below can be
            // searched.
            ObjectTreeNode currentNode = (ObjectTreeNode)BaseLocator.Find(context);
            if(currentNode==null)
                return null;
            // Finds the first presentation named like this locator's presentation anywhere in the
            // subtree, the start node included.
            IDataSourcesAndParametersDescriptorsProvider provider = (IDataSourcesAndParametersDescriptorsProvider)FindPresentationToList(currentNode, this.PresentationName);
            while (true)
            {
                if (provider == null)
                    return null;
                //1. Ищем среди текущих
                DataSourceDescriptor dataSource = provider.DataSourceDescriptors[m_dataSourceId];
                if (dataSource != null)
                {
                    return dataSource;
                }
                //2. Ищем среди вышестоящих
                currentNode = (ObjectTreeNode)((IPresentation)provider).Owner.Owner;
                // Searching with checkRoot false skips that node itself and looks only in its
                // subtree, so each pass goes deeper until no presentation of that name remains.
                provider = (IDataSourcesAndParametersDescriptorsProvider)FindPresentationToList(currentNode, PresentationName, false);
            }
        }
        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            DataSourceDescriptor dataSource = (DataSourceDescriptor)locatedEntity;
            // Both conversions rebuild through Create, which reads the presentation from the
            // descriptor's owner again.
            return Create(dataSource, context, PathType.Absolute);
        }
        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            DataSourceDescriptor dataSource = (DataSourceDescriptor)locatedEntity;
            return Create(dataSource, context, PathType.Relative);
        }
    #endregion
    }
}
