using System;

namespace Ralvatix.Tools.ViewControllers
{
    /// <summary>
    /// The base class for a data bind-enabled tag.
    /// </summary>
    public abstract class ViewControllerTag : IDisposable
    {
        #region Private Properties And Methods

        private readonly object m_item;
        private readonly ViewController m_controller;
        #endregion

        #region Protected

        /// <summary>
        /// Called when [small icon index changed].
        /// </summary>
        protected abstract void OnSmallIconIndexChanged();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewControllerTag"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        protected ViewControllerTag(object item)
        {
            // The item is kept as given; only the controller is looked up from it.
            m_item = item;
            // The base constructor runs before a derived constructor body, so this lookup and
            // subscription happen before any argument checks a derived class makes.
            m_controller = ViewController.GetViewController(item);
            // Subscribing here keeps the tag reacting to icon changes until Dispose removes the
            // handler.
            m_controller.SmallIconIndexChanged += OnSmallIconIndexChanged;
        }
        #endregion

        #region Public
        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <value>The item.</value>
        public object Item
        {
            get
            {
                return m_item;
            }
        }

        /// <summary>
        /// Gets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public ViewController Controller
        {
            get
            {
                return m_controller;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public virtual void Dispose()
        {
            // The handler must be detached before disposing, since the controller's event
            // otherwise keeps this tag reachable.
            m_controller.SmallIconIndexChanged -= OnSmallIconIndexChanged;
            // The tag disposes the controller it looked up, so callers must not use Controller
            // after Dispose.
            m_controller.Dispose();
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Adapts the controller's event signature to the parameterless abstract hook that derived
        /// tags override.
        /// </summary>
        private void OnSmallIconIndexChanged(object sender, EventArgs e)
        {
            OnSmallIconIndexChanged();
        }
        #endregion
    }
}
