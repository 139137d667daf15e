using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ScriptHandlers.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	/// <summary>
	/// Compile error in a tag script handler; its fix opens that handler's script editor.
	/// </summary>
	internal class TagScriptHandlerScriptNoCompileTrouble :
		Trouble
	{
		#region Non-public members

		/// <summary>
		/// Связанный с обработчиков скрипта
		/// </summary>
		private readonly ScriptHandlers.TagScriptHandler m_tagHandler;

		#endregion
		#region Public properties

		/// <summary>
		/// Связанный с обработчиков скрипта
		/// </summary>
		public ScriptHandlers.TagScriptHandler TagHandler
		{
			get { return m_tagHandler; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="description">Описание</param>
		/// <param name="tag">Тэг с не компилирующимся обработчиком</param>
		public TagScriptHandlerScriptNoCompileTrouble(
			string name,
			string description,
			ScriptHandlers.TagScriptHandler tag)
			:
			this(name, description, string.Empty, tag)
		{
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="description">Описание</param>
		/// <param name="details">Детали</param>
		/// <param name="tag">Обработчик с ошибкой компиляции</param>
		public TagScriptHandlerScriptNoCompileTrouble(
			string name,
			string description,
			string details,
			ScriptHandlers.TagScriptHandler tag)
			:
			base(name, description, details)
		{
			// The handler must not be null; the owner of its script module must implement
			// IProjectItemBoundObject or the cast throws.
			m_tagHandler = tag;
			((ProjectManaging.IProjectItemBoundObject)
				m_tagHandler.ScriptModule.Client.OwnerObject).Unregistered +=
				OnTagScriptHandlerScriptNoCompileTrouble_Unregistered;
		}

		#endregion

		#region Overrides of VerificationItem

		/// <summary>
		/// Method disposes underlying object
		/// </summary>
		public override void Dispose()
		{
			// Unsubscribes from the same owner object the constructor subscribed to, so the
			// trouble is not kept alive by the event.
			base.Dispose();
			((ProjectManaging.IProjectItemBoundObject)
				m_tagHandler.ScriptModule.Client.OwnerObject).Unregistered -=
				OnTagScriptHandlerScriptNoCompileTrouble_Unregistered;
		}

		#endregion
		#region Event handlers

		/// <summary>
		/// Данная трюблина относится к Разарегистрированному тэгу и ее
		/// необходимо удалить из верификации
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTagScriptHandlerScriptNoCompileTrouble_Unregistered(
			object sender,
			EventArgs e)
		{
			// Drops this trouble from its group once the owning object is unregistered.
			Owner.Troubles.Remove(this);
		}

		#endregion
		#region Public methods

		#region Implementation of any iterfaces and inheritance

		#region Overrides of Trouble

		public override bool IsHasFix
		{
			get { return true; }
		}

		/// <summary>
		/// Method performs fixing of the <see cref="TroubleGroup"/> item
		/// </summary>
		public override void Fix()
		{
			// Reuses an open window for the handler; otherwise a new editor is created with client
			// methods hidden.
			IWnd wnd = Shell.Instance.GetWnd(TagHandler);
			if (wnd != null)
			{
				wnd.Show();
			}
			else
			{
				new ScriptTextEditorView(TagHandler)
				    .EditorControl.IsClientMethodsShow = false;
			}
		}

		#endregion
		#endregion
		#endregion
	}
}
