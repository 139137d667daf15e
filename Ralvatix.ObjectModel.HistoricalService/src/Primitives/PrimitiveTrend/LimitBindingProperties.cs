/*
 * Presents one pen limit's binding as a property-grid object whose BindingType chooses None,
 * Attribute or Constant and whose BindingValue shows the matching payload. Choosing None writes
 * the type directly. Choosing Attribute or Constant assigns a fresh info object through the
 * BindingToAttribute or BindingToConstant setter. Every write goes through the private
 * SetUndoHoldProperty. It skips equal values, raises OnPrimitiveChanging and OnPrimitiveChanged
 * around the change, and records an undo command inside an undo transaction.
 * CurrentBindingValuePropertyName and CurrentBindingValue are read before the delegate runs, so
 * the command holds the property name and value of the binding kind in effect before the edit.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.GraphicEngine.UndoCommands;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

#endregion

using TConverter = Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.LimitBindingPropertiesConverter;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	[TypeConverter(typeof(TConverter))]
	public class LimitBindingProperties : ReducedPrimitive
	{


	#region Конструктор

		/// <summary>
		/// limitName is used both as the grid Name and as the prefix of every undo command's
		/// display text.
		/// </summary>
		public LimitBindingProperties(PenLimitBindingInfo limitBinding, string limitName)
		{
			m_limitBinding = limitBinding;
			m_limitName = limitName;
		}

	#endregion

	#region Внутренние свойства

		public PenLimitBindingInfo Source
		{
			get
			{
				return m_limitBinding;
			}
		}

		/// <summary>
		/// Read by LimitBindingPropertiesConverter to give the collapsed row text.
		/// </summary>
		internal string Title
		{
			get { return m_limitBinding.ToString(); }
		}

	#endregion

		#region ReducedPrimitive Members

		[Browsable(false)]
		[Transform(false)]
		public override string Name
		{
			get { return m_limitName; }
		}

		#endregion


		#region Общие свойства

		[SortIndex(1)]
		[LCategory("General")]
		[LDescription("Description_LimitBinding_BindingType")]
		[LDisplayName("Property_LimitBinding_BindingType")]
		public PenLimitBindingType BindingType
		{
			get { return m_limitBinding.BindingType; }
			set
			{
				// Enum values outside the three cases fall through the switch and change nothing.
				switch (value)
				{
					case PenLimitBindingType.None:
						// Deferred so that SetUndoHoldProperty can compare, open the transaction
						// and notify before the type is actually written.
						SetProperty setProperty = delegate()
						{
							m_limitBinding.BindingType = value;
						};

						string propertyName = CurrentBindingValuePropertyName;

						// Example: for a limit named "High" this gives "High - " followed by the
						// BindingNotUsed text.
						string m_limitNameDispaly = string.Format(CultureInfo.InvariantCulture, 
																"{0} - {1}", m_limitName, 
																Strings.BindingNotUsed);
						// If the type is already None, CurrentBindingValue returns
						// PenLimitBindingType.None, which equals newValue, so the call below
						// returns without doing anything.
						object oldValue = CurrentBindingValue;
						object newValue = value;
						SetUndoHoldProperty(propertyName, m_limitNameDispaly,
											oldValue, newValue, setProperty);
						break;

					case PenLimitBindingType.Attribute:
						// A new info object is never equal to the current one under the default
						// reference equality, so selecting Attribute again still records a change.
						BindingToAttribute = new BindingToAttributeInfo();
						break;

					case PenLimitBindingType.Constant:
						BindingToConstant = new BindingToConstantInfo();
						break;
				}

			}
		}

		[SortIndex(2)]
		[LCategory("General")]
		[LDescription("Description_LimitBinding_BindingValue")]
		[LDisplayName("Property_LimitBinding_BindingValue")]
		public object BindingValue
		{
			get
			{
				switch (m_limitBinding.BindingType)
				{
					// None shows as an empty cell, while an unrecognised type shows the
					// toStringNone text.
					case PenLimitBindingType.None:
						return string.Empty;

					case PenLimitBindingType.Constant:
						return m_limitBinding.BindingToConstant;

					case PenLimitBindingType.Attribute:
						return m_limitBinding.BindingToAttribute;

					default:
						return Strings.toStringNone;
				}
			}
		}

		#endregion

		#region Свойта привязки

		[Transform(false)]
		[Browsable(false)]
		public BindingToConstantInfo BindingToConstant
		{
			get { return m_limitBinding.BindingToConstant; }
			set
			{
				SetProperty setProperty = delegate()
				{
					m_limitBinding.BindingToConstant = value;
				};

				// Taken from the binding type before the write. Example: if the type is Attribute,
				// the undo command records "BindingToAttribute" and the attribute info, not the
				// constant.
				string propertyName = CurrentBindingValuePropertyName;

				string m_limitNameDispaly = string.Format(CultureInfo.InvariantCulture,
																"{0} - {1}", m_limitName,
																Strings.BindingToConstant);
				object oldValue = CurrentBindingValue;
				object newValue = value;
				SetUndoHoldProperty(propertyName, m_limitNameDispaly,
									oldValue, newValue, setProperty);
			}
		}

		[Transform(false)]
		[Browsable(false)]
		public BindingToAttributeInfo BindingToAttribute
		{
			get { return m_limitBinding.BindingToAttribute; }
			set
			{
				SetProperty setProperty = delegate()
				{
					m_limitBinding.BindingToAttribute = value;
				};

				string propertyName = CurrentBindingValuePropertyName;

				string m_limitNameDispaly = string.Format(CultureInfo.InvariantCulture,
																"{0} - {1}", m_limitName,
																Strings.BindingToCurrentValue);
				object oldValue = CurrentBindingValue;
				object newValue = value;
				SetUndoHoldProperty(propertyName, m_limitNameDispaly,
									oldValue, newValue, setProperty);
			}
		}

	#endregion

	#region Внутренние свойства

		/// <summary>
		/// Gives the undo command the object that matches the current binding type. For None or any
		/// other type it gives the enum value None, which lets the None branch in BindingType
		/// detect a no-op.
		/// </summary>
		private object CurrentBindingValue
		{
			get
			{
				switch (this.BindingType)
				{
					case PenLimitBindingType.Constant:
						return this.BindingToConstant;

					case PenLimitBindingType.Attribute:
						return this.BindingToAttribute;

					default:
						return PenLimitBindingType.None;
				}
			}
		}

		/// <summary>
		/// Kept in step with CurrentBindingValue, so that each returned name matches the value
		/// recorded for it.
		/// </summary>
		private string CurrentBindingValuePropertyName
		{
			get
			{
				switch (this.BindingType)
				{
					case PenLimitBindingType.Constant:
						return "BindingToConstant";

					case PenLimitBindingType.Attribute:
						return "BindingToAttribute";

					default:
						return "BindingType";
				}
			}
		}

	#endregion

		#region Обычные методы

		public override string ToString()
		{
			return string.Empty;
		}

		#endregion

		#region Приватные методы

		private void SetUndoHoldProperty(string propertyName, string propertyDisplayName, 
												object oldValue, object newValue, 
												SetProperty setProperty)
		{
			// Takes the parent's Mnemoscheme when none is set; this needs Parent to be non-null at
			// that point.
			if (this.Mnemoscheme == null)
			{
				this.Mnemoscheme = this.Parent.Mnemoscheme;
			}

			// Returns before any notification, so an unchanged value raises no change events and
			// records no undo step.
			if (object.Equals(oldValue, newValue))
			{
				return;
			}

			this.OnPrimitiveChanging();

			object transaction = null;
			// With undo unavailable, transaction stays null and the change is applied without a
			// record.
			if (this.CanUndo())
			{
				string commandTitle = string.Format(CultureInfo.CurrentCulture, 
													Resources.Strings.UndoCommand_Primitive_Property, 
													propertyDisplayName);

				// Only the old value is captured; the new value is already applied by the time the
				// transaction is committed.
				SimplePrimitiveUndoCommand undo =
					new SimplePrimitiveUndoCommand(commandTitle, this, propertyName, oldValue);

				transaction = this.UndoPolicy.BeginTransaction(undo);
			}

			try
			{
				try
				{
					// Before and after hooks wrap only the delegate, so a failure in
					// PropertyBeforeChange also rolls back.
					this.PropertyBeforeChange(propertyName);
					setProperty();
					this.PropertyAfterChange(propertyName);
				}
				catch
				{
					// Rolls back the open transaction and rethrows, so a failed write leaves no
					// committed undo step.
					if (this.CanUndo())
					{
						this.UndoPolicy.RollbackTransaction(transaction);
					}

					throw;
				}
			}
			finally
			{
				// Runs even when the write throws, so every OnPrimitiveChanging raised above is
				// matched by an OnPrimitiveChanged.
				this.OnPrimitiveChanged();
			}

			// Reached only after a successful write; the commit comes after OnPrimitiveChanged has
			// run.
			if (this.CanUndo())
			{
				this.UndoPolicy.CommitTransaction(transaction);
			}
		}

		#endregion

		#region Делегаты

		/// <summary>
		/// Carries the actual field write so that it runs inside the transaction and between the
		/// change hooks.
		/// </summary>
		private delegate void SetProperty();

		#endregion

		#region Закрытые поля

		/// <summary>
		/// Shared, not copied: edits here go straight into the pen's limit binding info.
		/// </summary>
		PenLimitBindingInfo m_limitBinding;

		string m_limitName;

	#endregion
	}
}
