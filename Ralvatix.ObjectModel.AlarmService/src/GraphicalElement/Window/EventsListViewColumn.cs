/*
 * A list-view column header bound to one fixed event column type, with its display name looked up
 * from that type and its width and header text exposed as properties marked with localized
 * category, name and description attributes.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Editors;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    [Serializable]
    public class EventsListViewColumn : ColumnHeader, ICloneable
    {
        private readonly ColumnType m_type;

        public EventsListViewColumn(ColumnType type)
        {
            m_type = type;
            // ColumnName is fixed here from the type, while the visible Text can later be renamed
            // through ColumnHeaderText without changing ColumnName or ToString.
            ColumnName = EventColumnTypeHelper.GetDisplayName(type);
            Text = ColumnName;
        }


        public string ColumnName { get; private set; }

        [LCategory( "General")]
        [LDisplayName( "Property_ColumnWidht")]
        [LDescription( "Description_ColumnWidht")]
        [GridColumnPropertyVisible]
        public int ColumnWidth
        {
            get { return Width; }
            set { Width = value; }
        }

        [LCategory( "General")]
        [LDisplayName( "Property_ColumnHeaderText")]
        [LDescription( "Description_ColumnHeaderText")]
        [GridColumnPropertyVisible]
        public string ColumnHeaderText
        {
            get { return Text; }
            // The internal setter limits renaming the header to code in this assembly, such as
            // Clone.
            internal set { Text = value; }
        }

        public ColumnType ColumnType
        {
            get { return m_type; }
        }
        
        public override string ToString()
        {
            return ColumnName;
        }

        public object Clone()
        {
            // The copy is rebuilt from the type and then overwritten with the current name, order,
            // width and header text, so a renamed header survives cloning.
            return new EventsListViewColumn(m_type){ ColumnName= ColumnName,
                DisplayIndex = DisplayIndex, 
                Width = Width, 
                ColumnHeaderText = ColumnHeaderText};
        }
    }
}
