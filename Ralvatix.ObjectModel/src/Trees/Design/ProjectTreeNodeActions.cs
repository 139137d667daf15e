/*
 * Controls the project's root node: its text follows the name of the project that is current at
 * Initialize, and its children come from the owning ObjectModelTreeBuilder.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.ViewControllers.Trees;


namespace Ralvatix.ObjectModel.Trees.Design
{
	public class ProjectTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		/// <summary>
		/// Null when no project existed at Initialize; Dispose then detaches nothing.
		/// </summary>
		private Project subscribedProject;

		#region Protected methods

		protected override void Initialize()
		{
			base.Initialize();
			Project project = Project.Instance;
			this.subscribedProject = project;

			if ( project != null )
			{
				project.NameChanged +=
					new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
			}
		}

		public override void Dispose()
		{
			// Detaches from the project that the handler was attached to in Initialize, even if
			// Project.Instance has changed since.
			Project project = this.subscribedProject;
			
			if ( project != null )
			{
				project.NameChanged -=
					new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
			}

			base.Dispose();
		}

		/// <summary>
		/// The owner must be an ObjectModelTreeBuilder or the cast throws.
		/// </summary>
		protected override void AddSubItems()
		{
            ((ObjectModelTreeBuilder)this.Owner).AddProjectSubItems();
		}

		#endregion
	}
}
