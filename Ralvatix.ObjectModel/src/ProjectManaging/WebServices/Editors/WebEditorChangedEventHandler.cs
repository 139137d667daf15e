/*
 * Handler signature for web editor change events, called with a sender and event arguments.
 */
namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
	public delegate void WebEditorChangedEventHandler( object sender, WebEditorChangedEventArgs e );
}
