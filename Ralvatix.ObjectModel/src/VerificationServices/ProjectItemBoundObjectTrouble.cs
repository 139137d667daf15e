using System;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	/// <summary>
	/// Base trouble tied to a project object; it leaves its group when that object is unregistered.
	/// </summary>
	public class ProjectItemBoundObjectTrouble :
		Trouble
	{
		#region Non-public members

		/// <summary>
		/// Объект, для которого проблема определена (не может быть null)
		/// </summary>
		private readonly IProjectItemBoundObject m_troubleOwner;

		#endregion

		#region Constructors

		/// <summary>
		/// Конструктор проблемы тэгового объекта
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="description">Описание</param>
		/// <param name="troubleOwner">
		/// Объект, для которого проблема определена (не может быть null)
		/// </param>
		public ProjectItemBoundObjectTrouble(
			string name,
			string description,
			IProjectItemBoundObject troubleOwner)
			:
			this(name, description, string.Empty, troubleOwner)
		{
		}

		/// <summary>
		/// Конструктор проблемы тэгового объекта
		/// </summary>
		/// <param name="name">Имя</param>
		/// <param name="description">Описание</param>
		/// <param name="details">Детали</param>
		/// <param name="troubleOwner">
		/// Объект, для которого проблема определена (не может быть null)
		/// </param>
		public ProjectItemBoundObjectTrouble(
			string name,
			string description,
			string details,
			IProjectItemBoundObject troubleOwner)
			:
			base(name, description, details)
		{
			// A null owner is rejected because the event subscription and every Fix depend on it.
			if (troubleOwner == null)
			{
				throw new ArgumentNullException(
					"troubleOwner", Strings.ArgumentNull);
			}
			m_troubleOwner = troubleOwner;
			m_troubleOwner.Unregistered += OnUnregistered;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Объект, для которого проблема определена
		/// </summary>
		public IProjectItemBoundObject TroubleOwner
		{
			get { return m_troubleOwner; }
		}

		#endregion

		#region Implementation of any iterfaces and inheritance

		#region Overrides of VerificationItem

		/// <summary>
		/// Метод разрушает базовый для данных ТРЮБЛОВ объект 
		/// (разрегестрирует некоторые события).
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			// Must unsubscribe from the same owner, otherwise the owner's event keeps the disposed
			// trouble alive.
			m_troubleOwner.Unregistered -= OnUnregistered;
		}

		#endregion
		#endregion
		#region Event handlers

		/// <summary>
		/// Данная трюблина относится к Разарегистрированному тэгу и ее
		/// необходимо удалить из верификации
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnUnregistered(object sender, EventArgs e)
		{
			// Owner here is the containing group, not TroubleOwner.
			Owner.Troubles.Remove(this);
		}

		#endregion
	}
}
