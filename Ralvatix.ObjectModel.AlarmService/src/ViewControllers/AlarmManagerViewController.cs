using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Design;
using Ralvatix.ObjectModel.AlarmService.FileExport.Design;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// The alarm manager of a project item in the project tree. The manager is a service of its
	/// item, so it can be neither deleted nor copied. Its default verb (a double click, or the Fix
	/// of an events-dictionary trouble) edits the manager's dictionaries; its child items are the
	/// entries of the events, types, severities and groups dictionaries, shown read-only.
	/// </summary>
	internal class AlarmManagerViewController : ViewController, IChildItemsProvider
	{
		public static readonly Guid EditVerbId = new Guid("{7B0C5E2A-4D3F-4A8B-9C61-2F5E8D1A3B47}");

		public AlarmManager AlarmManager
		{
			get{ return (AlarmManager)ModelItem; }
		}

		public override string Name
		{
			set{}
			get{ return Strings.AlarmManager; }
		}

		public override Guid DefaultVerb
		{
			get { return EditVerbId; }
		}

		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			if ( verb == null )
				throw new ArgumentNullException( "verb", Strings.ArgumentNull );
			if (verb.Id == ViewController.CopyToBufferVerbId || verb.Id == ViewController.DeleteVerbId)
				return false;
			return base.IsVerbEnabledImpl (verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EditVerbId)
				DoEditVerb();
			else
				base.DoVerbImpl(verbId);
		}

		protected override void InitializePrototype()
		{
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon("EventsWindow.ico") );
		}

		#region IChildItemsProvider

		public IList<Filter> GetSupportedChildItems()
		{
			return new List<Filter> { new DictionaryEventFilter(), new EventTypeFilter(), new EventSeverityFilter(), new EventGroupsFilter() };
		}

		/// <summary>
		/// The entries as they stand when asked: the dictionaries raise no change events, and an
		/// edit replaces the whole dictionary.
		/// </summary>
		public IList GetChildItems(Filter filter)
		{
			AlarmManager manager = AlarmManager;
			if (filter is DictionaryEventFilter)
				return new List<object>(manager.EventsDictionary.Events.Values);
			if (filter is EventTypeFilter)
				return new List<object>(manager.TypesDictionary.Types.Values);
			if (filter is EventSeverityFilter)
				return new List<object>(manager.SeverityDictionary.Severites.Values);
			if (filter is EventGroupsFilter)
				return new List<object>(manager.GroupsDictionary.EventGroups.Values);
			return null;
		}

		public void ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
		{
		}

		public Guid GetNewCommandVerbId(Filter filter)
		{
			return Guid.Empty;
		}

		#endregion

		/// <summary>
		/// The dictionaries' pages and the events' file export settings in one dialog; what they apply goes through the manager's undo
		/// policy as one undo step.
		/// </summary>
		private void DoEditVerb()
		{
			AlarmManager manager = AlarmManager;
			using (var propSheetDlg = new PropertySheetsDialog(manager.IsReadOnly))
			{
				propSheetDlg.Text = Strings.AlarmManager;
				propSheetDlg.UndoPolicy = manager.UndoPolicy;
				propSheetDlg.UndoMessage = Strings.AlarmManagerDictionariesChanged;
				propSheetDlg.ShowInTaskbar = false;
				var dictionaries = new AlarmManagerDictionaries(manager);
				propSheetDlg.PropertySheetContainerControl.PropertySheets.Add(new GroupsDictionaryEditor(dictionaries, manager), Strings.GroupsDictionary, LR.GetIcon("GroupBalans.ico"));
				propSheetDlg.PropertySheetContainerControl.PropertySheets.Add(new FileExportSettingsEditor(manager), Strings.FileExportSettingsEditor, LR.GetIcon("Excel.ico"));
				propSheetDlg.ShowDialog();
			}
		}
    }
}
