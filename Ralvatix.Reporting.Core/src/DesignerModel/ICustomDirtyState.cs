using Ralvatix.Tools;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// A dirty state that is reset once the changes are stored.
	/// </summary>
	public interface ICustomDirtyState : IDirtyState
	{
		void ResetDirty();
	}
}
