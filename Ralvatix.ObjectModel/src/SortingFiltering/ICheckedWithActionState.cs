namespace Ralvatix.ObjectModel.SortingFiltering
{
	/// <summary>
	/// A sorting or filtering action that can be switched on and off and that sorts or filters for
	/// one of two states (e.g. valid or broken link); edited by ActionEnabledCheckedControl.
	/// </summary>
	public interface ICheckedWithActionState : IChecked, IActionState
	{
	}
}
