using System;
using System.Windows.Forms;

namespace Ralvatix.InterfaceProvider.Interfaces {
using Ralvatix.InterfaceProvider.Interfaces;

	/// <summary>
	/// Provides methods and properties for manipulating the Property Window view.
	/// </summary>
	public interface IPropertyWindow {
		/// <summary>
		/// Occurs when the selected object in the property grid view has changed.
		/// </summary>
		event System.EventHandler SelectedObjectChanged;

		/// <summary>
		/// An object was put in the window; sender is the object.
		/// </summary>
		event System.EventHandler AddObjectInvoked;

	    /// <summary>
	    /// Displays the Properties window.
	    /// </summary>
	    /// <param name="show">If true, shows the Properties window. If false, hides the Properties window.</param>
	    void ShowWindow(bool show);

		/// <summary>
		/// The flag says whether the property-changed handler is hooked up for the displayed
		/// object.
		/// </summary>
		void DisplayProperty(object obj, bool usePropertyChangedHandler);

		/// <summary>
		/// Gets or sets the PropertyGrid control associated with the Properties window.
		/// </summary>
		PropertyGrid PropertyGrid
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Properties window should be frozen.
		/// </summary>
		bool Frozen
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether the Properties window is displayed.
		/// </summary>
		bool Displayed
		{
			get;
		}
		
		/// <summary>
		/// Tab types are registered per object type and can be excluded per object type; Commit
		/// applies pending edits.
		/// </summary>
		bool RegisterTabType( System.Type obj, System.Type tabType );
		void ExcludeTabType(System.Type objectType, System.Type tabType);
		void Commit();
	}
}
