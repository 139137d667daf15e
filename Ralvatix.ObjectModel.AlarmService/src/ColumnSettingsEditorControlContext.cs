/*
 * Holds an editor's creation mode and derives from it whether the editor is in print setup or
 * event export setup.
 */
namespace Ralvatix.ObjectModel.AlarmService
{
    using  System.Windows.Forms;

    public class ColumnSettingsEditorControlContext
    {
        #region Properties
        public CreationModes CreationMode { get; set; }

        /// <summary>
        /// Printing and PrintAlarmLog both count as print setup.
        /// </summary>
        public bool IsPrintingSetupMode => CreationMode == CreationModes.Printing || CreationMode == CreationModes.PrintAlarmLog;
        public bool IsExportEventsSetupMode => CreationMode == CreationModes.Exporting;
        #endregion
    }
}
