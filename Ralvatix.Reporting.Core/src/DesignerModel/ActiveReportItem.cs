/*
 * Base for report items that carry an ActionDescriptor. The Action property records an undo
 * transaction and marks the item dirty, Clone deep-copies the action, and XML serialization writes
 * the action only when it holds a link.
 */
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.DesignerModel.ActionDescriptorEditor;
using Ralvatix.Reporting.Core.Resources;
using System.Drawing.Design;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public abstract class ActiveReportItem : ReportItem
	{
		#region Properties

		ActionDescriptor _Action;

		protected ActiveReportItem()
		{
			RegisterXmlSerializableMembers();
			_Action = new ActionDescriptor();
		}

		[Browsable(true)]
		[LCategory("Misc")]
		[LDisplayName("Action")]
		[LDescription("ActionDesc")]
		[Editor(typeof(ActionDescriptorDropDownEditor), typeof(UITypeEditor))]
		public ActionDescriptor Action
		{
			get { return _Action; }
			set
			{
				// Setting an equal value returns early, so it adds no undo entry and leaves
				// IsDirty unchanged.
				if (Equals(_Action, value))
					return;

				// The old value is captured before assignment. When CreateTransaction returns null
				// the change still applies, only without a commit.
				using (var t = PropertyCommand<ActionDescriptor>.CreateTransaction(UndoPolicy, Strings.ActionSet, this, "Action", _Action))
				{
					_Action = value;
					IsDirty = true;
					if (t != null)
						t.Commit();
				}
			}
		}
		#endregion

		public override object Clone()
		{
			ActiveReportItem clone = (ActiveReportItem)base.Clone();
			if (_Action != null)
				clone._Action = (ActionDescriptor)_Action.Clone();
			clone.RegisterXmlSerializableMembers();
			return clone;
		}

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<ActionDescriptor>(
				"Action",
//serialize Action property only if it's not empty
				delegate
				{
					// Only BookmarkLink and Hyperlink count here, so an action holding just a
					// drillthrough target is treated as empty and is not written.
					if (_Action == null || ((string.IsNullOrEmpty(_Action.BookmarkLink)) && (string.IsNullOrEmpty(_Action.Hyperlink))))
					{
						return null;
					}
					return _Action;
				},
				reader => _Action = XmlDeserializationUtils.DeserializeXmlSerializableMember<ActionDescriptor>(reader)
																										  ));
		}
	}
}
