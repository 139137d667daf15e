namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
    /// <summary>
    /// Marks the grid cells of ChangeTagNamesDialog that stay writable.
    /// </summary>
    internal interface IEditableCell
    {
    }
}
