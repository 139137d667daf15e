using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Designer.Parameters
{
    /// <summary>
    /// One editable row of a report parameter (name, prompt, type and value in UI form), bound to
    /// the parameter grids; the editors build ReportParameters from the rows. Changes are raised
    /// so that a bound grid shows values copied onto existing rows.
    /// </summary>
    public class ParameterBuilder : INotifyPropertyChanged
    {
        private string m_name;
        private string m_displayName;
        private Type m_dataType;
        private object m_value;

        public ParameterBuilder(string name, Type dataType)
        {
            m_name = name;
            m_dataType = dataType;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; OnPropertyChanged("Name"); }
        }

        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; OnPropertyChanged("DisplayName"); }
        }

        public Type DataType
        {
            get { return m_dataType; }
            set { m_dataType = value; OnPropertyChanged("DataType"); }
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; OnPropertyChanged("Value"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
