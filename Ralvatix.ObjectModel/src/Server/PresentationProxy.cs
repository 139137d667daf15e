/*
 * Base for serializable server-side presentation objects that answer presentation queries from a
 * PresentationInfo. A static registry maps each presentation type to the concrete subclass to
 * build; CreateProxy looks the type up, creates the subclass with its parameterless constructor,
 * stores the info and then runs Initialize, which copies the security objects. Data source and
 * parameter queries go to IDataSourcesAndParametersService, while renaming, control creation,
 * runtime providers and security edits throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Resources;
using System.Diagnostics.CodeAnalysis;

namespace Ralvatix.ObjectModel.Server
{
    [Serializable]
    public abstract class PresentationProxy : ProjectItemBoundObject, IPresentation, IProjectItemBoundObject, IReadOnlyState, IVisitable, ISecurityObject, INamed, IDataSourcesAndParametersDescriptorsProvider
    {
        public const string OpenPresentationProxy = "OpenPresentation";
        /// <summary>
        /// Shared by all instances and filled through RegisterProxyType; a later registration for
        /// the same presentation type replaces the earlier one.
        /// </summary>
        private static readonly IDictionary<Type, Type> s_presentationTypeToProxyType = new Dictionary<Type, Type>();
        private PresentationInfo m_info;
        private SecurityObjectCollection m_securityObjects;

        [Browsable(false)]
        public PresentationInfo Info
        {
            get { return m_info; }
        }

        /// <summary>
        /// Returns null when no proxy type is registered for info.PresentationType.
        /// InternalInitialize must run before Initialize, because Initialize and most members read
        /// m_info.
        /// </summary>
        public static PresentationProxy CreateProxy(PresentationInfo info)
        {
            Type proxyType;
            s_presentationTypeToProxyType.TryGetValue(info.PresentationType, out proxyType);
            if (proxyType == null)
                return null;
            // proxyType needs a public parameterless constructor and must derive from
            // PresentationProxy, otherwise creation or the cast throws.
            PresentationProxy proxy = (PresentationProxy)Activator.CreateInstance(proxyType);
            proxy.InternalInitialize(info);
            proxy.Initialize();
            return proxy;
        }

        public static void RegisterProxyType(Type presentationType, Type proxyType)
        {
            if (presentationType == null)
                throw new ArgumentNullException("presentationType", Strings.ArgumentNull);
            if (proxyType == null)
                throw new ArgumentNullException("proxyType", Strings.ArgumentNull);
            s_presentationTypeToProxyType[presentationType] = proxyType;
        }
        /// <summary>
        /// m_info is already set when this runs; overrides must call the base for SecurityObjects
        /// to be filled from the info.
        /// </summary>
        protected virtual void Initialize()
        {
            m_securityObjects = m_info.SecurityObjects;
        }

        void InternalInitialize(PresentationInfo info)
        {
            m_info = info;
        }


        /// <summary>
        /// Turns a missing service into NotSupportedException naming the type, so callers below
        /// never handle null; a registered object of another type fails the cast instead.
        /// </summary>
        private T GetService<T>() where T : class
        {
            T result = (T)GetService(typeof(T));
            if (result == null)
                throw new NotSupportedException(string.Format(Strings.ServiceNotFound, typeof(T)));
            return result;
        }

        #region Data Sources and Parameters

        public event PropertyChangedEventHandler NameChanged;

        [Browsable(false)]
        public string TypeName { get { return m_info.PresentationType.ToString(); } }

        [LDisplayName("Name")]
        [LCategory("Basic")]
        [LDescription("Presentation_name")]
        public string Name
        {
            get { return m_info.Name; }
            // The name comes from the PresentationInfo and cannot be changed through this object.
            set
            {
                throw new NotSupportedException(Strings.NotSupportedInRemoteMode);
            }
        }

        [Browsable(false)]
        public virtual string FullName
        {
            get
            {
                // Owner must implement INamed or the cast throws; for example owner full name
                // "Plant.Pump1" and Name "Trend" give "Plant.Pump1.Trend". Without an owner the
                // plain name is returned.
                if (Owner != null)
                    return ((INamed)Owner).FullName + "." + Name;
                return Name;
            }
        }

        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }


        [Browsable(false)]
        public virtual Size PreferedSize
        {
            get { return Size.Empty; }
        }

        public virtual void EnforceSize(Size size)
        {
        }

        public virtual IPresentationControl CreateControl(IWnd window)
        {
            throw new NotSupportedException(Strings.NotSupportedInRemoteMode);
        }


        [Browsable(false)]
        [SuppressMessage("Microsoft.Reliability", "CA2000")]
        public IParameterDescriptorsCollection ParameterDescriptors
        {
            // Each read asks the service again and wraps the result in a new collection, so
            // nothing is cached and two reads return different collection objects.
            get
            {
                IDataSourcesAndParametersService service = GetService<IDataSourcesAndParametersService>();
                return new ParameterDescriptorsCollection(service.GetParameters(this));
            }
        }

        [Browsable(false)]
        [SuppressMessage("Microsoft.Reliability", "CA2000")]
        public IDataSourceDescriptorsCollection DataSourceDescriptors
        {
            get
            {
                IDataSourcesAndParametersService service = GetService<IDataSourcesAndParametersService>();
                return new DataSourceDescriptorsCollection(service.GetDataSourcesDescriptors(this));
            }
        }

        public event EventHandler DataSourceDescriptorsChanged;
        public event EventHandler ParametersDescriptorsChanged;


        public DataSource CreateDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
        {
            IDataSourcesAndParametersService service = GetService<IDataSourcesAndParametersService>();
            // The presentation handed to the service is the descriptor's owner cast to
            // IPresentation, not necessarily this object; a non-presentation owner makes the cast
            // throw.
            return service.GetDataSource(dataSourceDescriptor, dataRuntimeProvider, (IPresentation)dataSourceDescriptor.Owner);
        }

        public IDataSourcesAndParametersRuntimeProvider GetRuntimeProvider()
        {
            throw new NotSupportedException();
        }

        public void AdviceToDataProvider()
        {
        }

        #endregion

        #region INodeObject Members

        /// <summary>
        /// Clears all four events on the copy so it starts without any subscribers base.Clone may
        /// have carried over.
        /// </summary>
        public override object Clone()
        {
            PresentationProxy result = (PresentationProxy)base.Clone();
            result.NameChanged = null;
            result.ProtectionChanged = null;
            result.DataSourceDescriptorsChanged = null;
            result.ParametersDescriptorsChanged = null;
            return result;
        }

        #endregion

        #region ISecurityObject Members

        [Browsable(false)]
        public virtual SecurityObjectCollection SecurityObjects
        {
            // Holds what Initialize copied from the info; it is null until then and cannot be
            // replaced afterwards.
            get { return m_securityObjects; }
            set { throw new NotSupportedException(); }
        }

        [Browsable(false)]
        public bool ShowUnallowedMessage { get; set; }

        public Type[] GetChildTypes()
        {
            throw new NotSupportedException();
        }

        public void ResetChildSecurityObjects()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The backing field is NonSerialized, so subscribers of this event are not serialized with
        /// the object.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler ProtectionChanged;

        [Browsable(false)]
        public bool IsProtected
        {
            get
            {
                return false;
            }
        }

        #endregion

    }
}
