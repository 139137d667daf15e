/*
 * Pairs a name fixed at construction with a string value that raises PropertyChanged for "Value"
 * whenever the value actually changes, so bound views can refresh.
 */
using System.ComponentModel;


namespace Ralvatix.Tools.UIBlocks
{
    public class NameValueAdapter : System.ComponentModel.INotifyPropertyChanged
    {
        #region Private members

        private string m_value;

        #endregion

        #region Constructor

        public NameValueAdapter(string name, string value)
        {
            Name = name;
            Value = value;
        }
        #endregion

        #region Public properties

        public string Name { get; private set; }
        public string Value
        {
            get { return m_value; }
            set
            {
                // Assigning an equal string returns before the event, so listeners hear only real
                // changes; the constructor's assignment also passes through this check.
                if (m_value == value)
                    return;

                m_value = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
