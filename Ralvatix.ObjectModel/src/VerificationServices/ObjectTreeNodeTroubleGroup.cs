using System;
using System.Globalization;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	/// <summary>
	/// Verification group which encapsules <see cref="ObjectTreeNode"/>
	/// items
	/// </summary>
	public class ObjectTreeNodeTroubleGroup :
		TroubleGroup
	{
		#region Non-public members

		/// <summary>
		/// The object tree node
		/// </summary>
		private readonly ObjectTreeNode m_node;

		#endregion

		#region Construcnstructors

		/// <summary>
		/// Constructors
		/// </summary>
		/// <param name="node">
		/// The node.
		/// </param>
		public ObjectTreeNodeTroubleGroup(ObjectTreeNode node)
			:
			base(node != null ? node.Id : Guid.Empty)
		{
			// A null node still reaches the base as Guid.Empty first, then throws here.
			Constraints.CheckNotNull(node, "node");
			m_node = node;
			// The group removes itself when its node is unregistered; Dispose detaches this
			// handler.
			m_node.Unregistered += OnUnregistered;
		}

		#endregion

		#region Overrides of TroubleGroup

		/// <summary>
		/// Returns name of the trouble group
		/// </summary>
		public override string Name
		{
			get
			{
				// Gives a name such as "Main.Folder.Pump", made of the project item name and the
				// node full name.
				return
					string.Format(
						CultureInfo.InvariantCulture, "{0}{1}{2}",
						m_node.ProjectItem.Name,
						'.',
						m_node.FullName);
			}
		}

		#endregion

		#region Overrides of VerificationItem

		/// <summary>
		/// Method disposes underlying object
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			m_node.Unregistered -= OnUnregistered;
		}

		#endregion

		#region Implementation of any iterfaces and inheritance

		#region Overrides of TroubleGroup

		/// <summary>
		/// Method is called when group should be re-verified
		/// </summary>
		public override void ReVerify()
		{
			//Сохранение кода редакторов скрипов перед проверкой
			Shell.Instance.EditorManager.SaveEditors();
			// verification
			VerificationManager.Instance.ReVerify(m_node);
		}

		#endregion

		#endregion
		#region Event handlers

		/// <summary>
		/// Данная трюблина относится к Разарегистрированному тэгу и ее
		/// необходимо удалить из верификации
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnUnregistered(object sender, EventArgs e)
		{
			// The whole group is removed from the manager, not single troubles.
			VerificationManager.Instance.TroubleGroups.Remove(this);
		}

		#endregion
	}
}
