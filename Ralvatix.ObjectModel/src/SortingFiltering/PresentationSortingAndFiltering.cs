/*
 * Compares presentations for sorting, by full name in one class and by short name in the other.
 * Each casts both arguments to Presentation and hands the two strings to the base text comparison,
 * which then sets the direction and the string rules.
 */
using System;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.PresentationManaging;
using System.Drawing;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	[Serializable]
	public class PresentationFullNameSortingAction: TextSortingAction
	{
		public override Icon Icon
		{
			get { return LR.GetIcon("EditMask.ico"); }
		}

		public override string ActionName
		{
			get { return Strings.FullNameSortingAction; }
		}

		public override int Compare(object x, object y)
		{
			Presentation presentation1 = x as Presentation;
			Presentation presentation2 = y as Presentation;
			// Anything that is not a Presentation counts as missing and sorts first: both missing
			// gives 0, only x missing gives -1, and only y missing gives 1.
			if ((presentation1 == null) && (presentation2 == null)) return 0;
			if (presentation1 == null) return -1;
			if (presentation2 == null) return 1;

			return base.Compare(presentation1.FullName, presentation2.FullName);
		}
	}

	[Serializable]
	public class PresentationNameSortingAction : TextSortingAction
	{
		public override Icon Icon
		{
			get { return LR.GetIcon("EditMask.ico"); }
		}

		public override int Compare(object x, object y)
		{
			Presentation presentation1 = x as Presentation;
			Presentation presentation2 = y as Presentation;
			if ((presentation1 == null) && (presentation2 == null)) return 0;
			if (presentation1 == null) return -1;
			if (presentation2 == null) return 1;

			return base.Compare(presentation1.Name, presentation2.Name);
		}
	}
}
