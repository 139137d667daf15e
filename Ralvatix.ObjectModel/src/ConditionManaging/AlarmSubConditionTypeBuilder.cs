/*
 * Holds editable copies of an alarm sub-condition type's name, severity, description, definition,
 * event category and enabled flag for a property grid, then builds a new AlarmSubConditionType
 * from the current values. Every constructor funnels into the six-argument one, which strips
 * spaces from the name. The Name and Severity setters wrap each change in an undo transaction that
 * records the old value, while the other setters assign directly. Every setter raises
 * PropertyChanged only when the value actually differs.
 */
using System.ComponentModel;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
	/// <summary>
	/// Представляет строитель для <see cref="AlarmSubConditionType"/>.
	/// </summary>
	public sealed class AlarmSubConditionTypeBuilder : INotifyPropertyChanged
	{
		/// <summary>
		/// Copies all six values of an existing type; edits reach a type only through
		/// ToAlarmSubConditionType, which creates a new instance.
		/// </summary>
		public AlarmSubConditionTypeBuilder(AlarmSubConditionType subConditionType)
			: this(subConditionType.Name, subConditionType.Severity, subConditionType.Description, subConditionType.Definition, subConditionType.EventCategory, subConditionType.Enabled)
		{
		}

		/// <summary>
		/// Starts from defaults: default severity, description and category, an empty definition,
		/// and enabled.
		/// </summary>
		public AlarmSubConditionTypeBuilder(string name)
			: this(name, SubConditionSeverity.Default, SubConditionDescription.Default, string.Empty, SubConditionEventCategory.Default, true)
		{
		}

		/// <summary>
		/// The string argument is stored as the definition, not the description; the description
		/// stays at its default.
		/// </summary>
		public AlarmSubConditionTypeBuilder(string name, SubConditionSeverity severity, string description)
			: this(name, severity, SubConditionDescription.Default, description, SubConditionEventCategory.Default, true)
		{
		}

		public AlarmSubConditionTypeBuilder(string name, SubConditionSeverity severity, SubConditionDescription description, string definition, SubConditionEventCategory category, bool enabled)
		{
			// Spaces are removed everywhere, so "Hi Level" becomes "HiLevel"; a null name throws
			// here because Replace is called on it.
			m_name = name.Replace(" ", "");
			m_severity = severity;
			m_defenition = definition;
			m_description = description;
			m_category = category;
			m_enabled = enabled;
		}

		/// <summary>
		/// Создать на основе данных строителя экземпляр <see cref="AlarmSubConditionType"/>.
		/// </summary>
		public AlarmSubConditionType ToAlarmSubConditionType()
		{
			// The target constructor takes the definition before the description, the reverse of
			// this class's six-argument constructor.
			return new AlarmSubConditionType(m_name, m_severity, m_defenition, m_description, m_category, m_enabled);
		}

		/// <summary>
		/// Уникальное имя.
		/// </summary>
		[UniqueMember]
		[SortIndexAttribute(0)]
		[LCategory(nameof(Strings.Basic))]
		[LDisplayName(nameof(Strings.Name))]
		[LDescription(nameof(Strings.ConditionSubType_name))]
		[RefreshProperties(RefreshProperties.All)]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				Constraints.CheckNotNull(value, nameof(value));
				// The comparison is against the space-stripped value, so setting "Hi Level" while
				// the name is "HiLevel" does nothing and records no undo step.
				if (m_name != value.Replace(" ", ""))
				{
					// The transaction is created before the field changes so it captures the old
					// name for undo; a null transaction still lets the change apply, just without
					// an undo record.
					using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy.Current, Strings.AlarmSubConditionType_name_changed, this, nameof(Name), m_name.Replace(" ", "")))
					{
						this.m_name = value.Replace(" ", "");
						this.OnPropertyChanged(nameof(Name));
						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}
			}
		}

		/// <summary>
		/// Критичность.
		/// </summary>
		[SortIndexAttribute(1)]
		[LCategory(nameof(Strings.Basic))]
		[LDisplayName(nameof(Strings.Severity))]
		[LDescription(nameof(Strings.ConditionSubType_severity))]
		public SubConditionSeverity Severity
		{
			get
			{
				return m_severity;
			}
			set
			{
				Constraints.CheckNotNull(value, nameof(value));
				if (m_severity != value)
				{
					// Same pattern as Name: the old severity is captured before assignment, and
					// the commit happens only when a transaction was opened.
					using (Transaction transaction = PropertyCommand<SubConditionSeverity>.CreateTransaction(UndoPolicy.Current, Strings.AlarmSubConditionType_severity_changed, this, nameof(Severity), m_severity))
					{
						this.m_severity = value;
						this.OnPropertyChanged(nameof(Severity));
						if (transaction != null)
						{
							transaction.Commit();
						}
					}
				}
			}
		}

		/// <summary>
		/// Определение условия.
		/// </summary>
		[SortIndexAttribute(4)]
		[LCategory(nameof(Strings.Basic))]
		[LDisplayName(nameof(Strings.Definition))]
		[LDescription(nameof(Strings.ConditionSubType_definition))]
		public string Definition
		{
			get
			{
				return m_defenition;
			}
			set
			{
				Constraints.CheckNotNull(value, nameof(value));
				// Definition, Description, Enabled and EventCategory changes bypass the undo
				// service and only notify listeners.
				if (m_defenition != value)
				{
					this.m_defenition = value;
					this.OnPropertyChanged(nameof(Definition));
				}
			}
		}

		/// <summary>
		/// Описание.
		/// </summary>
		[SortIndexAttribute(2)]
		[LCategory(nameof(Strings.Basic))]
		[LDisplayName(nameof(Strings.Description))]
		[LDescription(nameof(Strings.ConditionSubType_description))]
		public SubConditionDescription Description
		{
			get
			{
				return m_description;
			}
			set
			{
				Constraints.CheckNotNull(value, nameof(value));
				if (m_description != value)
				{
					this.m_description = value;
					this.OnPropertyChanged(nameof(Description));
				}
			}
		}

		/// <summary>
		/// Использоваться.
		/// </summary>
		[SortIndexAttribute(3)]
		[LCategory(nameof(Strings.Basic))]
		[LDisplayName(nameof(Strings.SubTypeEnabled))]
		[LDescription(nameof(Strings.ConditionSubType_enabled))]
		public bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				if (m_enabled != value)
				{
					this.m_enabled = value;
					this.OnPropertyChanged(nameof(Enabled));
				}
			}
		}

		/// <summary>
		/// Категория событий.
		/// </summary>
		[SortIndexAttribute(6)]
		[LCategory(nameof(Strings.Basic))]
		[LDisplayName(nameof(Strings.EventCategory))]
		[LDescription(nameof(Strings.ConditionType_eventCategory))]
		public SubConditionEventCategory EventCategory
		{
			get
			{
				return m_category;
			}
			set
			{
				Constraints.CheckNotNull(value, nameof(value));
				if (!m_category.Equals(value))
				{
					this.m_category = value;
					this.OnPropertyChanged(nameof(EventCategory));
				}
			}
		}

		private SubConditionSeverity m_severity;
		private string m_name;
		private SubConditionDescription m_description;
		private string m_defenition;
		private bool m_enabled;
		private SubConditionEventCategory m_category;

		private void OnPropertyChanged(string name)
		{
			// The handler is read into a local once, so a subscriber removed between the null
			// check and the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler.Invoke(this, new PropertyChangedEventArgs(name));
			}
		}

		/// <summary>
		/// Имя свойства изменилось.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
