using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;



namespace Ralvatix.ObjectModel.Trees.Design
{
	/// <summary>
	/// Tree node actions for a project item; nodes are kept in the project's item order.
	/// </summary>
	public class ProjectItemTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		#region Public methods

		private IProjectItem ProjectItem
		{
			get
			{
				return (IProjectItem)Item;
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			this.ProjectItem.NameChanged +=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
		}

		public override void Dispose()
		{
			this.ProjectItem.NameChanged -=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );

			base.Dispose();
		}

		/// <summary>
		/// Child nodes are filled in by the owning builder, which must be an
		/// ObjectModelTreeBuilder.
		/// </summary>
		protected override void AddSubItems()
		{
			((ObjectModelTreeBuilder)this.Owner).AddProjectItemSubItems( this.ProjectItem );
		}

		/// <summary>
		/// </summary>
		/// <param name="node"></param>
		/// <param name="parentNodes"></param>
		/// <returns>New node added to the tree</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when
		/// the <paramref name="parentNodes"/> is null.</exception>
		protected override TreeNode AddToTree( 
            TreeNode node, 
            TreeNodeCollection parentNodes )
		{
			if ( parentNodes == null )
			{
				throw new ArgumentNullException("parentNodes", Strings.ArgumentNull );
			}

            Project project = Project.Instance;

            // Copies the items into an array so the index lookup walks one fixed list.
            IProjectItem[] projectItems = project.ProjectItems.ToArray();

            for (int i = 0; i < projectItems.Length; i++)
            {
                if (projectItems[i] == this.Item)
                {
                    // The item's position in the project becomes its node position, at most the
                    // end of the shown nodes (items of the other kind are not shown here); Mono's
                    // Insert does not clamp the index as the framework's does.
                    parentNodes.Insert(Math.Min(i, parentNodes.Count), node);
                    break;
                }
            }

			return node;
		}



		#endregion
	}
}
