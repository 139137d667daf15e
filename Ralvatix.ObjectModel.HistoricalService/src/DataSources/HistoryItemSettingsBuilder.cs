/*
 * Holds editable history-item settings (locator, point choice when an interval has many or no
 * points, history group) and produces a HistoryItemSettings from them through
 * ToHistoryItemSettings. Each setter stores its value and then raises PropertyChanged with the
 * property name, so bound views can refresh. The read-only locator status properties evaluate the
 * locator against Context, so Context should be assigned before they are read. Equality and
 * hashing look only at the locator and the group.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Не создавать новый объект этого класса, а использовать тот, что находится в
	/// <see cref="ReportContext.ActiveIntervalSelectionSettings"/>.
	/// </summary>
	/// <remarks>
	/// Необходимо использовать два отдельных класса (настроек и строителя настроек),
	/// так как при использовании только одного класса с автоматическим созданием нового
	/// объекта при изменении любого параметра, а так же члена конструктора копирования
	/// (который будет требовать для этого создания нового объекта),
	/// возникает большое количество косвенных ссылок,
	/// фактически делающее класс настроек изменяемым.
	/// </remarks>
	public class HistoryItemSettingsBuilder : INotifyPropertyChanged
	{
		private AttributeDescriptorLocator m_locator;
		private PointInIntervalIfMany m_pointInIntervalIfMany;
		/// <summary>
		/// When an interval has no points, the default choice is Previuos.
		/// </summary>
		private PointInIntervalIfNone m_pointInIntervalIfNone = PointInIntervalIfNone.Previuos;
		/// <summary>
		/// The group starts with the default resource name, and the setter falls back to that same
		/// name when it is given null or empty.
		/// </summary>
		private string m_historyGroup = Resources.Strings.DefaultSettingsGroup;

		public HistoryItemSettingsBuilder() { }

		/// <summary>
		/// The constructor assigns through the setters, so the locator check and the group fallback
		/// also apply to copied values.
		/// </summary>
		public HistoryItemSettingsBuilder(HistoryItemSettings settings)
		{
			this.Locator = settings.Locator;
			this.PointInIntervalIfMany = settings.PointInIntervalIfMany;
			this.PointInIntervalIfNone = settings.PointInIntervalIfNone;
			this.HistoryGroup = settings.HistoryGroup;
		}

		[Browsable(false)]
		public object Context { get; set; }

		/// <summary>
		/// The result depends on the locator state: an empty image when there is no locator, an
		/// invalid image when CheckValid fails for Context, and the valid image otherwise.
		/// </summary>
		[Browsable(false)]
		public Image LocatorValid
		{
			get
			{
				if (m_locator == null)
				{
					return LocatorAdapter.EmptyLocator;
				}

				if (!m_locator.CheckValid(this.Context))
				{
					return LocatorAdapter.InvalidLocator;
				}

				return LocatorAdapter.ValidLocator;
			}
		}

		/// <summary>
		/// Validity here is judged by whether Find returns an object for Context, not by
		/// CheckValid.
		/// </summary>
		[Browsable(false)]
		public bool LocatorValidBool
		{
			get
			{
				if (m_locator == null)
				{
					return false;
				}

				return m_locator.Find(this.Context) != null;
			}
		}

		[Browsable(false)]
		public string LocatorName
		{
			get
			{
				if (m_locator == null)
				{
					return Resources.Strings.NoPenAssigned;
				}
				return m_locator.GetHintPath(this.Context);
			}
		}

		public AttributeDescriptorLocator Locator
		{
			get { return m_locator; }
			set
			{
				Constraints.CheckNotNull(value, "Locator");

				m_locator = value;

				// The delegate is copied to a local first, so a handler removed between the null
				// check and the call cannot turn the call into a null dereference.
				var hendler = PropertyChanged;
				if (hendler != null) hendler(this, new PropertyChangedEventArgs("Locator"));
			}
		}

		public PointInIntervalIfMany PointInIntervalIfMany
		{
			get { return m_pointInIntervalIfMany; }
			set
			{
				m_pointInIntervalIfMany = value;

				var hendler = PropertyChanged;
				if (hendler != null) hendler(this, new PropertyChangedEventArgs("PointInIntervalIfMany"));
			}
		}

		public PointInIntervalIfNone PointInIntervalIfNone
		{
			get { return m_pointInIntervalIfNone; }
			set
			{
				m_pointInIntervalIfNone = value;

				var hendler = PropertyChanged;
				if (hendler != null) hendler(this, new PropertyChangedEventArgs("PointInIntervalIfNone"));
			}
		}

		public string HistoryGroup
		{
			get { return m_historyGroup; }
			set
			{
				// For example, assigning "" stores DefaultSettingsGroup rather than the empty
				// string.
				m_historyGroup = string.IsNullOrEmpty(value) ? Resources.Strings.DefaultSettingsGroup : value;

				var hendler = PropertyChanged;
				if (hendler != null) hendler(this, new PropertyChangedEventArgs("HistoryGroup"));
			}
		}

		public HistoryItemSettings ToHistoryItemSettings()
		{
			return new HistoryItemSettings(this.Locator, this.PointInIntervalIfMany,
				this.PointInIntervalIfNone, this.HistoryGroup);
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Equals arrangements

		/// <summary>
		/// Builders that differ only in PointInIntervalIfMany or PointInIntervalIfNone compare
		/// equal.
		/// </summary>
		public override bool Equals(object otherObject)
		{
			var otherSettings = otherObject as HistoryItemSettingsBuilder;
			if (otherSettings == null)
			{
				return false;
			}

			if (object.Equals(m_locator, otherSettings.Locator) && m_historyGroup.Equals(otherSettings.HistoryGroup))
			{
				return true;
			}

			return false;
		}

		
		public override int GetHashCode()
		{
			// The hash combines the same two fields that Equals compares, and a null locator
			// contributes 0.
			return (m_locator == null ? 0 : m_locator.GetHashCode()) ^
				m_historyGroup.GetHashCode();
		}

		#endregion
	}
}
