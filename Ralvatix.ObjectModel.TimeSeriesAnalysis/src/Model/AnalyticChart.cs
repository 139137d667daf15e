/*
 * Holds a trend chart's named settings groups, its size and its runtime flag, and tracks which
 * group is active by name. Changes to the active group, width, height and runtime flag go through
 * UndoHelper, mark the chart dirty and raise change events. Entering or leaving design mode, or
 * switching groups at runtime, stops and starts group scripts and the runtime data provider.
 * Binding groups and the data provider are built lazily from Owner, so Owner must be set before
 * they are first read. Serialization writes the groups, the active name, the runtime flag and the
 * size, and OnDeserialization then re-attaches each group to this chart.
 */
using System.Drawing;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections;
using System;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	/// <summary>
	/// Представляет собой график тренда
	/// </summary>
	[Serializable]
	public sealed class AnalyticChart: ISerializable, IDeserializationCallback, ITrendQueryState, IServiceProvider, IReadOnlyState, IDirtyState, ICloneable, Ralvatix.Tools.TreeWalking.IVisitable, IDataSourcesAndParametersRuntimeProvider
	{
		#region Fields
		
		private int _width;
		private int _height;
		private bool _isDirty = false;
		private string _activeSettingsGroupName;
		private DataSourcesAndParametersRuntimeProvider _dataProvider;
		[OptionalField]
		private Color _backColor;
		[NonSerialized]
		private BindingGroupCollection _bindingGroups;
		/// <summary>
		/// Признак того, что исторический график установлен в режим выполнения и клиентом был отправлен запрос на одиночные данные
		/// </summary>
		private bool _isRuntimeChanged = true;
		private IChartPresentation _owner = null;
		#endregion Fields
		
		#region Constructors
		/// <summary>
		/// Конструктор
		/// </summary>
		public AnalyticChart()
		{
			// A new chart always starts with one default group, made active, and a size of 800 by
			// 600. Clearing IsDirty at the end resets only the chart's own flag; the getter still
			// reports the collection's flag.
			SettingsGroups =
				new SettingsGroupCollection(this, new List<SettingsGroup>());
			var defaultSettings = new SettingsGroup(SettingsGroup.DefaultName, this);
			SettingsGroups.Add(defaultSettings);
			_activeSettingsGroupName = defaultSettings.Name;
			_width = 800;
			_height = 600;
			_bindingGroups = new BindingGroupCollection(this, new List<BindingGroup>());
			IsDirty = false;
		}

		/// <summary>
		/// Привязки
		/// </summary>
		[Browsable(false)]
		public BindingGroupCollection BindingGroups
		{
			get
			{
				// After deserialization or ResetBingingGroupsChanges the field is null, so the
				// next read rebuilds the collection from Owner.BindingGroups; a null Owner at that
				// point would fail.
				return _bindingGroups
					??
					(_bindingGroups = new BindingGroupCollection(this, Owner.BindingGroups));
			}
		}


		/// <summary>
		/// Конструктор для сериализации
		/// </summary>
		public AnalyticChart(SerializationInfo info, StreamingContext context)
		{		
			Constraints.ParameterNotNull(info, "info");
			// Field initializers still run here, so _isRuntimeChanged stays true when the stream
			// has no RuntimeChanged value, and _bindingGroups stays null until first read.
			SettingsGroups = new SettingsGroupCollection(this, (List<SettingsGroup>)info.GetValue("SettingsGroups", typeof(List<SettingsGroup>)));
			_activeSettingsGroupName = (string)info.GetValue("ActiveSettingsGroupName", typeof(string));

			if (SerializationUtilities.IsValueExists("RuntimeChanged", info))
			{
				_isRuntimeChanged = info.GetBoolean("RuntimeChanged");
			}
			// Missing size values fall back to the same 800 by 600 that the default constructor
			// uses.
			_width = SerializationUtilities.IsValueExists("ChartWidth", info) ?
				info.GetInt32("ChartWidth") : 800;
			_height = SerializationUtilities.IsValueExists("ChartHeight", info) ?
				info.GetInt32("ChartHeight") : 600;
		}

		#endregion Constructors

		#region Properties
		/// <summary>
		/// Режим разработки. Данное свойство не сериализуется.
		/// </summary>
		[Browsable(false)]
		public bool DesignMode
		{
			// With no owner the chart counts as being in design mode.
			get { return (_owner == null) || _owner.IsDesignMode; }
		}

		/// <summary>
		/// Владелец данного объекта. 
		/// </summary>
		public IChartPresentation Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}

		/// <summary>
		/// Признак того, что исторический график установлен в режим выполнения и клиентом был отправлен запрос на одиночные данные
		/// </summary>
		public bool IsRuntimeChanged
		{
			get
			{
				return _isRuntimeChanged;
			}
			set
			{
				if (value == _isRuntimeChanged)
					return;
				// UndoHelper records the old and new flag and applies the new value through the
				// lambda.
				UndoHelper.SetUndoProperty("IsRuntimeChanged", Strings.RuntimeChangedFlag, this, _isRuntimeChanged, value,
				newValue =>
				{
					_isRuntimeChanged = newValue;
				}
				);
				IsDirty = true;
			}
		}

		#region Public

		[LCategory("Category_ViewProperties")]
		[LDisplayName("SettingsGroups_Name")]
		[LDescription("SettingsGroups_Name")]
		public SettingsGroupCollection SettingsGroups { get; private set; }

		public SettingsGroup ActiveSettingsGroup
		{
			// Array.Find returns null when no group has the stored name, so callers may get null
			// here.
			get {return GetActiveSettingsGroup(ActiveSettingsGroupName);	}
			set
			{
				Constraints.ParameterNotNull(value, "ActiveSettingsGroup");
				
				// The order matters: old scripts stop before ChangingSelectedSettingsGroup, the
				// name switches through undo, ChangedSelectedSettingsGroup fires, and only then do
				// the new group's scripts start. Scripts run only outside design mode.
				var oldActiveSettingsGroup = ActiveSettingsGroup;
				if (oldActiveSettingsGroup == value)
				{
					return;
				}
				if (!DesignMode) oldActiveSettingsGroup.StopScripts();
				NotifyChangingSelectedSettingsGroup();

				UndoHelper.SetUndoProperty(
				"ActiveSettingsGroup", Strings.ActiveSettingsGroup, this, oldActiveSettingsGroup, value,
				newValue =>
				{
					// Only the name is stored, so the active group is always looked up from the
					// collection rather than held as a reference.
					ActiveSettingsGroupName = newValue.Name;
				});
				NotifyChangedSelectedSettingsGroup();
				if (!DesignMode) value.StartScripts();
			}
		}
		#endregion

		#region Internal

		#region ActiveSettingsGroup
		/// <summary>
		/// Имя активной группы, для сериализации
		/// </summary>
		private string ActiveSettingsGroupName
		{
			get
			{
				return _activeSettingsGroupName;
			}
			set
			{
				if (_activeSettingsGroupName == value)
				{
					return;
				}

				_activeSettingsGroupName = value;
				IsDirty = true;
			}
		}

		#endregion

		#region Width

		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (_width == value)
				{
					return;
				} 

				// Records an undo entry with the old and new width; the lambda applies whichever
				// value undo or redo supplies.
				UndoHelper.SetUndoProperty(
					"Width",
					Strings.ChartWidth,
					this,
					_width,
					value,
					newValue =>
					{
						// The lambda assigns its argument, so undo restores the old width.
						_width = newValue;
					});

				IsDirty = true;
				// The event fires after the field is set, so handlers read the new Width.
				NotifyChangedSize();
			}
		}

		#endregion Width

		#region Height
		public int Height
		{
			get
			{ 
				return _height;
			}

			set
			{
				if (_height == value)
				{
					return;
				}

				UndoHelper.SetUndoProperty(
					"Height",
					Strings.ChartHeight,
					this,
					_height,
					value,
					newValue =>
					{
						_height = newValue;
					});

				IsDirty = true;
				NotifyChangedSize();
			}
		}
		#endregion Height

		#endregion
		#endregion Properties

		[field: NonSerialized]
		public event EventHandler ChangedSelectedSettingsGroup;
		[field: NonSerialized]
		public event EventHandler ChangingSelectedSettingsGroup;

		[field: NonSerialized]
		public event EventHandler ChangedSize;

		#region ICloneable Members

		public object Clone()
		{
			// MemberwiseClone is shallow, so the clone shares the data provider and binding group
			// references with the original. The three handlers are cleared so the original's
			// subscribers are not called for the clone.
			var clone = (AnalyticChart)MemberwiseClone();

			clone.ChangedSelectedSettingsGroup = null;
			clone.ChangingSelectedSettingsGroup = null;
			clone.IsReadOnlyChanged = null;

			// Each group is cloned and re-owned so that edits to the clone's groups do not reach
			// the original.
			var settings = new List<SettingsGroup>(SettingsGroups);
			clone.SettingsGroups = new SettingsGroupCollection(
				clone, settings.ConvertAll(settingsGroup => (SettingsGroup)settingsGroup.Clone()));
		 
			Array.ForEach(clone.SettingsGroups.ToArray(), settings1 => settings1.Owner = clone);
			clone.ActiveSettingsGroupName = _activeSettingsGroupName;
			clone.ActiveSettingsGroup.Owner = clone;
			return clone;
		}
		#endregion ICloneable Members

		#region IDirtyState Members
		[Browsable(false)]
		public bool IsDirty
		{
			// The chart is dirty if its own flag is set or the group collection reports a change;
			// setting false clears only the own flag.
			get { return SettingsGroups.IsDirty || _isDirty; }
			set { _isDirty = value; }
		}
		#endregion IDirtyState Members

		#region IReadOnlyState Members
		[Browsable(false)]
		[field: NonSerialized]
		public event PropertyChangedEventHandler IsReadOnlyChanged;

		/// <summary>
		/// Read-only only at runtime while IsRuntimeChanged is false. For example, with a
		/// non-design owner and the flag false, this returns true; in design mode it is always
		/// false.
		/// </summary>
		public bool IsReadOnly { get { return !DesignMode && !IsRuntimeChanged; } }
		#endregion IReadOnlyState Members

		public bool IsRTClient { get { return _owner is Ralvatix.ObjectModel.Server.PresentationProxy; } }

		#region ITrendQueryState Members

		/// <summary>
		/// The property name is ignored; every property shares the chart's read-only state.
		/// </summary>
		public bool GetPropertyReadOnlyState(string propertyName)
		{
			return IsReadOnly;
		}
		#endregion ITrendQueryState Members

		#region IVisitable Members

		public void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
		{
			var childs = new ArrayList();
			// Going down the tree, the children are the active group's trends plus the data
			// provider; going up, the only child is Owner.
			if (visitor.IsGoChild())
			{
				childs.AddRange(ActiveSettingsGroup.Trends);
				childs.Add(DataProvider);
			}
			else
			{
				childs.Add(Owner);
			}

			visitor.Visit(
				this,
				childs.ToArray());
		}
		#endregion IVisitable Members
	
		#region Backup

		public void GetLocators(Ralvatix.Tools.Binding.LocatorWithContextBag locators)
		{
			foreach (var gr in SettingsGroups)
			{
				gr.GetLocators(locators);
			}
		}

		/// <summary>
		/// Восстановление состояния
		/// </summary>
		/// <param name="backup">резервная копия</param>
		internal void Restore(AnalyticChart backup)
		{
			// Raises ChangingSelectedSettingsGroup, then copies back only the active group. It
			// takes its index in the backup's collection and puts the backup's group object into
			// this collection at that index; for example, a backup active at index 1 replaces
			// SettingsGroups[1]. Size, back colour, the runtime flag and the dirty flag are copied
			// directly, with no undo entry and no ChangedSize event.
			Constraints.ParameterNotNull(backup, "backup");

			NotifyChangingSelectedSettingsGroup();

			SettingsGroup activeGroup = backup.ActiveSettingsGroup;
			int index = backup.SettingsGroups.IndexOf(activeGroup);
			_activeSettingsGroupName = backup._activeSettingsGroupName;
			SettingsGroups[index] = backup.ActiveSettingsGroup;
			NotifyChangedSelectedSettingsGroup();

			_backColor = backup._backColor;
			_height = backup._height;
			_isRuntimeChanged = backup._isRuntimeChanged;
			_width = backup.Width;
		 
			_isDirty = backup.IsDirty;
		}

		internal void ResetDirty()
		{
			_isDirty = false;
		}

		internal void ResetBingingGroupsChanges()
		{
			// Dropping the cached collection makes the next BindingGroups read rebuild it from
			// Owner, discarding unsaved binding edits.
			_bindingGroups = null;
		}

		#endregion Backup

		#region Serializable

		/// <summary>
		/// Вызывается при сериализации.
		/// </summary>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.ParameterNotNull(info, "info");
			// Only the active group's dirty flags are reset recursively before writing.
			ActiveSettingsGroup.RecursiveResetDirty();
			// The list is written whole, so its own flag (a group added or removed) is cleared.
			SettingsGroups.IsDirty = false;

			info.AddValue("SettingsGroups", new List<SettingsGroup>(SettingsGroups));
			// The name is read from the resolved active group, so it will match a group in the
			// written list.
			info.AddValue("ActiveSettingsGroupName", ActiveSettingsGroup.Name);
			info.AddValue("RuntimeChanged", _isRuntimeChanged);

			info.AddValue("ChartWidth", Width);
			info.AddValue("ChartHeight", Height);
		}

		/// <summary>
		/// Вызывается после десериализации.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			// Runs after the whole object graph is restored, when the groups can safely point back
			// at this chart.
			Array.ForEach(SettingsGroups.ToArray(), settings => settings.Owner = this);
		}

		#endregion Serializable

		#region Private methods

		private SettingsGroup GetActiveSettingsGroup(string name)
		{
			return Array.Find(SettingsGroups.ToArray(), settings => settings.Name == name);
		}

		#endregion Private methods

		internal void OnDesignModeChanged(bool isDesignMode)
		{
			// Entering design mode stops the data provider, the active group's scripts and then
			// every group's scripts. Leaving it starts the provider and only the active group's
			// scripts.
			SettingsGroup settingGroup = ActiveSettingsGroup;
			if (isDesignMode)
			{
				DataProvider.StopRuntime();

				if (settingGroup != null)
				{
					settingGroup.StopScripts();
				}

				foreach (var item in SettingsGroups)
					item.StopScripts();
			}
			else
			{
				DataProvider.StartRuntime();

				if (settingGroup != null)
				{
					settingGroup.StartScripts();
				}
			}

			// IsReadOnly depends on DesignMode, so listeners are told to re-read it after each
			// mode change.
			if (IsReadOnlyChanged != null)
				IsReadOnlyChanged(this, new PropertyChangedEventArgs("IsReadOnly"));
		}


		/// <summary>
		/// Создать новую группа, копия текущей и сделать активной
		/// </summary>
		/// <param name="name">имя новой группы</param>
		public void CreateNewSettingsGroupFromCurrent(string name)
		{
			// A name already used by any group throws ArgumentException before any event is
			// raised.
			Constraints.ParameterNotNullOrEmpty(name, "name");
			if (Array.Exists(SettingsGroups.ToArray(), delegate(SettingsGroup settings) { return settings.Name == name; }))
			{
				throw new System.ArgumentException(Strings.NameAlreadyExist);
			}
			NotifyChangingSelectedSettingsGroup();

			// The new group copies the active one's settings. The final assignment goes through
			// the ActiveSettingsGroup setter, which raises the selection events again and moves
			// scripts from the old group to the new one.
			var newGroup = (SettingsGroup)ActiveSettingsGroup.Clone();
			newGroup.Name = name;
			SettingsGroups.Add(newGroup);
			IsDirty = true;
			NotifyChangedSelectedSettingsGroup();
			ActiveSettingsGroup = newGroup;
		}

		/// <summary>
		/// Удаление текущей группы настроек.
		/// Активной становится предыдущая группа, либо следующая если удаляется первая.
		/// </summary>
		public void DeleteActiveSettingsGroup()
		{
			// At least one group must remain, so deleting the only group throws.
			if (SettingsGroups.Count <= 1)
			{
				throw new System.ArgumentException(Strings.TS_OneSettingsGroupNotRemoved);
			}

			SettingsGroup selectedGroup = null;
			foreach (var curGroup in SettingsGroups)
			{
				if (curGroup.Name == ActiveSettingsGroup.Name)
				{
					selectedGroup = curGroup;
				}
			}

			Constraints.ParameterNotNull(selectedGroup, "group");
			int index = SettingsGroups.IndexOf(selectedGroup);
			// The replacement is chosen before removal so the active name never points at a
			// removed group. With three groups, deleting index 0 activates index 1 and deleting
			// index 2 activates index 1.
			if (index > 0)
			{
				ActiveSettingsGroup = SettingsGroups[index - 1];
			}
			else if (index < (SettingsGroups.Count - 1))
			{
				ActiveSettingsGroup = SettingsGroups[index + 1];
			}

			// OnDeleted is called only after the group has left the collection.
			SettingsGroups.Remove(selectedGroup);
			selectedGroup.OnDeleted();
		}


		public void EnforceSize(System.Drawing.Size size)
		{
			// Sets the size directly, with no undo entry and no dirty mark; only ChangedSize is
			// raised.
			_width = size.Width;
			_height = size.Height;
			NotifyChangedSize();
		}

		#region Notification

		private void NotifyChangedSelectedSettingsGroup()
		{
			if (ChangedSelectedSettingsGroup != null)
				ChangedSelectedSettingsGroup(this, EventArgs.Empty);
		}

		private void NotifyChangingSelectedSettingsGroup()
		{
			if (ChangingSelectedSettingsGroup != null)
				ChangingSelectedSettingsGroup(this, EventArgs.Empty);
		}

		private void NotifyChangedSize()
		{
			if (ChangedSize != null)
				ChangedSize(this, EventArgs.Empty);
		}

		#endregion

		#region IDataSourcesProvider members
		private DataSourcesAndParametersRuntimeProvider DataProvider
		{
			get
			{
				// Created on first use with the Owner current at that moment; later Owner changes
				// do not reach an existing provider.
				return _dataProvider ??
					(_dataProvider = new DataSourcesAndParametersRuntimeProvider(Owner, TimeSeriesAnalysisLog.Trace));
			}
		}


		public Ralvatix.Tools.DataSources.IDataSourcesCollection GetDataSources()
		{
			return DataProvider.GetDataSources();
		}

		public Ralvatix.Tools.Parameters.IRuntimeParametersCollection GetRuntimeParameters()
		{
			return DataProvider.GetRuntimeParameters();
		}

		public IEnumerable<IDataSourcesAndParametersRuntimeProvider> GetChaildProviders()
		{
			// The chart reports no child providers, so this is an empty sequence.
			yield break;
		}
		#endregion
		#region IServiceProvider Members
		public object GetService(Type serviceType)
		{
			// A null Owner throws even for ITrendProvider requests.
			Constraints.ParameterNotNull(Owner, "Owner");

			// Trend provider requests go to the active group; every other service type is passed
			// to Owner.
			if (serviceType == typeof(ITrendProvider))
				return ActiveSettingsGroup.GetService(serviceType);
			else
				return (Owner as IServiceProvider).GetService(serviceType);
		}
		#endregion
				

		public void SetRuntimeParameterValue(Ralvatix.Tools.Parameters.ParameterValue runtimeParameterValue)
		{
			// Runtime parameter values cannot be set through the chart; every call throws.
			throw new NotSupportedException();
		}

		public void OnCompleteLoading()
		{
			// Forwards the loading-complete notice to each group in collection order.
			Array.ForEach(SettingsGroups.ToArray(), settings => settings.OnCompleteLoading());
		}

		public bool IsAsync
		{
			get { return true; }
		}
	}
}
