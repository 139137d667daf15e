/*
 * View controller for an SQL tag descriptor. It hides name editing, disables Delete and registers
 * the SQL tag icon after the base prototype setup.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.SQLConnector.Design;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.SQLConnector.ViewControllers
{
	/// <summary>
	/// SQLTagDescriptorViewController class.
	/// </summary>
	internal class SQLTagDescriptorViewController : TagDescriptorViewController
	{
		/// <exclude />
		public override bool IsNameEditable
		{
			get { return false; }
		}

		/// <exclude />
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Delete is always disabled; every other verb keeps the base rule.
			if (verb.Id == DeleteVerbId)
			{
				return false;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		/// <exclude />
		protected override void InitializePrototype()
		{
			base.InitializePrototype();
			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("SQLTagDescriptor.ico"));
		}

		/// <exclude />
		public override string Name
		{
			set
			{
				// Setting the current name is a no-op.
				if (Name.Equals(value))
				{
					return;
				}

				// "System" returns silently; any other new value, null included, goes to the
				// read-only check with true, and nothing here stores it.
				if (value != "System")
				{
					Constraints.CheckNotIsReadOnly(true, "Name");
				}
			}
		}
	}
}
