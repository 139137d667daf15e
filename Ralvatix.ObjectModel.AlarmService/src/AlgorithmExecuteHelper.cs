/*
 * Opens the event protocol and alarm log views, either as standalone windows handed to their
 * singleton forms or as document tabs hosted by the shell. The tab methods look up a shell window
 * by a fixed tab id and reuse the control it hosts, pointing that control at the given manager. If
 * no such window exists, they create the control, register it with the shell, and hook a close
 * handler and a design-mode handler. On close, the hosted control saves its state and is disposed
 * here. When the bound project item enters design mode, both tabs are closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using System.ComponentModel;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog;
using Ralvatix.ObjectModel.ProjectManaging;
using AlgorithmEventsProtocol = Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol.AlgorithmEventsProtocol;
using AlgorithmAlarmLog = Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog.AlgorithmAlarmLog;

namespace Ralvatix.ObjectModel.AlarmService
{

	internal class AlgorithmExecuteHelper : IAlgorithmHelper
	{
		#region IAlgorithmHelper Members

		public Control OpenWindow(IAlarmManager manager)
		{
			return EventsViewForm.Instance.OpenWindow(manager);
		}

		/// <summary>
		/// Открывает окно отображения архивных событий.
		/// </summary>
		/// <param name="filterInfos">Информация о фильтрах.</param>
		/// <param name="unification">Объединять события тревожного оборудования и компьютера.</param>
		/// <param name="parameters">Дополнительные параметры.</param>
		/// <param name="provider">Провайдрер времени и перерыва.</param>
		public Control OpenWindow(IAlarmManager manager, List<FilterInfo> filterInfos,
			bool unification, List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider)
		{
			return EventsViewForm.Instance.OpenWindow(manager, filterInfos, unification, parameters, provider);
		}

		/// <summary>
		/// Открытие окна событий с заданным скриптовым клиентом.
		/// </summary>
		public Control OpenWindow(IAlarmManager manager, IScriptModuleClient client, List<FilterInfo> filterInfos,
			bool unification, List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider)
		{
			return EventsViewForm.Instance.OpenWindow(manager, client, filterInfos, unification, parameters, provider);
		}

		/// <summary>
		/// Открывает вкладку с окном архивных событий.
		/// </summary>
		public Control OpenTab(IAlarmManager manager)
		{
			return OpenTab(manager, null, true, null, null);
		}

		/// <summary>
		/// Открывает вкладку с окном архивных событий.
		/// </summary>
		/// <param name="filterInfos">Информация о фильтрах.</param>
		/// <param name="unification">Объединять события тревожного оборудования и компьютера.</param>
		/// <param name="parameters">Дополнительные параметры.</param>
		/// <param name="provider">Провайдрер времени и перерыва.</param>
		public Control OpenTab(IAlarmManager manager, List<FilterInfo> filterInfos,
			bool unification, List<FilterParametersInfo> parameters, IDataSourcesAndParametersRuntimeProvider provider)
		{
			// The tab is keyed by a single fixed id, so there is at most one events tab; a second
			// call reuses it and retargets it to the new manager.
			IWnd wnd = Shell.Instance.GetWnd(AlgorithmEventsProtocol.TabId);
		    EventsWindow win;
			if (wnd != null)
			{
				// Assumes the first child of the hosted control is the EventsWindow built in the
				// else branch; any other control makes this cast throw.
				win = (EventsWindow)wnd.Control.Controls[0];
				win.AlarmManager = manager;
				// The manager must be a ProjectItemBoundObject or the cast throws; the title
				// becomes the project item name, a dot and the protocol caption.
				wnd.Text = ((ProjectItemBoundObject)manager).ProjectItem.Name + "." + Strings.EventsProtocol;
				wnd.Activate();
			}
			else
			{
				win = new EventsWindow(manager);
				WindowInfo w = new WindowInfo();
				win.Dock = DockStyle.Fill;
				w.Control = win;
				w.Cookie = AlgorithmEventsProtocol.TabId;
				// The shell does not dispose the control; WndClosed does that after saving the
				// window state.
				w.DoNotDisposeControl = true;
				w.DockState = DockState.Document;
				w.WindowType = WindowType.Document;
				w.Icon = LR.GetIcon("EventsWindow.ico").ToBitmap();
				IWnd wnd2 = Shell.Instance.CreateWnd(w);
			    // The Closed handler is attached only when the shell returns a window. Removing
			    // DesignModeChanged before adding it leaves one subscription per project item,
			    // however often the tab is created.
			    if (wnd2 != null)
			    {
			        wnd2.Closed += WndClosed;
			    }
			    ((ProjectItemBoundObject)manager).ProjectItem.DesignModeChanged -= DesignModeChanged;
			    ((ProjectItemBoundObject)manager).ProjectItem.DesignModeChanged += DesignModeChanged;
			}
			// Runs on both the reuse and the create path, so reopening the tab always reapplies
			// the given filters.
			win.ConfigureFilters(filterInfos, unification, parameters, provider);
			return win;
		}

		/// <summary>
		/// Открывает окно журнала тревог.
		/// </summary>
		public Control OpenAlarmLogWindow(IAlarmManager manager)
		{
			return AlarmLogFormEx.Instance.OpenWindow(manager);
		}

		/// <summary>
		/// Открывает окно журнала тревог с заданным скриптовым клиентом.
		/// </summary>
		public Control OpenAlarmLogWindow(IAlarmManager manager, IScriptModuleClient client)
		{
			return AlarmLogFormEx.Instance.OpenWindow(manager, client);
		}

		/// <summary>
		/// Открывает вкладку с окном журнала тревог.
		/// </summary>
		public Control OpenAlarmLogTab(IAlarmManager manager)
		{
			// Follows the same pattern as OpenTab with its own fixed tab id, but applies no filter
			// configuration.
			IWnd wnd = Shell.Instance.GetWnd(AlgorithmAlarmLog.TabId);

			AlarmLogWindow win;
			if (wnd != null)
			{
				win = (AlarmLogWindow)wnd.Control.Controls[0];
				win.AlarmManager = manager;
				wnd.Text = ((ProjectItemBoundObject)manager).ProjectItem.Name + "." + Strings.AlarmLogName;
				wnd.Activate();
			}
			else
			{
				win = new AlarmLogWindow(manager);
				WindowInfo w = new WindowInfo();
				win.Dock = DockStyle.Fill;
				w.Control = win;
				w.Cookie = AlgorithmAlarmLog.TabId;
				w.DoNotDisposeControl = true;
				w.DockState = DockState.Document;
				w.WindowType = WindowType.Document;
				w.Icon = LR.GetIcon("ActiveAlarm.ico").ToBitmap();
				IWnd wnd2 = Shell.Instance.CreateWnd(w);
                if (wnd2 != null)
                {
                    wnd2.Closed += WndClosed;
                }
                ((ProjectItemBoundObject)manager).ProjectItem.DesignModeChanged -= DesignModeChanged;
                ((ProjectItemBoundObject)manager).ProjectItem.DesignModeChanged += DesignModeChanged;
			}
			return win;
		}

		/// <summary>
		/// Acts only when the sender is an IWnd whose control has children, and treats the first
		/// child as the hosted view.
		/// </summary>
		private static void WndClosed(object sender, EventArgs e)
		{
			IWnd wnd = sender as IWnd;
			if (wnd != null && wnd.Control != null && wnd.Control.Controls.Count > 0)
			{
                Control win = wnd.Control.Controls[0];
				if (win is EventsWindow)
					((EventsWindow)win).SaveState();

                if (win is AlarmLogWindow)
                    ((AlarmLogWindow)win).SaveState();
				
				// The handler is detached before the view is disposed, because the shell sets
				// DoNotDisposeControl and does not dispose it itself.
				wnd.Closed -= WndClosed;
				win.Dispose();
			}
		}


		/// <summary>
		/// Shared by both tab kinds. Whichever project item switches into design mode, the method
		/// closes any open events tab and alarm log tab by their fixed ids. The sender must be an
		/// IProjectItem or the cast throws.
		/// </summary>
		private static void DesignModeChanged(object sender, PropertyChangedEventArgs e)
		{
			IProjectItem projectItem = (IProjectItem)sender;
			if (projectItem.IsDesignMode)
			{
				IWnd wnd = Shell.Instance.GetWnd(AlgorithmEventsProtocol.TabId);
				if (wnd != null)
				{
					wnd.Close();
				}

                IWnd wnd2 = Shell.Instance.GetWnd(AlgorithmAlarmLog.TabId);
                if (wnd2 != null)
                {
                    wnd2.Close();
                }
			}
		}
		#endregion
	}
}
