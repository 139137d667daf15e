namespace Ralvatix.SCADA.Core.Server
{
	/// <summary>
	/// Missing from the first commit: the service that <see cref="RemoteDesktopManager"/> stands for on
	/// a remote client. Its only implementer declares no members of it.
	/// </summary>
	public interface IDesktopManagerManager
	{
	}
}
