/*
 * Walks through a non-empty set of dynamic primitives one at a time, letting the user pick
 * reactions and transformations to clear on each, then shows a summary and applies the removal.
 * CreateSelectionPage builds a page for whichever primitive the shared _currentPrimitiveIndex
 * points at. Next stores that page's choices in two dictionaries keyed by primitive and advances
 * the index, while Back lowers it. Once the index reaches the array length, GetNextPage switches
 * to the summary page, which is built from the same dictionaries. Ok runs PerformClean, which
 * removes the chosen reactions from each primitive and clears the algorithm of each chosen
 * transformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine.Design.CleanReactionsWizard
{
	public sealed class CleanReactionsAnimationsWizard : WizardBase
	{
		#region Constructors
		public CleanReactionsAnimationsWizard(IEnumerable<DynamicPrimitive> primitives)
			: base(Strings.CleanReactionsTransformationsWizard_Title)
		{
			Constraints.ParameterNotNull(primitives, "primitives");
			_primitives = primitives.ToArray();
			// An empty set is rejected because CurrentPrimitive reads position 0 as soon as the
			// first selection page is created.
			if (_primitives.Length == 0)
			{
				throw new ArgumentException("primitives");
			}

			_currentPrimitiveIndex = 0;

			ShowConfirmationWindow = false;
			WizardIcon = LR.GetIcon("delreaction.ico");
		}
		#endregion

		#region Private methods
		protected override string Init()
		{
			AddPage(SelectTransformationsPageId,
				CreateSelectionPage,
				nextPage => GetNextPage(),
				page => GetButtonState(),
				GetSelectedReactionsTransformations);
			AddPage(SummaryPageId,
				CreateSummaryPage,
				nextPage => "",
				page => GetButtonState(),
				CleanSelectedReactionsTransformations);
			return SelectTransformationsPageId;
		}

		/// <summary>
		/// Button states depend only on the index. On the first primitive the first slot is enabled
		/// and the third disabled. Further primitives keep only the third disabled. When the index
		/// equals the length, the last-page defaults apply.
		/// </summary>
		private ButtonsState GetButtonState()
		{
			if (_currentPrimitiveIndex == 0)
			{
				return new ButtonsState(
					ButtonStateEnum.Enabled,
					ButtonStateEnum.Unchanged,
					ButtonStateEnum.Disabled,
					ButtonStateEnum.Unchanged);
			}
			if (_currentPrimitiveIndex < _primitives.Length)
			{
				return new ButtonsState(
					ButtonStateEnum.Unchanged,
					ButtonStateEnum.Unchanged,
					ButtonStateEnum.Disabled,
					ButtonStateEnum.Unchanged);
			}
			return DefaultButtonsStateForLastPage();
		}

		private string GetNextPage()
		{
			// With three primitives, the index is 3 after the third Next, so the summary follows.
			// Before that, the selection page is shown again for the next primitive.
			return (_currentPrimitiveIndex >= _primitives.Length) ? SummaryPageId : SelectTransformationsPageId;
		}

		private void GetSelectedReactionsTransformations(IWizardPage page, WizardAction action)
		{
			switch (action)
			{
				case WizardAction.Back:
					--_currentPrimitiveIndex;
					break;
				case WizardAction.Next:
					// Revisiting a primitive after Back replaces its earlier entry by key rather
					// than adding a second one.
					_selectedTransformations[CurrentPrimitive] = _selectionPage.SelectedTransformations;
					_selectedReactions[CurrentPrimitive] = _selectionPage.SelectedReactions;
					++_currentPrimitiveIndex;
					break;
				case WizardAction.Ok:
					// Ok applies whatever selections the dictionaries hold at that moment.
					PerformClean();
					break;
			}
		}

		private void CleanSelectedReactionsTransformations(IWizardPage page, WizardAction action)
		{
			switch (action)
			{
				case WizardAction.Back:
					// Back from the summary moves the index from the length to the last primitive,
					// so its selection page is shown again.
					--_currentPrimitiveIndex;
					break;
				case WizardAction.Ok:
					PerformClean();
					break;
			}
		}

		private void PerformClean()
		{
			foreach (KeyValuePair<DynamicPrimitive, Reaction[]> pair in _selectedReactions)
			{
				var primitive = pair.Key;
				foreach (var reaction in pair.Value)
				{
					primitive.Reactions.Remove(reaction);
				}
			}
			foreach (KeyValuePair<DynamicPrimitive, Transformation[]> pair in _selectedTransformations)
			{
				foreach (var transformation in pair.Value)
				{
					// Transformations stay on the primitive. Only their algorithm is cleared,
					// whereas chosen reactions are taken out of the collection.
					transformation.Algorithm = null;
				}
			}
		}

		private IWizardPage CreateSelectionPage()
		{
			_selectionPage = new SelectReactionsTransformationsControl(CurrentPrimitive);
			return _selectionPage;
		}

		private IWizardPage CreateSummaryPage()
		{
			_summaryPage = new SummaryDescriptionControl(_selectedReactions, _selectedTransformations);
			return _summaryPage;
		}

		/// <summary>
		/// This is valid only while the index is below the array length. At the summary stage the
		/// index equals the length and indexing would throw.
		/// </summary>
		private DynamicPrimitive CurrentPrimitive
		{
			get { return _primitives[_currentPrimitiveIndex]; }
		}
		#endregion

		#region Private fields
		private const string SelectTransformationsPageId = "SelectTransformationsPage";
		private const string SummaryPageId = "SummaryPage";

		private SelectReactionsTransformationsControl _selectionPage;
		private SummaryDescriptionControl _summaryPage;

		private readonly DynamicPrimitive[] _primitives;
		private int _currentPrimitiveIndex;

		private readonly Dictionary<DynamicPrimitive, Reaction[]> _selectedReactions = new Dictionary<DynamicPrimitive, Reaction[]>();
		private readonly Dictionary<DynamicPrimitive, Transformation[]> _selectedTransformations = new Dictionary<DynamicPrimitive, Transformation[]>();
		#endregion
	}
}
