using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers.Trees;


namespace Ralvatix.ObjectModel.Trees.Design
{
	/// <summary>
	/// Tree node actions for the project root node; the project is read from Project.Instance.
	/// </summary>
	public class ProjectTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		#region Protected methods

		protected override void Initialize()
		{
			base.Initialize();
			// With no current project, no handler is attached, and Dispose then detaches nothing.
			Project project = Project.Instance;

			if ( project != null )
			{
				project.NameChanged +=
					new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
			}
		}

		public override void Dispose()
		{
			// Detaches from whatever project is current now; if Project.Instance has changed, the
			// handler on the first project stays attached.
			Project project = Project.Instance;
			
			if ( project != null )
			{
				project.NameChanged -=
					new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
			}

			base.Dispose();
		}

		protected override void AddSubItems()
		{
            ((ObjectModelTreeBuilder)this.Owner).AddProjectSubItems();
		}

		#endregion
	}
}
