using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using System.Windows.Forms;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.AlarmService.ViewControllers
{
	/// <summary>
	/// Редактор селекторов доступа к сигналам режимов
	/// </summary>
	public sealed class TagDescriptorAlarmAccessEditor
	{
		/// <summary>
		/// Идентификатор темы работы с системой помощи.
		/// </summary>
		private const string HelpTopicId = "TagsAccessSettingsWindow";

		/// <summary>
		/// Project security settings passed to every per-condition editor page.
		/// </summary>
		private readonly ProjectSecuritySettings m_securitySettings;
		/// <summary>
		/// Conditions whose access lists are edited; each one becomes a separate page of the
		/// dialog, keyed by its Name.
		/// </summary>
		private readonly AlarmConditionSecurityObjectCollection m_securityObjects;

		/// <summary>
		/// Optional undo text; when null or empty the dialog falls back to the generic
		/// security-changed message.
		/// </summary>
		private string m_undoMesage;

		/// <summary>
		/// Создает новый экземпляр класса
		/// </summary>
		/// <param name="securitySettings">Настройки безопасности проекта</param>
		/// <param name="securityObjects">Коллекция объектов безопасности</param>
		public TagDescriptorAlarmAccessEditor(ProjectSecuritySettings securitySettings, AlarmConditionSecurityObjectCollection securityObjects)
		{
			m_securitySettings = securitySettings;
			m_securityObjects = securityObjects;
		}

		/// <summary>
		/// Устанавливает строку комментария для элемента транзакции.
		/// </summary>
		/// <value>The undo message.</value>
		public string UndoMessage
		{
			set{ m_undoMesage = value; }
		}

		/// <summary>
		/// Отображает редактор коллекции.
		/// </summary>
		/// <param name="isReadOnly"></param>
		public void Show(bool isReadOnly)
		{
            // With isReadOnly true the dialog and every editor page are read-only, so the user can
            // look but not change.
            using ( PropertySheetsDialog dlg = new PropertySheetsDialog( isReadOnly ) )
			{
				dlg.Icon			= LR.GetIcon("AlarmAccess.ico");
				dlg.Text			= Strings.EditTagAlarmPermision;
				dlg.Width			= 850;
				dlg.UndoPolicy      = UndoPolicy.Current;
				dlg.UndoMessage     = !string.IsNullOrEmpty( m_undoMesage ) ? m_undoMesage : Strings.SecuritySettingsChanged;
				
				// Builders hold the edited copies keyed by condition name, so names must be unique
				// or Add throws ArgumentException.
				Dictionary<string, SecurityObjectCollectionBuilder> builders = new Dictionary<string, SecurityObjectCollectionBuilder> ( );
				// Page order follows enumeration order of the collection: 0, 1, 2 and so on.
				int index = 0;
				foreach ( AlarmConditionSecurityObject securityObject in m_securityObjects )
				{
					SecurityObjectCollectionBuilder builder = new SecurityObjectCollectionBuilder ( securityObject.SecurityObjects );
					builders.Add ( securityObject.Name, builder );
					SecurityObjectEditor editor = new SecurityObjectEditor ( "VisualizeCondition",
						builder, m_securitySettings, new ChildProtectedObserver ( false ), isReadOnly ) { Dock = DockStyle.Fill, HelpId = HelpTopicId };

					dlg.PropertySheetContainerControl.PropertySheets.Add ( editor, securityObject.Name, index++ );
				}

				// Cancelling leaves every condition unchanged, because builders are written back
				// only after OK.
				if ( dlg.ShowDialog ( ) != DialogResult.OK )
				{
					return;
				}

				// Edits are applied by name lookup, which relies on the collection indexer
				// returning the same condition for that name.
				foreach ( AlarmConditionSecurityObject securityObject in m_securityObjects )
				{
					var conditionSecurityObject = ( AlarmConditionSecurityObject ) m_securityObjects[securityObject.Name];
					// The whole access list is replaced with the builder's result, not merged.
					conditionSecurityObject.SecurityObjects = builders[securityObject.Name].ToSecurityObjectCollection ( );
				}
			}

		}
	}

	/// <summary>
	/// Расширение контроллера представления
	/// для обеспечения возможности редактирования прав доступа к сигналам в Alarm режиме
	/// </summary>
	internal sealed class TagDescriptorAlarmAccessExtension : ViewControllerExtension
	{
		/// <summary>
		/// Идентификатор глагола редактирования прав доступа к сигналам в Alarm режиме
		/// </summary>
		public static readonly Guid TagDescriptorAlarmAccessId = new Guid("{89351DBD-6096-400b-987F-B0BFF3E5DAD4}");

		/// <summary>
		/// Глагол редактирования прав доступа к сигналам в Alarm режиме
		/// </summary>
		private static readonly Verb m_tagDescAlarmAccessVerb = new Verb(
			TagDescriptorAlarmAccessId,
			Strings.EditTagAlarmPermision,
			Strings.EditTagAlarmPermisionDescription,
			LR.GetIcon("AlarmAccess.ico")
			);
				
		/// <summary>
		/// Выполняет глагол.
		/// </summary>
		/// <param name="controllerToExtend">Контроллер представления,
		/// для которого реализуется расширение.</param>
		/// <param name="id">Идентификатор глагола.</param>
		/// <returns>true - глагол выполнен успешно, false - неудачно.</returns>
		public override bool DoVerb(ViewController controllerToExtend, Guid id)
		{
			// Only this extension's verb is handled here; all other ids go to the base
			// implementation.
			if (id == TagDescriptorAlarmAccessId )
				return EditAlarmAccess( controllerToExtend );
			return base.DoVerb( controllerToExtend, id );
		}

		/// <summary>
		/// Редактирует права доступа в Alarm режиме.
		/// </summary>
		private static bool EditAlarmAccess(ViewController controllerToExtend)
		{
			// Controllers bound to anything other than a TagDescriptor do nothing and still report
			// success.
			var tagDescriptor = controllerToExtend.ModelItem as TagDescriptor;
			if (tagDescriptor != null )
			{
				// Null or empty condition sets open no dialog, matching the enable rule in
				// IsVerbEnabled.
				if (tagDescriptor.AlarmConditionSecurityObject != null && tagDescriptor.AlarmConditionSecurityObject.Count > 0)
				{
					var editor = new TagDescriptorAlarmAccessEditor(
						Ralvatix.ObjectModel.ProjectManaging.Project.Instance.SecuritySettings,
						tagDescriptor.AlarmConditionSecurityObject);

					editor.UndoMessage = Ralvatix.ObjectModel.AlarmService.Resources.Strings.EditTagAlarmPermision;

					// Editing is allowed only in design mode on a writable descriptor; otherwise
					// the dialog opens read-only.
					editor.Show(tagDescriptor.IsReadOnly || !tagDescriptor.IsDesignMode);
				}
			}
			// Returns true even when no dialog was shown or the user cancelled.
			return true;
		}

		/// <summary>
		/// Определяет включен ли определенный глагол.
		/// </summary>
		/// <param name="controllerToExtend">Контроллер представления,
		/// для которого реализуется расширение.</param>
		/// <param name="verb">Глагол.</param>
		/// <returns>true - включен, false - выключен.</returns>
		public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb )
		{
			// The verb is enabled only for a TagDescriptor with at least one alarm condition.
			if ( verb.Id == TagDescriptorAlarmAccessId )
			{
				TagDescriptor tagDescriptor = controllerToExtend.ModelItem as TagDescriptor;
				return tagDescriptor != null && tagDescriptor.AlarmConditionSecurityObject != null && tagDescriptor.AlarmConditionSecurityObject.Count > 0;
			}
			return base.IsVerbEnabled( controllerToExtend, verb );
		}

		/// <summary>
		/// Обновляет коллекцию глаголов для ViewController-а
		/// </summary>
		/// <param name="controllerToExtend">Контроллер представления,
		/// для которого обновляются глаголы.</param>
		/// <param name="verbs">Список глаголов</param>
		public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs )
		{
			// The verb is listed only when it could actually run.
			if ( IsVerbEnabled(controllerToExtend, m_tagDescAlarmAccessVerb) )
				verbs.Add( m_tagDescAlarmAccessVerb );
			base.UpdateTasksCommandVerbs( controllerToExtend, verbs );
		}

		/// <summary>
		/// Обновляет коллекцию глаголов для ViewController-а
		/// </summary>
		/// <param name="controllerToExtend">Контроллер представления,
		/// для которого обновляются глаголы.</param>
		/// <param name="verbs">Список глаголов</param>
		/// <param name="isChecked">Новое состояние переключателя.</param>
		public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked )
		{
			// When unchecked the verb is added without checking whether it is enabled.
			if (isChecked)
			{
				if ( IsVerbEnabled(controllerToExtend, m_tagDescAlarmAccessVerb) )
					verbs.Add( m_tagDescAlarmAccessVerb );
			}
			else
				verbs.Add( m_tagDescAlarmAccessVerb );
			base.UpdateTasksCommandVerbs( controllerToExtend, verbs );
		}
	}
}
