/*
 * Change notification for tag attributes, offered both as a delegate and as a callback interface
 * with the same arguments; IAttributeChangedCallback2 adds an overload that also passes a cookie
 * object.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.TreeWalking;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel
{
  public delegate void AttributeChangedEventHandler( ITaggedObjectDataAccess sender, string tag, string attribute );
 
  public interface IAttributeChangedCallback
  {
    void OnAttributeChanged( ITaggedObjectDataAccess sender, string tag, string attribute );
  }
 
  public interface IAttributeChangedCallback2 : IAttributeChangedCallback
  {
    void OnAttributeChanged( ITaggedObjectDataAccess sender, string tag, string attribute, object cookie );
  }
}
