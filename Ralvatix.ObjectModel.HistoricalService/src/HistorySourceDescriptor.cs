/*
 * Describes the two grid columns shown for history sources, Name and HistSettingsGroupName. It
 * builds their columns and fills each cell from the view controller's model item, resolving the
 * group name through the owning historical manager.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

namespace Ralvatix.ObjectModel.HistoricalService
{
    /// <summary>
    /// Дескриптор типа HistorySource.
    /// </summary>
    [Serializable]
    internal class HistorySourceDescriptor : DescriptorType
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public HistorySourceDescriptor() : base()
        {
            InitializePrototype();
        }

        //-------------------------------------------------------------------------
        private void InitializePrototype()
        {
            // These keys must match the cases in CreateColumn and LoadPropertyValue, which reject
            // any other name.
            m_props.Add( "Name", Strings.ColumnName );
            m_props.Add( "HistSettingsGroupName", Strings.HistSourceGroupName );
        }

        /// <override/>
        public override DataGridViewColumn CreateColumn(string nameProperty)
        {
            DataGridViewColumn column = new DataGridViewColumn();

            switch( nameProperty )
            {
                case "Name": // Имя источника хранения истории.
                    column.CellTemplate = new DataGridViewTextBoxCell();
                    // Only the Name column gets a fixed width.
                    column.Width = 300;
                    break;

                case "HistSettingsGroupName": // Имя группы настроек истории.
                    column.CellTemplate = new DataGridViewTextBoxCell();
                    break;

                default:
                    // An unknown property name throws rather than yielding an unconfigured column.
                    throw new ArgumentException( Strings.NotFoundThisPropertyName );
            }

            return column;
        }

        /// <override/>
        public override void LoadPropertyValue(DataGridViewCellValueEventArgs currentCell, string columnName, ViewController viewController)
        {
            Constraints.CheckNotNull( viewController.ModelItem, "descriptor" );

            HistorySource source = viewController.ModelItem as HistorySource;
            IHistoricalManager manager = viewController.ModelItemOwner as HistoricalManager;

            // A model item that is not a HistorySource, or an owner that is not a
            // HistoricalManager, leaves the cell unchanged.
            if( ( source == null ) || ( manager == null ) )
                return;

            switch( columnName )
            {
                case "Name":
                    // Formats as path:tag.attribute; a saved path Area1/Pump, tag Pressure and
                    // attribute Value give Area1/Pump:Pressure.Value.
                    currentCell.Value = string.Format( "{0}:{1}.{2}", source.Node.SavedHintPath, source.Tag, source.Attribute );
                    break;

                case "HistSettingsGroupName":
                    // This is the same lookup that group name sorting and filtering use, so the
                    // cell, the sort order and the filter agree.
                    currentCell.Value = HistoricalServiceHelperEx.GetSettingsGroupNameById( manager, new HistorySourceBuilder( source ) );
                    break;

                default:
                    ThrowNotSupportedProperty( columnName );
                    break;
            }
        }
    }
}
