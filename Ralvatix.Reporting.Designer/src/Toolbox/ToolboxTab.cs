/*
 * Holds a toolbox tab's key, caption and item list. The constructor starts an empty list, and
 * ToolboxManager then adds the pointer item followed by the registered tools.
 */
using System.Drawing.Design;

namespace Ralvatix.Reporting.Designer.Toolbox
{
	public class ToolboxTab
	{
		private string itsName;
		private string itsDisplayName;
		private ToolboxItemCollection itsToolboxItemCollection;
		 
		 
		public ToolboxTab(string name,string displayName)  
		{
			this.itsName = name;
			this.itsDisplayName = displayName;
			this.itsToolboxItemCollection = new ToolboxItemCollection();
		}
		 
		public string Name 
		{
			get {  return itsName;}
			set { itsName = value; }
		}
		 
		public string DisplayName 
		{
			get {  return itsDisplayName;}
			set { itsDisplayName = value; }
		}

		public ToolboxItemCollection TabToolItems
		{
			get {return this.itsToolboxItemCollection;}
			// Setting this swaps the reference; the list is not copied.
			set { this.itsToolboxItemCollection = value;}
		}
	}
}
