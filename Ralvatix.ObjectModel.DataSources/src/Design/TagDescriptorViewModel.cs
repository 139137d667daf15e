/*
 * Wraps a TagDescriptor with a selection flag for data binding. It raises PropertyChanged only
 * when IsSelected actually changes, and Name is read from the wrapped descriptor.
 */
using System.ComponentModel;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    internal class TagDescriptorViewModel : INotifyPropertyChanged
    {
        private bool m_isSelected;

        public TagDescriptorViewModel(TagDescriptor tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// Browsable(false) hides the descriptor from property grids, and it is assigned only in
        /// the constructor.
        /// </summary>
        [Browsable(false)]
        public TagDescriptor Tag { get; private set; }


        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                // Assigning the current value raises no event.
                if (value == m_isSelected)
                {
                    return;
                }

                m_isSelected = value;
                // The handler is copied to a local so that an unsubscribe between the null check
                // and the call cannot cause a null dereference.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        /// <summary>
        /// Name is read from Tag on each access and never raises its own change notification.
        /// </summary>
        public string Name
        {
            get { return Tag.Name; }
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
