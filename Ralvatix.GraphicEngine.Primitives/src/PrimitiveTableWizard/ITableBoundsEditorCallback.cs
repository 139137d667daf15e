/*
 * Callback through which a table bounds editor obtains the current TableBoundsState.
 */
namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    public interface ITableBoundsEditorCallback
    {
        TableBoundsState GetTableBoundsState();
    }
}
