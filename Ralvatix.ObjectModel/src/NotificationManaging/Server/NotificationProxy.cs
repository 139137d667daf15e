using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using Strings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.NotificationManaging.Server
{
    [Serializable]
    public abstract class NotificationProxy : ProjectItemBoundObject, INotification
    {
        #region  IReadOnlyState Members
        private PropertyChangedEventHandler m_nameChanged;
        /// <summary>
        /// Shared by all proxies and keyed by notification type, with the proxy class to
        /// instantiate as the value. Registering the same key again replaces the earlier class.
        /// </summary>
        private static readonly IDictionary<Type, Type> s_notificationTypeToProxyType = new Dictionary<Type, Type>();
        /// <summary>
        /// Assigned only by CreateProxy, before Initialize runs. Name, TypeName and Enabled all go
        /// through it.
        /// </summary>
        private NotificationInfo m_info;

        /// <summary>
        /// Процедура, вызывающаяся, когда меняется Имя
        /// </summary>
        public event PropertyChangedEventHandler NameChanged
        {
            // Synchronized on the instance, so concurrent subscribe and unsubscribe calls cannot
            // lose a handler from the combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_nameChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_nameChanged -= value; }
        }

        #endregion

        #region  INamed Members
        /// <summary>
        /// Имя
        /// </summary>
        public string Name
        {
            get { return m_info.Name; }
            // The name comes from the server-side info and cannot be changed through the proxy.
            set { throw new NotSupportedException(Strings.NotSupportedInRemoteMode); }
        }
        #endregion


        #region INotification members
        ///<summary>
        ///Full Name
        ///</summary>
        [Browsable(false)]
        public virtual string FullName
        {
            get
            {
                // The owner's full name is the prefix: owner "Plant.Pump1" and name "Sound1" give
                // "Plant.Pump1.Sound1". The cast requires a non-null Owner to implement INamed.
                if (Owner != null)
                {
                    return ((INamed)Owner).FullName + "." + Name;
                }

                return Name;
            }
        }

        ///<summary>
        ///IsVisibleName
        ///</summary>
        [Browsable(false)]
        public bool IsVisibleName
        {
            get { return true; }
        }


        [Browsable(false)]
        public string TypeName
        {
            get { return m_info.NotificationType.ToString(); }
        }

        ///<summary>
        ///Enabled
        ///</summary>
        [Browsable(true)]
        public bool Enabled
        {
            get { return m_info.Enabled; }
            set
            {
                // The info is written only when the value actually differs.
                if (m_info.Enabled != value)
                {
                    m_info.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Raised when a property changes.
        /// </summary>
        [Browsable(false)]
        public event EventHandler PropertyChanged;

        /// <summary>
        /// Copies the settings of another notification into this one; the proxy holds only Enabled.
        /// </summary>
        public virtual void CloneData(INotification notification)
        {
            Enabled = notification.Enabled;
        }

        [Browsable(false)]
        public object Context
        {
            get
            {
                // Context is two levels up (the owner's owner), or null when the proxy has no
                // owner.
                if (Owner == null)
                    return null;
                return Owner.Owner;
            }
        }

        /// <summary>
        /// The proxy carries no script: the notification's script runs on the server.
        /// </summary>
        [Browsable(false)]
        public ScriptModule ScriptModule
        {
            get { return null; }
        }

        [Browsable(false)]
        public IArgumentEngine ArgumentEngine
        {
            get { return null; }
        }

        [Browsable(false)]
        public bool IsRunScriptPropertyEnabled
        {
            get { return false; }
        }

        [Browsable(false)]
        public bool IsUseWithPropertyGrid
        {
            get { return true; }
        }

        ///<summary>
        ///OnNotify
        ///</summary>
        public abstract void OnNotify(IAlarmCondition alarmCondition,
                                      string changedObjectFullName,
                                      string tag,
                                      string condition,
                                      ChangeMask changeMask);

        #endregion


        /// <summary>
        /// NotificationUpdater checks this before calling OnNotify. It reads the base Enabled,
        /// which comes from the stored info.
        /// </summary>
        public bool IsNotifyEnabled()
        {
            return Enabled;
        }

        /// <summary>
        /// Returns null when no class is registered for info.NotificationType. The info is assigned
        /// before Initialize, so the subclass can already read Name and Enabled there.
        /// </summary>
        public static NotificationProxy CreateProxy(NotificationInfo info, INotification notification)
        {
            Type proxyType;
            s_notificationTypeToProxyType.TryGetValue(info.NotificationType, out proxyType);
            if (proxyType == null)
            {
                return null;
            }

            // The registered class needs a parameterless constructor. The as-cast yields null
            // instead of throwing when the class does not derive from NotificationProxy, and then
            // the proxy is returned without info or initialization.
            NotificationProxy proxy = Activator.CreateInstance(proxyType) as NotificationProxy;
            if (proxy != null)
            {
                proxy.m_info = info;
                proxy.Initialize(notification);
            }
            return proxy;
        }

        /// <summary>
        /// Called once, right after creation, so a subclass can copy its own settings from the
        /// original notification.
        /// </summary>
        protected abstract void Initialize(INotification notification);

        public static void RegisterProxyType(Type notificationType, Type proxyType)
        {
            // Only null is rejected; a proxyType that is not a NotificationProxy shows up later as
            // a null result from CreateProxy.
            Constraints.CheckNotNull(notificationType, "notificationType");
            Constraints.CheckNotNull(proxyType, "proxyType");
            s_notificationTypeToProxyType[notificationType] = proxyType;
        }
    }
}
