/*
 * Keeps a typed value in step with an object binding. The constructor connects to the bind manager
 * for the context, subscribes for change callbacks and reads the first value. Each callback
 * re-reads the attribute and sets the value again. One lock guards reads and writes of the stored
 * value, while conversion and ValueChanged run outside it. Dispose undoes the subscription and the
 * connection.
 */
using System;
using Ralvatix.Tools.Binding;

namespace Ralvatix.Tools.Parameters
{
	internal class BindedValue<T> : ICommonValue<T>, IDisposable, IValueChangedCallback
	{
		private readonly ObjectBinder m_objectBinder;
		private readonly object m_context;
		private readonly object m_sync;
		private T m_value;

		public BindedValue(ObjectBinder binder, object context)
		{
			if (binder == null)
			{
				throw new ArgumentException(Resources.Strings.BindingNotSet, "binder");
			}
			m_objectBinder = binder;
			m_context = context;
            // The same context is kept so that Dispose disconnects exactly what was connected
            // here.
            BoundValue = binder.ConnectToBindManager(context);
            BoundValue.Advise(this);
			m_sync = new object();
			m_value = GetValueFromAttribute(BoundValue.GetValue());
		}

		public T GetValue()
		{
			lock (m_sync)
			{
				return m_value;
			}
		}

		public void SetValue(T value)
		{
			// The conversion runs before the lock is taken, so a subclass override never runs
			// while the lock is held.
			T newValue = SetValueInternal(value);

            lock (m_sync)
			{
				m_value = newValue;
			}
			var handler = ValueChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event EventHandler ValueChanged;

        protected BoundValue BoundValue
        {
            get; private set;
        }

		protected virtual T SetValueInternal(T value)
		{
			return value;
		}

        protected static T GetValueFromAttribute(AttributeValue value)
		{
			return (T) value.GetValue(typeof (T));
		}

		#region IDisposable Members

		public void Dispose()
		{
            // BoundValue is cleared below, so a second Dispose does nothing.
            if (BoundValue != null)
            {
                BoundValue.Unadvise(this);
                m_objectBinder.DisconnectFromBindManager(m_context);
                BoundValue = null;
            }
		}

		#endregion


		#region IValueChangedCallback Members

        public void OnAttributeChanged(BoundValue sender)
		{
            SetValue(GetValueFromAttribute(BoundValue.GetValue()));
        }

		#endregion
	}
}
