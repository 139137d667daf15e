/*
 * Process-wide singleton that collects the persistence services of selected project items and
 * compacts their storages on request. AddObjects gathers distinct IProjectItemPersistenceService
 * instances from TaggedObjectPrimaryTree targets. Compress calls CompactStorage on each one. Reset
 * clears the list and turns the single Boolean compression property back off. That property is
 * exposed through IPropertiesContainer only while at least one item is collected, so AddObjects
 * has to run before Properties returns anything.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using System;
    using System.Collections.Generic;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools.VerificationServices;
    using Ralvatix.ObjectModel.Trees;
    using System.Diagnostics;

    /// <summary>
    /// Класс управляющий упаковкой хранилищ
    /// </summary>
    public sealed class CompressionManager : ICompressionManager, IPropertiesContainer
    {
        /// <summary>
        /// volatile lets the double-checked lock in Instance publish a fully built object to other
        /// threads.
        /// </summary>
        private static volatile CompressionManager m_instance;        
        private static readonly object syncRoot = new object(); 

        private List<IProjectItemPersistenceService> m_LocalProjectItemsList;
        private readonly Dictionary<Guid, PropertyDescriptor> m_Properties = null;
        /// <summary>
        /// Key of the only entry in m_Properties, the Boolean compression option, which starts as
        /// false.
        /// </summary>
        private readonly Guid m_doStorageCompressionPropertyId = new Guid("{924EE352-9EA2-4BD7-881F-1F72FD10516A}");

        public static CompressionManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (m_instance == null)
                            m_instance = new CompressionManager();
                    }
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Создание нового объекта класса CompressionManagerclass
        /// </summary>
        private CompressionManager()
        {
            m_LocalProjectItemsList = new List<IProjectItemPersistenceService>();
            m_Properties = new Dictionary<Guid, PropertyDescriptor>();
            m_Properties[m_doStorageCompressionPropertyId] = new PropertyDescriptor(PropertyType.Boolean, Resources.Strings.PerformCompression, false);
        }

        public int Count
        {
            get { return m_LocalProjectItemsList.Count; }
        }

        public bool DoStorageCompression
        {
            get { return m_Properties[m_doStorageCompressionPropertyId].GetBooleanValue(); }
        }

        #region IPropertiesContainer member
        public IEnumerable<KeyValuePair<Guid, PropertyDescriptor>> Properties
        {
            get
            {
                // With nothing collected, an empty dictionary is returned, so the compression
                // option is offered only after AddObjects has found an item.
                if (m_LocalProjectItemsList.Count == 0)
                    return new Dictionary<Guid, PropertyDescriptor>();
                return m_Properties;
            }
        }
        #endregion

        #region ICompressionManager Members

        /// <summary>
        /// выделение проектов из выделенных объектов
        /// </summary>
        public void AddObjects(object[] targets)
        {
            foreach (var item in targets)
            {
                if (item is TaggedObjectPrimaryTree)
                {
                    var itemProvider = item as IServiceProvider;
                    var pi = (IProjectItemPersistenceService)itemProvider.GetService(typeof(IProjectItemPersistenceService));
                    // Null services are skipped, and Contains keeps each service only once, so
                    // several nodes sharing one service add a single entry.
                    if (pi != null && !m_LocalProjectItemsList.Contains(pi))
                        m_LocalProjectItemsList.Add(pi);
                }
            }
        }

        /// <summary>
        /// Метод Compress
        /// </summary>
        public bool Compress()
        {
            bool result = false;
            foreach (IProjectItemPersistenceService item in m_LocalProjectItemsList)
            {
                try
                {
                    // Exceptions are logged as warnings and the loop goes on, but each one resets
                    // the result, so only a success after the last failure counts. Example: true,
                    // exception, true gives true; true, exception, false gives false.
                    result |= item.CompactStorage();
                }
                catch (Exception ex)
                {
                    result = false;
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, ex.Message);
                }
            }
            return result;
        }

        public void Reset()
        {
            // Clears the selection and turns the option back off, ready for the next use.
            m_LocalProjectItemsList.Clear();
            m_Properties[m_doStorageCompressionPropertyId].SetValue(false);
        }

        #endregion
    }
}
