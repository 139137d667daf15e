/*
 * Marks an undo command as the start or end of a table edit.
 */
namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public enum TableUndoCommandActionEnum
    {
        BeginEdit,
        EndEdit,
    }
}
