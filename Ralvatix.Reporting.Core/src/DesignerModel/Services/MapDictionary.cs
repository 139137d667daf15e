using System.Collections.Generic;

namespace Ralvatix.Reporting.Core.DesignerModel.Services
{
	/// <summary>
	/// Map between the views of report items and their presenters.
	/// </summary>
	public class MapDictionary : Dictionary<IModelItemView, ModelItemPresenter>
	{
	}
}
