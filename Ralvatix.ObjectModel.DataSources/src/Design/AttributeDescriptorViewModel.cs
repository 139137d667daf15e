/*
 * Holds an attribute's name, its type code as text and a selection flag for data binding. Equality
 * and hashing use only the name, so two instances with the same name but different type codes
 * count as equal.
 */
using System;
using System.ComponentModel;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    internal class AttributeDescriptorViewModel : INotifyPropertyChanged
    {
        private bool m_isSelected;
        private readonly AttributeValue.TypeCode m_type;

        public AttributeDescriptorViewModel(String name, AttributeValue.TypeCode type)
        {
            Name = name;
            m_type = type;
        }

        public Boolean IsSelected
        {
            get { return m_isSelected; }
            set
            {
                // Setting the current value again returns here, so listeners hear only real
                // changes.
                if (value == m_isSelected)
                    return;

                m_isSelected = value;
                // Copying the event to a local keeps an unsubscribe between the null check and the
                // call from leaving a null delegate.
                var handler = PropertyChanged;
                handler?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public String Name { get; private set; }
        /// <summary>
        /// The type code's enum member name as text, computed on each read.
        /// </summary>
        public String Type => m_type.ToString();

        public override Boolean Equals(Object obj)
        {
            var vm = obj as AttributeDescriptorViewModel;
            if (vm == null)
                return false;

            return vm.Name == Name;
        }

        public override Int32 GetHashCode()
        {
            return Name.GetHashCode();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
