/*
 * Lets an object expose its owner, of type T, for reading and replacing.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
    public interface IOwnedObject<T>
    {
        T Owner
        {
            get;
            set;
        }
    }
}
