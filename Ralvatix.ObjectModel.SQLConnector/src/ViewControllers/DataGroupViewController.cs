using System;
using System.Drawing;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.Design;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.ObjectModel.SQLConnector.ViewControllers
{
	/// <summary>
	/// DataGroupViewController class.
	/// </summary>
	internal class DataGroupViewController : TaggedObjectViewController
	{
		/// <summary>
		/// Represents the <b>Edit</b> command.
		/// </summary>
		public static readonly Guid EditVerbId = new Guid("{8D6FC6E3-CDBC-4198-A491-AFEF8F29F5DF}");

		/// <summary>
		/// Stored only to feed DefaultSmallIconIndex at prototype setup.
		/// </summary>
		int m_connectorIconId;

		#region NodeViewController Implementation

		/// <summary>
		/// Gets an index of the icon entry inside <see cref="ViewController.SmallIcons"/> or <b>-1</b> value if the icon is not defined.
		/// </summary>
		/// <value>
		/// Icon index.
		/// </value>
		/// <exclude />
		public override int SmallIconIndex
		{
			get { return DefaultSmallIconIndex; }
		}

		/// <summary>
		/// Gets a command identifier that is considered a default for a <b>ViewController</b>.
		/// </summary>
		/// <remarks>
		/// For example this command will be activated while a node is double clicking. This works just from a tree node.
		/// </remarks>
		/// <exclude />
		public override Guid DefaultVerb
		{
			// return default view controller verb
			get { return EditVerbId; }
		}

		/// <summary>
		/// Implements <b>ViewController</b> initialization to a prototype behaviour.
		/// </summary>
		protected override void InitializePrototype()
		{
			// Registered once per prototype; clones call Initialize and reuse this registration.
			m_connectorIconId = RegisterSmallIcon(LR.GetIcon("PrimitiveTable.ico"));
			DefaultSmallIconIndex = m_connectorIconId;

			// add new command
			OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit, Strings.Edit_DataGroup_desc));
		}

		/// <summary>
		/// Gets a value indicating whether the command is enabled.
		/// </summary>
		/// <exclude />
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id == EditVerbId)
			{
				// Editing is blocked on read-only model items; copy to buffer is never allowed for
				// data groups.
				return (!IsModelItemReadOnly);
			}

			if (verb.Id == CopyToBufferVerbId)
			{
				return false;
			}

			return base.IsVerbEnabledImpl(verb);
		}

		/// <summary>
		/// Implements <see cref="ICloneable.Clone"/> method.
		/// </summary>
		/// <returns>Clone.</returns>
		protected override object CloneImpl()
		{
			// get new object instance
			DataGroupViewController newObject = (DataGroupViewController)base.CloneImpl();
			// create it in circumstances of new model
			if (newObject.ModelItem != null)
			{
				// A clone attached to a model item must be initialized so it resolves its own
				// DataGroup instead of the prototype's.
				newObject.Initialize();
			}

			// return new object
			return newObject;
		}

		/// <summary>
		/// Do some Commands. 
		/// </summary>
		/// <exclude />
		protected override void DoVerbImpl(Guid verbId)
		{
			// edit command
			if (verbId == EditVerbId)
			{
				DoEditVerb();
				return;
			}

			// default handling
			base.DoVerbImpl(verbId);
		}

		#endregion NodeViewController Implementation

		/// <summary>
		/// Gets a active <see cref="DataGroup"/> object.
		/// </summary>
		public DataGroup DataGroup
		{
			// Assumes ModelItem is a tagged tree node holding a DataGroup; any other item throws
			// an InvalidCastException.
			get { return (DataGroup) ((ITaggedObjectTreeNode) ModelItem).StoredObject; }
		}

		#region Private Members

		private void DoEditVerb()
		{
			using (AddNewDataGroupFrom dataGroupForm = new AddNewDataGroupFrom(DataGroup))
			{
				// Anything but OK, including closing the window, rolls back the edits made in the
				// form.
				if (dataGroupForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					dataGroupForm.CancelCurrentEdit();
				}
			}
		}

		#endregion
	}
}
