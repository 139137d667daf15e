namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
    /// <summary>
    /// Dialog that edits an object through its property sheets.
    /// </summary>
    public interface IEditorDialog
    {
        void Initialize();

        void SetEnableApplyAction(bool isEnable);

        void SetEnableHelpAction(bool isEnable);
    }
}
