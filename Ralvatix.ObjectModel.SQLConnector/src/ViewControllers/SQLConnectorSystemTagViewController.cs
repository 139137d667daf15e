/*
 * View controller for a read-only SQL system tag. It hides name editing, disables Delete,
 * registers its own icon and exposes the model item cast to SQLSystemTagDescriptor.
 */
using System;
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
	/// SQLConnectorSystemTagViewController class.
	/// </summary>
	internal class SQLConnectorSystemTagViewController : TagDescriptorViewController
    {
		/// <exclude />
		public override bool IsNameEditable
		{ 
			get { return false; }
		}

		/// <exclude />
		public override int SmallIconIndex
		{
			get { return DefaultSmallIconIndex; }
		}

		/// <exclude />
		public SQLSystemTagDescriptor SQLSystemTagDescriptor
		{
			// The cast throws if the model item is not a SQLSystemTagDescriptor.
			get { return (SQLSystemTagDescriptor) ModelItem; }
		}

		/// <exclude />
		protected override bool IsVerbEnabledImpl(Verb verb)
		{ 
			// Deletion is always disabled for this tag; other verbs fall through to the base
			// rules.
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
			// The base prototype setup runs first, then the system tag icon replaces the default
			// icon index.
			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("SQLSystemTagDescriptor.ico"));
		}

		/// <exclude />
		public override string Name
		{
			set
			{
				// Setting the current name returns without any check.
				if (Name.Equals(value))
				{
					return;
				}

				// A differing "System" neither changes the name nor is checked; any other
				// differing value, including null, goes to the read-only check with true.
				if (value != "System")
				{
					Constraints.CheckNotIsReadOnly(true, "Name");
				}
			}
		}
	}
}
