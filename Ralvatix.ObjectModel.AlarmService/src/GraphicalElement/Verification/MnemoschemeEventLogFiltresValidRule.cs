/*
 * A verification rule that checks every event viewer on a mnemoscheme against the filter parameter
 * bindings the viewer stores. For each binding that has condition parameters, it reports a trouble
 * when the referenced filter is absent from the viewer's filter list. When the filter is still
 * present, it also checks that each bound condition matches a condition of the same value type,
 * and reports a trouble for a condition without a match if the owning presentation has no
 * descriptor for that parameter id. Troubles are added to the supplied group, each carrying the
 * presentation and the viewer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AlarmService.AlarmLog;
using Ralvatix.ObjectModel.AlarmService.DataSources;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmService.Filtration;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Verification
{
	///////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Правило для проверки корректности применения фильтров в окне событий
	/// </summary>
	internal class MnemoschemeEventLogFiltresValidRule : Tools.VerificationServices.Rule
	{
		#region Члены класса Rule

		protected override void Check(object target, Tools.VerificationServices.TroubleGroup group)
		{
			Constraints.CheckNotNull(target, "target");
			Constraints.CheckNotNull(group, "group");

			// The target is cast directly, so any object other than a Mnemoscheme throws an
			// InvalidCastException here.
			Mnemoscheme mnemoscheme = (Mnemoscheme)target;

			IPresentation presentation = mnemoscheme.OwnerObject as IPresentation;

			foreach (Ralvatix.GraphicEngine.Primitive primitive in mnemoscheme.Items)
			{
				EventViewer eventViewer = primitive as EventViewer;

				if (eventViewer != null)
				{
					List<FilterInfo> listFilters = eventViewer.Filters;

					List<FilterParametersInfo> filterParameters = new List<FilterParametersInfo>(eventViewer.GetFilterParameters());

					List<IEventsProtocolFilterOptions> listOptionFiltres = eventViewer.GetFilters(false);

					foreach (FilterParametersInfo parameter in filterParameters)
					{
						// Bindings without condition parameters are skipped entirely, even when
						// their filter is missing.
						if (parameter.ConditionParameters.Count > 0)
						{
							// A match count of zero means the binding refers to a filter that is
							// no longer in the viewer's list, which is handled in the else branch.
							if (listFilters.FindAll(filter => filter.Id == parameter.FilterId).Count != 0)
							{
								// If the option filters contain no filter with this id, Find
								// returns null and the binding is skipped without adding a
								// trouble.
								EventsProtocolFilterOptions filter = (EventsProtocolFilterOptions)listOptionFiltres.Find(option => option.Id == parameter.FilterId);

								if (filter != null)
								{
									foreach (ConditionParameter parameterCondition in parameter.ConditionParameters)
									{
										// fl is reset for each bound condition. It becomes true
										// once any top-level or inner condition has the bound
										// condition id and a value type equal to the descriptor's
										// data type.
										bool fl = false;
										foreach (IFilterCondition condition in filter.Conditions)
										{
											// Complex conditions are searched one level deep
											// through their inner conditions, and the complex
											// condition's own id is not compared.
											if (condition is ComplexFilterCondition)
											{
												foreach (IFilterCondition complexfilter in (condition as ComplexFilterCondition).InnerFilterConditions)
												{
													if (complexfilter.Id == parameterCondition.СonditionId)
													{
														IParameterDescriptor parameterDescriptor = presentation.ParameterDescriptors[parameterCondition.ParаmeterId];

														if (parameterDescriptor != null)
														{
															Type dataType = complexfilter.GetStandardParameterValueType();

															if (parameterDescriptor.DataType == dataType)
															{
																fl = true;
															}
														}
														else
														{
															fl = false;
														}
													}
												}
											}
											else
											{
												if (condition.Id == parameterCondition.СonditionId)
												{
													IParameterDescriptor parameterDescriptor = presentation.ParameterDescriptors[parameterCondition.ParаmeterId];

													if (parameterDescriptor != null)
													{
														Type dataType = condition.GetStandardParameterValueType();

														if (parameterDescriptor.DataType == dataType)
														{
															fl = true;
														}
													}
													else
													{
														fl = false;
													}
												}
											}
										}

										if (!fl)
										{
											// A failed match is reported only when the
											// presentation has no descriptor for the parameter id.
											// A descriptor that exists but has a different data
											// type produces no trouble.
											if (presentation.ParameterDescriptors[parameterCondition.ParаmeterId] == null)
											{
												string primitiveName = string.Format(Strings.EventLogChangeFilterConditions, presentation.FullName, eventViewer.Name, filter.Name);

												group.Troubles.Add(new EventLogPrimitiveFiltresTrouble(Strings.EventLogChangeFiltres,
													string.Format(Strings.EventLogChangeFilterConditionsOnPrimitive, eventViewer.Name),
													primitiveName, presentation, eventViewer));
											}
										}
									}
								}
							}
							else
							{
								// Unlike the condition trouble above, this one uses the
								// filter-list message and passes an extra true argument to the
								// trouble.
								string primitiveName = string.Format(Strings.EventLogChangeFiltresList, presentation.FullName, eventViewer.Name);
								group.Troubles.Add(new EventLogPrimitiveFiltresTrouble(Strings.EventLogChangeFiltres,
															   string.Format(Strings.EventLogChangeFilterConditionsOnPrimitive, eventViewer.Name),
															   primitiveName, presentation, eventViewer, true));
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
