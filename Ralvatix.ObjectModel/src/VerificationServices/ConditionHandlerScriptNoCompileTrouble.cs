/*
 * Verification trouble for a condition script handler whose fix opens that handler in the script
 * editor. From construction until Dispose it listens to the handler's Unregistered event. When
 * that event fires, it removes itself from its owner's trouble list, so the trouble disappears
 * along with the handler.
 */
namespace Ralvatix.ObjectModel.VerificationServices
{
    using System;
    using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
    using Ralvatix.ObjectModel.ConditionManaging.Design;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.Tools.VerificationServices;
    using Ralvatix.InterfaceProvider;

    /// <summary>
    ///Класс, описывающий проблему c нерабочим обработчиком-скриптом условия.
    /// </summary>
    internal sealed class ConditionHandlerScriptNoCompileTrouble : Trouble
    {
        private readonly ConditionScriptHandler m_conditionHandler;

        public ConditionScriptHandler ConditionHandler
        {
            get
            {
                return m_conditionHandler;
            }
        }

        public ConditionHandlerScriptNoCompileTrouble(string name, string description, ConditionScriptHandler conditionHandler)
            : this(name, description, string.Empty, conditionHandler)
        {
        }

        public ConditionHandlerScriptNoCompileTrouble(string name, string description, string details, ConditionScriptHandler conditionHandler)
            : base(name, description, details)
        {
            m_conditionHandler = conditionHandler;
            // conditionHandler must not be null. The event subscription keeps this trouble
            // referenced by the handler until Dispose removes it.
            m_conditionHandler.Unregistered += OnConditionHandler_Unregistered;
        }

        public override void Dispose()
        {
            base.Dispose();
            m_conditionHandler.Unregistered -= OnConditionHandler_Unregistered;
        }

        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }

        public override void Fix()
        {
            // An already open window for the handler is shown; otherwise a new editor view is
            // created with client methods hidden.
            var win = Shell.Instance.GetWnd(ConditionHandler);
            if (win != null)
                win.Show();
            else
            {
                var view = new ConditionScriptTextEditorView(ConditionHandler);
                view.EditorControl.IsClientMethodsShow = false;
            }
        }

        private void OnConditionHandler_Unregistered(object sender, EventArgs e)
        {
            // Owner must be set by the time the handler is unregistered.
            Owner.Troubles.Remove(this);
        }
    }
}
