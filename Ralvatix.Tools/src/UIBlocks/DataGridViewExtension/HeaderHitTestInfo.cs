/*
 * Carries the button found by the header handler's hit test.
 */
namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public sealed class HeaderHitTestInfo
    {
        public HeaderHitTestInfo(DataGridViewHeaderCellButton button)
        {            
            Button = button;
        }        

        public DataGridViewHeaderCellButton Button { get; private set; }        
    }
}
