using System;

namespace Ralvatix.Tools.ViewControllers
{
	/// <summary>
	/// Missing from the first commit: names the model type a view controller class is written for
	/// (<c>[ViewController(typeof(X))]</c>). The controller is still registered with
	/// <see cref="ViewController.RegisterPrototype"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class ViewControllerAttribute : Attribute
	{
		public ViewControllerAttribute(Type modelItemType)
		{
			ModelItemType = modelItemType;
		}

		public Type ModelItemType { get; private set; }
	}
}
