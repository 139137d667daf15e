/*
 * Declares an extension for a find-objects form. It supplies a title and icon and creates its
 * control, passes found objects to that control and applies changes made in it. It also provides a
 * find helper and optional help.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public interface IFindObjectsFormExtender : IDirtyState
	{
		String Title { get; }

		Icon Icon { get; }

		Control CreateExtenderControl();

		void SelectObjects(Control extenderControl, IEnumerable<Object> objects);

		void ApplyChanges(Control extenderControl);

		IFindHelper CreateFindHelper();

		Boolean HelpSupport { get; }

		void ShowHelp(Control window);
	}
}
