namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// An object of the report model that knows whether it is edited in the designer.
	/// </summary>
	public interface IDesignMode
	{
		bool IsDesignMode { get; set; }
	}
}
