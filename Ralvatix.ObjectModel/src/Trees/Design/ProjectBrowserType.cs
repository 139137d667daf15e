/*
 * Enumerates the source that items are peeked from, and whether a project browser views or edits.
 */
using System.ComponentModel;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public enum PeekStyle
	{
		PeekFromProject,
		PeekFromLibrary,
		PeekBoth
	}

	public enum ProjectBrowserType
	{
		Viewer,
		Editor
	}
}
