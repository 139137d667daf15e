/*
 * An undo command for a chart property change. It suppresses the chart's view notifications while
 * the old value is restored, then reloads the view. The constructor is private, so each instance
 * comes from the static factory or from CreateReversed.
 */
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
    sealed class ChartPropertyChangedUndoCommand<PropertyType>:
        PropertyCommand<PropertyType>
    {
        private ChartPropertyChangedUndoCommand(
            string name,
            ChartReportItem target,
            string propertyName,
            PropertyType oldValue)
            : base(name, target, propertyName, oldValue)
        {
        }

        public static Transaction CreateTransaction(
            UndoPolicy strategy,
            string name,
            ChartReportItem target,
            string propertyName,
            PropertyType oldValue)
        {
            // Returns null when there is no undo policy or it cannot record undo, so callers must
            // check the result before committing.
            if (strategy != null && strategy.CanUndo())
                return new Transaction(strategy.BeginTransaction(
                    new ChartPropertyChangedUndoCommand<PropertyType>(
                    name, target, propertyName, oldValue)), strategy);
            else
                return null;
        }

        private ChartReportItem Target
        {
            get { return (ChartReportItem)((UndoCommand)this).Target; }
        }

        protected override UndoCommand CreateReversed()
        {
            // The base reversal is rebuilt as this type so that the opposite command keeps the
            // lock-and-reload behaviour.
            PropertyCommand<PropertyType> reversed = (PropertyCommand<PropertyType>)base.CreateReversed();
            return new ChartPropertyChangedUndoCommand<PropertyType>(reversed.Name,
                (ChartReportItem)reversed.Target, reversed.PropertyName, reversed.OldValue);
        }

        protected override void BeforeUndo()
        {
            Target.LockViewNotification();
        }

        protected override void AfterUndo()
        {
            // Pairs with BeforeUndo: the notification lock taken there is released here, and the
            // view is then rebuilt from the restored values.
            Target.UnlockViewNotification();
            Target.ReloadView();
        }
    }
}
