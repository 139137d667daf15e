using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Base of the sorting, filtering and selecting actions bound to a property: it compares and
    /// matches values, and reports each change of its settings through <see cref="ActionChanged"/>.
    /// </summary>
    [Serializable]
    public abstract class ActionBase : IAction, IComparer, ICloneable
    {
        [NonSerialized]
        private EventHandler<ActionEventArgs> m_actionChanged;

        [NonSerialized]
        private IServiceProvider m_serviceProvider;

        private bool m_active;

        private bool m_isDirty;

        public event EventHandler<ActionEventArgs> ActionChanged
        {
            add { m_actionChanged += value; }
            remove { m_actionChanged -= value; }
        }

        /// <summary>
        /// Name of the property whose values the action handles.
        /// </summary>
        public string PropertyName { get; set; }

        public virtual bool Active
        {
            get { return m_active; }
            set
            {
                if (m_active != value)
                {
                    m_active = value;
                    OnActionChanged();
                }
            }
        }

        /// <summary>
        /// Set when a setting of the action changes; setting it raises <see cref="ActionChanged"/>.
        /// </summary>
        /// <summary>
        /// Whether the action takes part in sorting or filtering; the same switch as
        /// <see cref="Active"/>.
        /// </summary>
        public bool Enable
        {
            get { return Active; }
            set { Active = value; }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                m_isDirty = value;
                if (value)
                {
                    OnActionChanged();
                }
            }
        }

        protected IServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
        }

        /// <summary>
        /// Name shown for the action; the property name unless a derived action names itself.
        /// </summary>
        public virtual string ActionName
        {
            get { return PropertyName; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// Control that edits the action's settings; null when it has none.
        /// </summary>
        public virtual Control CreateControl()
        {
            return null;
        }

        public virtual void Configure(IServiceProvider serviceProvider)
        {
            m_serviceProvider = serviceProvider;
        }

        public virtual int Compare(object x, object y)
        {
            return Comparer.Default.Compare(x, y);
        }

        public virtual bool Match(object obj)
        {
            return true;
        }

        /// <summary>
        /// Copy of the action's settings, with no subscribers.
        /// </summary>
        public virtual object Clone()
        {
            var result = (ActionBase)MemberwiseClone();
            result.m_actionChanged = null;
            return result;
        }

        protected void OnActionChanged()
        {
            var handler = m_actionChanged;
            if (handler != null)
            {
                handler(this, new ActionEventArgs(this));
            }
        }
    }
}
