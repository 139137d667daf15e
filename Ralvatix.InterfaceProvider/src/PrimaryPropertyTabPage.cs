/*
 * A property tab page whose caption and icon come from resources, holding a list of selected
 * objects.
 */
using System.Collections;
using TD.SandDock;
using Ralvatix.InterfaceProvider.Resources;
using Ralvatix.Tools;

namespace Ralvatix.InterfaceProvider {
	/// <summary>
	///	PrimaryPropertyTabPage
	/// </summary>
	[EditorSortIndex(0)]
	public class PrimaryPropertyTabPage:TabPage {
		ArrayList selectedObjects;

		// Constructor, Destructor
		public PrimaryPropertyTabPage():base() {
			selectedObjects=new ArrayList();
			this.Text = Strings.PROPERTY;
			this.TabImage = LR.GetIcon("Properties.ico").ToBitmap();
		}

		// Methods
		public void Add(object obj) {
			selectedObjects.Add(obj);
		}
		public void Remove(object obj) {
			selectedObjects.Remove(obj);
		}
		public void RemoveAll() { selectedObjects.Clear(); }

		/// <summary>
		/// The getter hands out the live list, so callers can change it directly. The setter
		/// replaces the list, and Add, Remove and RemoveAll then act on the new one.
		/// </summary>
		public ArrayList SelectedObjects {
			get { return selectedObjects; }
			set { selectedObjects=value; }
		}
	}
}
