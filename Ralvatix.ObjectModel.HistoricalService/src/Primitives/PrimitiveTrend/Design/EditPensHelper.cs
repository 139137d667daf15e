/*
 * Static design-time helpers that change a trend's pens inside one undo transaction sequence. They
 * either edit the pens in a modal form, or append a new pen bound to the attribute chosen through
 * an object binder, optionally with limit and scale bindings filled in from a tag-to-trend
 * template. Every public method does nothing unless the trend is non-null and in design mode. Each
 * one begins a sequence on trend.UndoPolicy, does its work, then commits or rolls back when
 * trend.CanUndo() is true; an exception rolls back and is rethrown. The template variant repeats
 * the plain adding steps and then passes each template pair to CreateLimitBinding.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
	#region class EditPensHelper

	/// <summary>
	/// Provides method to get "Pens" edit form.
	/// </summary>
	public static class EditPensHelper
	{
		#region Публичный метод EditTrendPens

		/// <summary>
		/// Открывает форму для редактирования "Pens".
		/// </summary>
		/// <param name="trend">Примитив тренд.</param>
		public static void EditTrendPens(Trend trend)
		{
			if (trend != null)
			{
				if (trend.DesignMode)
				{
					// The returned handle identifies this sequence in the later commit or rollback
					// call.
					object data = trend.UndoPolicy.BeginTransactionSequence(Strings.PenCollectionEditing);
					bool commit = false;
					try
					{
						// The form works on the trend's PenCollection and PenCommonStyle, and the
						// using block disposes it once the dialog closes.
						using (TrendPensEditorForm pensEditor = new TrendPensEditorForm(trend.PenCollection, trend.PenCommonStyle))
						{
							// Only OK keeps the edits; any other dialog result leaves commit
							// false, so the sequence is rolled back below.
							if (pensEditor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
							{
								commit = true;
							}
						}
					}
					catch
					{
						// Rolls back the partly done sequence before rethrowing, so the exception
						// still reaches the caller.
						if (trend.CanUndo())
						{
							trend.UndoPolicy.RollbackTransactionSequence(data);
						}
						throw;
					}
					// Reached only without an exception; the commit flag decides between keeping
					// and discarding the sequence.
					if (trend.CanUndo())
					{
						if (commit)
						{
							trend.UndoPolicy.CommitTransactionSequence(data);
						}
						else
						{
							trend.UndoPolicy.RollbackTransactionSequence(data);
						}
					}
				}
			}
		}

		#endregion Публичный метод EditTrendPens

		#region Публичный метод AddPenToTrend

		/// <summary>
		/// Добавляет данные для перового пера по связыванию тренда.
		/// </summary>
		/// <param name="trend">Примитив тренд.</param>
		/// <param name="binder">Привязка.</param>
		public static void AddPenToTrend(Trend trend, Ralvatix.Tools.Binding.ObjectBinder binder)
		{
			if (trend != null)
			{
				if (trend.DesignMode)
				{
					object data = trend.UndoPolicy.BeginTransactionSequence(Strings.PenCollectionEditing);
					bool commit = false;
					try
					{
						// The new pen spans the trend's visible window: for DrawingTime 12:00 and
						// TimeWindowWidth 1 hour the range is 11:00 to 12:00, and both ends are
						// converted with ToUniversalTime before being stored.
						DateTime startTime = trend.DrawingTime - trend.TimeWindowWidth;
						DateTime endTime = trend.DrawingTime;

						// The pen gets its name from GetUniquePenName on the base pen string, the
						// trend's common style, and the trend's LowerValue and UpperValue as its
						// value range.
						TrendPenInfo penInfo = new TrendPenInfo(
							trend.GetUniquePenName(Strings.Pen),
							trend.PenCommonStyle,
							startTime.ToUniversalTime(),
							endTime.ToUniversalTime(),
							trend.LowerValue,
							trend.UpperValue
						);

						// The pen goes into PenCollection first, and only then are its properties
						// requested and bound.
						trend.PenCollection.Add(penInfo);
						TrendPenProperties penProps = trend.GetPenProperties(penInfo);
						// If the binder's locator is not an AttributeDescriptorLocator, the new
						// pen stays unbound but is still committed; a null binder throws here and
						// the whole addition is rolled back.
						Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator attrDescrLocator =
							binder.Locator as Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator;

						if (attrDescrLocator != null)
						{
							BindingToAttribute bindingToAttr;
							// History source locators also carry a history settings group id,
							// which is resolved to a group name through the trend's historical
							// manager.
							if (attrDescrLocator is Ralvatix.ObjectModel.Binding.HistorySourceLocator)
							{
								Ralvatix.ObjectModel.Binding.HistorySourceLocator
								hsourceLocator = attrDescrLocator as Ralvatix.ObjectModel.Binding.HistorySourceLocator;

								Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager
								hManager = trend.HistoricalManager;
								string grName = string.Empty;

								// Linear scan; the first group whose Id equals the locator's
								// HistoryGroupId supplies the name.
								foreach (Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySettingsGroup
								group in hManager.HistorySettingsGroups)
								{
									if (hsourceLocator.HistoryGroupId == group.Id)
									{
										grName = group.Name;
										break;
									}
								}

								// If no group matches, or the matching group's name is empty, the
								// binding is built from the locator alone, as for any other
								// attribute locator.
								if (!string.IsNullOrEmpty(grName))
								{
									bindingToAttr = new BindingToAttribute(hsourceLocator, grName);
								}
								else
								{
									bindingToAttr = new BindingToAttribute(attrDescrLocator);
								}
							}
							else
							{
								bindingToAttr = new BindingToAttribute(attrDescrLocator);
							}

							penProps.PenBinding.Binding = bindingToAttr;
						}

						// Reached only when every step above succeeded, so the sequence is
						// committed.
						commit = true;
					}
					catch
					{
						if (trend.CanUndo())
						{
							trend.UndoPolicy.RollbackTransactionSequence(data);
						}
						throw;
					}
					if (trend.CanUndo())
					{
						if (commit)
						{
							trend.UndoPolicy.CommitTransactionSequence(data);
						}
						else
						{
							trend.UndoPolicy.RollbackTransactionSequence(data);
						}
					}
				}
			}
		}
		#endregion Публичный метод AddPenToTrend
		#region Публичный метод AddPenToTrendByTemplate

		/// <summary>
		/// Добавляет данные для перового пера по связыванию тренда по шаблону.
		/// </summary>
		/// <param name="trend">Примитив тренд.</param>
		/// <param name="binder">Привязка.</param>
		/// <param name="tagToTrendBindingTemplate">Шаблон связывания тренду с тегом.</param>
		/// <param name="valueAttibute">Название атрибута для обязательного связывания.</param>
		public static void AddPenToTrendByTemplate(
			Trend trend,
			Ralvatix.Tools.Binding.ObjectBinder binder,
			Ralvatix.ObjectModel.TagBindingTemplates.TagToTrendBindingTemplate tagToTrendBindingTemplate,
			string valueAttibute)
		{
			if (trend != null)
			{
				if (trend.DesignMode)
				{
					object data = trend.UndoPolicy.BeginTransactionSequence(Strings.PenCollectionEditing);
					bool commit = false;
					try
					{
						// Same time window, pen construction and attribute binding as in
						// AddPenToTrend.
						DateTime startTime = trend.DrawingTime - trend.TimeWindowWidth;
						DateTime endTime = trend.DrawingTime;

						TrendPenInfo penInfo = new TrendPenInfo(
							trend.GetUniquePenName(Strings.Pen),
							trend.PenCommonStyle,
							startTime.ToUniversalTime(),
							endTime.ToUniversalTime(),
							trend.LowerValue,
							trend.UpperValue
						);

						trend.PenCollection.Add(penInfo);
						TrendPenProperties penProps = trend.GetPenProperties(penInfo);
						Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator attrDescrLocator =
							binder.Locator as Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator;

						if (attrDescrLocator != null)
						{
							BindingToAttribute bindingToAttr;
							if (attrDescrLocator is Ralvatix.ObjectModel.Binding.HistorySourceLocator)
							{
								Ralvatix.ObjectModel.Binding.HistorySourceLocator
								hsourceLocator = attrDescrLocator as Ralvatix.ObjectModel.Binding.HistorySourceLocator;

								Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistoricalManager
								hManager = trend.HistoricalManager;
								string grName = string.Empty;

								foreach (Ralvatix.ObjectModel.HistoricalServiceInterfaces.IHistorySettingsGroup
								group in hManager.HistorySettingsGroups)
								{
									if (hsourceLocator.HistoryGroupId == group.Id)
									{
										grName = group.Name;
										break;
									}
								}

								if (!string.IsNullOrEmpty(grName))
								{
									bindingToAttr = new BindingToAttribute(hsourceLocator, grName);
								}
								else
								{
									bindingToAttr = new BindingToAttribute(attrDescrLocator);
								}
							}
							else
							{
								bindingToAttr = new BindingToAttribute(attrDescrLocator);
							}

							penProps.PenBinding.Binding = bindingToAttr;
						}
						// Each template pair maps a pen property, named in First by the display
						// name of a PenPropertyEnum member, to the attribute name in Second; enum
						// values outside the six cases below are skipped.
						if (tagToTrendBindingTemplate != null)
						{
							foreach (var templateItem in tagToTrendBindingTemplate.SourceDestinyPairs)
							{
								Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum penPropertyEnum =
									(Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum)
									Ralvatix.Tools.Utilities.TypeUtilities.GetEnumValueByDisplayName(
									templateItem.First, typeof(Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum));

								string _attributeName = templateItem.Second;
								switch (penPropertyEnum)
								{
									// HiHi and LoLo go to the alarm limits, Hi and Lo to the
									// warning limits, and StartScale and EndScale to the low and
									// high scale limits.
									case Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum.HiHiLimit:
										CreateLimitBinding(penProps.LimitBindings.HighAlarmLimit, penProps.PenBinding.Binding, _attributeName, trend);
										break;
									case Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum.LoLoLimit:
										CreateLimitBinding(penProps.LimitBindings.LowAlarmLimit, penProps.PenBinding.Binding, _attributeName, trend);
										break;
									case Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum.HiLimit:
										CreateLimitBinding(penProps.LimitBindings.HighWarningLimit, penProps.PenBinding.Binding, _attributeName, trend);
										break;
									case Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum.LoLimit:
										CreateLimitBinding(penProps.LimitBindings.LowWarningLimit, penProps.PenBinding.Binding, _attributeName, trend);
										break;
									case Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum.StartScale:
										CreateLimitBinding(penProps.LimitBindings.LowScaleLimit, penProps.PenBinding.Binding, _attributeName, trend);
										break;
									case Ralvatix.ObjectModel.TagBindingTemplates.PenPropertyEnum.EndScale:
										CreateLimitBinding(penProps.LimitBindings.HighScaleLimit, penProps.PenBinding.Binding, _attributeName, trend);
										break;
								}
							}
						}
						// Set only after all template pairs were applied without an exception.
						commit = true;
					}
					catch
					{
						if (trend.CanUndo())
						{
							trend.UndoPolicy.RollbackTransactionSequence(data);
						}
						throw;
					}
					if (trend.CanUndo())
					{
						if (commit)
						{
							trend.UndoPolicy.CommitTransactionSequence(data);
						}
						else
						{
							trend.UndoPolicy.RollbackTransactionSequence(data);
						}
					}
				}
			}
		}
		/// <summary>
		/// Создать связывание для атрибутов границ.
		/// </summary>
		private static void CreateLimitBinding(
			LimitBindingProperties limitBindings,
			ITrendSourceBinding penBinding,
			string attributeName,
			Trend trend)
		{
			// Switches the limit to attribute binding; the cast below requires penBinding to be a
			// BindingToAttribute, otherwise it throws and AddPenToTrendByTemplate rolls back the
			// whole new pen.
			limitBindings.BindingType = Primitives.CommonTrend.Binding.PenLimitBindingType.Attribute;
			// The limit locator is a clone of the pen's attribute locator in which only
			// AttributeDescriptorName is replaced by the template's attribute name.
			Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator attributeLocator =
				(Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator)((BindingToAttribute)penBinding).AttributeLocator.Clone();
			attributeLocator.AttributeDescriptorName = attributeName;
			attributeLocator.GetHintPath(trend);
			limitBindings.BindingToAttribute = new Primitives.CommonTrend.Binding.BindingToAttributeInfo(attributeLocator);
		}
		#endregion Публичный метод AddPenToTrendByTemplate
	}

	#endregion class EditPensHelper
}
