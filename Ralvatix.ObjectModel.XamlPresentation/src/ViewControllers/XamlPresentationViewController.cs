using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.XamlPresentation.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.XamlPresentation.ViewControllers
{
    /// <summary>
    /// Контроллер отображения <see cref="XamlPresentation"/>
    /// </summary>
    sealed internal class XamlPresentationViewController : PresentationViewController, IScriptShown
    {
        /// <summary>
        /// Иконка для графических отображений (Normal).
        /// </summary>
        public const string NormalIconName = "Xaml.ico";

        /// <summary>
        /// Используется для доступа к окну редактора.
        /// </summary>
        private IWnd m_editorWindow;

        /// <summary>
        /// Find the presentation bound with this view controller.
        /// </summary>
        public XamlPresentation XamlPresentation
        {
            // Throws if the model item is not a XamlPresentation.
            get { return (XamlPresentation)ModelItem; }
        }

        /// <summary>
        /// Gets the normal graphics icon.
        /// </summary>
        protected override System.Drawing.Icon NormalIcon
        {
            get { return Ralvatix.ObjectModel.XamlPresentation.Resources.LR.GetIcon(NormalIconName); }
        }

        /// <summary>
        /// Gets the library part graphics icon.
        /// </summary>
        protected override System.Drawing.Icon LibraryPartIcon
        {
            get { return Ralvatix.ObjectModel.XamlPresentation.Resources.LR.GetIcon("XamlLinked.ico"); }
        }

        /// <summary>
        /// Gets the question to save the presentation. Appears at close.
        /// </summary>
        /// <value>The save question.</value>
        protected override string SaveQuestion
        {
            get
            {
                return StringUtilities.Format(Strings.SaveXamlPresentation, XamlPresentation.Name);
            }
        }

        #region Options Verb Functions
        /// <summary>
        /// Открывает событие для редактирования, - перед этим создав редактор.
        /// </summary>
        public void EditScript()
        {
            // Find the presentation bound with this view controller.
            var presentation = XamlPresentation;

            // Получение окна текущего редактора.
            var window = Shell.Instance.GetWnd(presentation.XamlView.ScriptModule);

            // The window is keyed by the script module, so there is only one script editor window
            // per presentation.
            if (window != null)
            {
                // Если существует, то просто востанавливается окно.
                window.Show();
                return;
            }

            // Если окна НЕ существует, то создаются редактор и окно.
            var scriptEditor = new ScriptTextEditorView(
                presentation.XamlView.ScriptModule,
                ((ObjectTreeNode)presentation.Owner.Owner).Name + "." + presentation.Name);

            // Модули скриптов не имеют своего имени; подписываемся на переименование объекта.
            presentation.NameChanged += OnNameChanged;
            // Package тоже на это подпишемся, т.к. имя этого XamlPresentation'а получается как "Package.a".
            if (presentation.Owner != null && presentation.Owner.Owner != null)
            {
                ((ObjectTreeNode)presentation.Owner.Owner).NameChanged += OnNameChanged;
            }

            // Создает окно.
            m_editorWindow = CreateWindow(
                presentation.XamlView.ScriptModule,
                scriptEditor.EditorControl,
                scriptEditor);

            // The editor title is built from the owner's owner and the presentation name. A rename
            // of either is handled by OnNameChanged.
            m_editorWindow.Icon = Ralvatix.ObjectModel.XamlPresentation.Resources.LR.GetIcon("ScriptType.ico").ToBitmap();

            // Подпись на системные сообщения из меню.
            m_editorWindow.CommandSender.Advise(scriptEditor);

            // Both handlers are removed again in OnEditorWindowClosed.
            m_editorWindow.Closing += OnEditorWindowClosing;
            m_editorWindow.Closed += OnEditorWindowClosed;

            // Отображает окно с закладками.
            m_editorWindow.Show();
        }

        /// <summary>
        /// Выполняет глагол "Редактировать" объекта.
        /// </summary>
        /// <remarks>
        /// Opens the XAML presentation editor window, creating it when it does not exist yet.
        /// </remarks>
        protected override void DoEditVerb()
        {
            // Если окна НЕ существует, то создаются редактор и окно.
            IWnd window = Shell.Instance.GetWnd(string.Concat(EditVerbId, XamlPresentation.GetHashCode()));
            // The markup editor window is looked up and created with the same id made from the
            // verb and the hash code.
            if (window == null)
            {
                var editor = new XamlPresentationEditorControl() { Dock = DockStyle.Fill };

                window = CreateWindow(
                    string.Concat(EditVerbId, XamlPresentation.GetHashCode()),
                    editor,
                    editor);

                window.Icon = NormalIcon.ToBitmap();

                // The editor needs the window before the presentation is opened in it.
                editor.Initialize(window);
                editor.OpenPresentation(XamlPresentation);
            }

            // Если существует, то просто востанавливается окно.
            window.Show();
        }

        /// <summary>
        /// This method can be overridden in derived classes to take custom action upon closing event.
        /// </summary>
        /// <param name="sender">Not <see langword="null"/>.</param>
        /// <param name="e">Not <see langword="null"/>.</param>
        protected override void OnClosing(object sender, CancelEventArgs e)
        {
            // Only markup editors with unsaved changes ask the user; the script editor window asks
            // in OnEditorWindowClosing.
            if (!(sender is IWnd))
            {
                return;
            }

            var xpEditor = ((IWnd)sender).Editor as XamlPresentationEditorControl;

            if (xpEditor == null || !xpEditor.HasChanges)
            {
                return;
            }

            DialogResult result = MessageBox.Show(
                SaveQuestion,
                Strings.Warning,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Warning,
                MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(this));

            if (result == DialogResult.Yes)
            {
                xpEditor.Save();
            }
            else if (result == DialogResult.Cancel)
            {
                // Cancel keeps the window open; No closes it and discards the changes.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// This virtual method is called right away after there is a confirmation that the window has been closed.
        /// </summary>
        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            // Only a script editor window is unhooked from commands and disposed here.
            var editor = Window.Editor as ScriptTextEditorView;
            if (editor != null)
            {
                Window.CommandSender.UnAdvise(editor);
                editor.Dispose();

                if (Window != null)
                {
                    Window = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Запуск редактирования скрипта для свойства в окне свойств.
        /// </summary>
        public void EditScript(object @object)
        {
            EditScript();
        }

        #region ----- Вспомогательное-----
        /// <summary>
        /// Обработчик переименования редактируемого модуля скрипта.
        /// </summary>
        /// <param name="sender">не нужен.</param>
        /// <param name="e">не нужен.</param>
        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            // The same title format as in EditScript.
            m_editorWindow.Text = ((ObjectTreeNode)XamlPresentation.Owner.Owner).Name + "." + XamlPresentation.Name;
        }

        /// <summary>
        /// обработчик закрытия окна. Для сохранения контента при закрытии.
        /// </summary>
        /// <param name="sender">не нужен.</param>
        /// <param name="e">Позволяет отменить закрытие.</param>
        private void OnEditorWindowClosing(object sender, CancelEventArgs e)
        {
            // This window was created with a ScriptTextEditorView as its editor, so the cast
            // holds.
            var presentationEditor = (ScriptTextEditorView)m_editorWindow.Editor;

            if (presentationEditor.IsDirty)
            {
                var result = MessageBox.Show(
                    StringUtilities.Format(Strings.QuestionToSave, m_editorWindow.Text),
                    Ralvatix.Tools.HostFramework.HostConfiguration.Instance.Name,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                switch (result)
                {
                    case DialogResult.Yes:
                        presentationEditor.Save();
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Обработчик закрытия редактирования.
        /// </summary>
        /// <param name="sender">не нужен.</param>
        /// <param name="e">не нужен.</param>
        private void OnEditorWindowClosed(object sender, EventArgs e)
        {
            // Отписаться.
            XamlPresentation.NameChanged -= OnNameChanged;
            // Package тоже отпишемся, т.к. имя этого XamlPresentation'а получается как "Package.a".
            if (XamlPresentation.Owner != null && XamlPresentation.Owner.Owner != null)
            {
                ((ObjectTreeNode)XamlPresentation.Owner.Owner).NameChanged -= OnNameChanged;
            }

            // Clearing the field makes the next EditScript call build a new editor and window.
            m_editorWindow.Closed -= OnEditorWindowClosed;
            m_editorWindow.Closing -= new CancelEventHandler(OnEditorWindowClosing);

            m_editorWindow = null;
        }
        #endregion
    }
}
