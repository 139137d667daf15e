/*
 * Holds a value with no binding behind it, which changes only through SetValue. SetValue stores
 * the value under a lock and raises ValueChanged.
 */
using System;

namespace Ralvatix.Tools.Parameters
{
	internal sealed class ConstValue<T> : ICommonValue<T>, IDisposable
	{
		private readonly object m_sync;
		private T m_value;
		
		public ConstValue(T value)
		{
			m_value = value;
			m_sync = new object();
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
			lock (m_sync)
            {
                m_value = value;
			}

			var handler = ValueChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public event EventHandler ValueChanged;

		/// <summary>
		/// Has nothing to release.
		/// </summary>
		public void Dispose()
		{			
		}
	}
}
