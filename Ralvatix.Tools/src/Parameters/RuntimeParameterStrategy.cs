using System;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Supplies the value of a runtime parameter from its default value of type
    /// <typeparamref name="TDefault"/> and its available values of type <typeparamref name="TAvailable"/>.
    /// </summary>
    internal abstract class RuntimeParameterStrategy<TDefault, TAvailable> : IDisposable
    {
        public event EventHandler OnValueChanged;

        public abstract IRuntimeParameterValue GetValue();

        public abstract void SetValue(object value);

        protected void RaiseValueChanged()
        {
            var handler = OnValueChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
        }
    }
}
