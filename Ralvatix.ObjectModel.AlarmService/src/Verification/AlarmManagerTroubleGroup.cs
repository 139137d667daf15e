/*
 * Keeps the verification trouble group for one AlarmManager in step with that manager's lifetime.
 * The constructor subscribes to the manager's Unregistered event, and the handler removes this
 * group from the verification manager's trouble groups. Dispose detaches that handler before
 * disposing the base. Re-verifying first saves the open editors and then asks the verification
 * manager to check the manager again.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.IO;

namespace Ralvatix.ObjectModel.AlarmService.Verification
{
	/// <summary>
	/// Группа ошибок AlarmManager-а.
	/// </summary>
	internal class AlarmManagerTroubleGroup : TroubleGroup
	{
		public static readonly Guid GroupId = new Guid("{D7332334-7AF2-4550-B1BD-2B828A81C3BB}");

		private AlarmManager m_manager;

		/// <summary>
		/// Создает новый экземпляр класса.
		/// </summary>
		/// <param name="manager"></param>
		public AlarmManagerTroubleGroup( AlarmManager manager ) : base( GroupId )
		{
			if ( manager == null )
				throw new ArgumentNullException( "manager", Ralvatix.ObjectModel.AlarmService.Resources.Strings.ArgumentNull );

			m_manager = manager;
			m_manager.Unregistered += new EventHandler ( OnUnregistered );
		}

		/// <summary>
		/// Имя элемента дерева.
		/// </summary>
		public override string Name
		{
			get{ return Ralvatix.ObjectModel.AlarmService.Resources.Strings.AlarmManager; }
		}


		/// <summary>
		/// Освобождает ресурсы занимаемые объектом.
		/// </summary>
		public override void Dispose()
		{
			try
			{
				// Unsubscribing with a new delegate works because delegates built on the same
				// method and target compare equal. The finally block still disposes the base if
				// this line throws.
				m_manager.Unregistered -= new EventHandler ( OnUnregistered );
			}
			finally
			{
				base.Dispose();
			}
		}

		/// <summary>
		/// Перепроверяет проект.
		/// </summary>
		public override void ReVerify()
		{
			Ralvatix.InterfaceProvider.Shell.Instance.EditorManager.SaveEditors();
			VerificationManager.Instance.ReVerify( m_manager );
		}

		private void OnUnregistered(object sender, EventArgs e)
		{
			VerificationManager.Instance.TroubleGroups.Remove ( this );
		}
	}
}
