/*
 * Attaches sort, filter and selector behaviour to a grid column by replacing its header cell with
 * a DataGridViewSortFilterColumnHeaderCell and storing itself in the column's Tag. Callers plug in
 * actions through the Set methods; each action is configured with the given service provider,
 * stored on the header cell, and its ActionChanged event is routed back here. The wrapper
 * re-raises those changes as SortingChanged, FilterChanged or SelectorChanged, so listeners
 * subscribe on the wrapper rather than on the actions.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewSortFilterColumnWrapper
    {
        /// <summary>
        /// Holds the current filter, sorter and selector actions; every method here reads or writes
        /// them through this cell.
        /// </summary>
        private readonly DataGridViewSortFilterColumnHeaderCell HeaderCellEx = new DataGridViewSortFilterColumnHeaderCell();

        public DataGridViewSortFilterColumnWrapper(DataGridViewColumn column)
        {
            Constraints.CheckNotNull(column, "column");
            this.Column = column;
            this.PrepareColumnHeader();
            // Lets code that holds only the column find its wrapper again; any earlier Tag value
            // is overwritten.
            column.Tag = this;
        }
          private void PrepareColumnHeader()
        {
            this.HeaderCellEx.EnableSortingFiltering = true;
            this.Column.HeaderCell = this.HeaderCellEx;
        }

        public event EventHandler<ActionEventArgs> SortingChanged;

        public event EventHandler<ActionEventArgs> FilterChanged;

        public event EventHandler<ActionEventArgs> SelectorChanged;

        #region Methods

        public DataGridViewColumn Column { get; set; }

        public void SetFilterAction(ActionBase strategyBase, IServiceProvider serviceProvider)
        {
            // A null action is ignored, leaving any action already on the header cell in place.
            if (strategyBase == null)
            {
                return;
            }

            strategyBase.Configure(serviceProvider);
            HeaderCellEx.Filter = strategyBase;
            // From here on, changes raised by this filter reach FilterChanged through
            // OnFilterActionChanged.
            HeaderCellEx.Filter.ActionChanged += OnFilterActionChanged;
        }


        public void SetFilterAction(ActionBase strategyBase, IServiceProvider serviceProvider, bool isActive, string filteringValue)
        {
            if (strategyBase == null)
            {
                return;
            }

            strategyBase.Configure(serviceProvider);
            HeaderCellEx.Filter = strategyBase;
            // Active is set before the handler is attached, so this initial state is not re-raised
            // as FilterChanged by this wrapper.
            HeaderCellEx.Filter.Active = isActive;
           

            // The value is pushed only to actions implementing IFilteringSelecionParametersAction,
            // and only when non-empty; otherwise the action keeps its own value.
            if ((HeaderCellEx.Filter as IFilteringSelecionParametersAction) != null && !string.IsNullOrEmpty(filteringValue))
            {
                (HeaderCellEx.Filter as IFilteringSelecionParametersAction).SetFilteringValue(filteringValue);
            }

            HeaderCellEx.Filter.ActionChanged += OnFilterActionChanged;
        }


        void OnFilterActionChanged(object sender, ActionEventArgs e)
        {
            this.ApplyFilter(e);
        }


        public void SetSortingAction(IAction action, IServiceProvider serviceProvider)
        {
            if (action == null)
            {
                return;
            }

            action.Configure(serviceProvider);
            HeaderCellEx.Sorter = action;
            HeaderCellEx.Sorter.ActionChanged += OnSortingActionChanged;
        }

        public void SetSortingAction(IAction action, IServiceProvider serviceProvider, bool isActive, bool sortingAccending)
        {
            if (action == null)
            {
                return;
            }

            action.Configure(serviceProvider);
            HeaderCellEx.Sorter = action;
            HeaderCellEx.Sorter.Active = isActive;


            // Direction is applied only when the sorter implements IAccendingStatusSortingAction,
            // while isActive is applied to any sorter.
            if ((HeaderCellEx.Sorter as IAccendingStatusSortingAction) != null)
            {
                (HeaderCellEx.Sorter as IAccendingStatusSortingAction).SetAccendingStatus(sortingAccending);
            }

            HeaderCellEx.Sorter.ActionChanged += OnSortingActionChanged;
        }


        void OnSortingActionChanged(object sender, ActionEventArgs e)
        {
            this.ApplySorting(e);
        }


        public void SetSelectorAction(IAction action, IServiceProvider serviceProvider)
        {
            if (action == null)
            {
                return;
            }

            action.Configure(serviceProvider);
            HeaderCellEx.Selector = action;
            HeaderCellEx.Selector.ActionChanged += OnSelectorActionChanged;
        }

        /// <summary>
        /// Same steps as the filter overload, applied to the selector slot and raising
        /// SelectorChanged.
        /// </summary>
        public void SetSelectorAction(IAction action, IServiceProvider serviceProvider, bool isActive, string selectonValue)
        {
            if (action == null)
            {
                return;
            }

            action.Configure(serviceProvider);
            HeaderCellEx.Selector = action;
            HeaderCellEx.Selector.Active = isActive;


            if ((HeaderCellEx.Selector as IFilteringSelecionParametersAction) != null && !string.IsNullOrEmpty(selectonValue))
            {
                (HeaderCellEx.Selector as IFilteringSelecionParametersAction).SetFilteringValue(selectonValue);
            }

            HeaderCellEx.Selector.ActionChanged += OnSelectorActionChanged;
        }


        void OnSelectorActionChanged(object sender, ActionEventArgs e)
        {
            this.ApplySelector(e);
        }


        public bool SortingActive()
        {
            // False when no sorter has been set yet.
            return HeaderCellEx.Sorter != null && HeaderCellEx.Sorter.Active;
        }

        public void ResetSorting()
        {
            // With no sorter this does nothing; otherwise only the Active flag is cleared.
            if (HeaderCellEx.Sorter != null)
            {
                HeaderCellEx.Sorter.Active = false;
            }
        }

        /// <summary>
        /// Public, so callers can raise SortingChanged with their own arguments; nothing happens
        /// when no one has subscribed.
        /// </summary>
        public void ApplySorting(ActionEventArgs e)
        {
            if (SortingChanged != null)
            {
                this.SortingChanged(this, e);
            }
        }

        public void ApplyFilter(ActionEventArgs e)
        {
            if (FilterChanged != null)
            {
                this.FilterChanged(this, e);
            }
        }

        public void ApplySelector(ActionEventArgs e)
        {
            if (SelectorChanged != null)
            {
                this.SelectorChanged(this, e);
            }
        }

        #endregion
    }
}
