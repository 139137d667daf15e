/*
 * Exposes a group command, with its icon and tooltip, that opens the attribute fill form for a
 * whole selection of tag descriptors at once.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using System.Drawing;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.GroupCommands
{
	internal sealed class AttributesFillingGroupCommand : IGroupAction
	{
		#region IGroupAction Members

		public Icon Icon
		{
			get { return LR.GetIcon("EditTagAttributes.ico"); }
		}

		public string ToolTip
		{
			get{ return Strings.AttributesGroupFilling; }
		}
		
		public void DoAction( IList objects )
		{
			// Cast throws InvalidCastException if any selected item is not a
			// TagDescriptorViewController.
			IEnumerable<TagDescriptorViewController> tags = objects.Cast<TagDescriptorViewController>();
			AttributesFillForm.EditTagDescriptors( tags );
		}

		#endregion
	}
}
