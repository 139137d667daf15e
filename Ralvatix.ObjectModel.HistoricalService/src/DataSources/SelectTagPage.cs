/*
 * First page of the trend wizard, where the user picks either a tag descriptor or a history source
 * in a project browser. Picking a tag sends the wizard to attribute selection, while picking a
 * history source skips to the time settings page because the source already names one attribute
 * and a settings group. SelectedItemChanged decides whether Next is allowed. Verify checks a
 * chosen history source and caches the resolved tag and settings group name in m_tag and
 * m_settingsGroupName. ApplyChanges then writes the tag locator, attributes and settings group
 * name onto the owner wizard.
 */
using System.Windows.Forms;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{

	internal class SelectTagPage : DataSourceWizardPage
	{

        #region Fields

		public const string NameForTrendWizard = "SelectTagPageForTrendWizard";

        private readonly bool m_canBack;
        private readonly TrendDataSourceWizard m_owner;
        /// <summary>
        /// Set in SelectedItemChanged: for a tag, whether its preferred path type is supported in
        /// the current context; otherwise, whether the selection is a history source.
        /// </summary>
        private bool m_canForward;
        private ProjectBrowserControlEx m_control;
        private string m_settingsGroupName;
        /// <summary>
        /// Tag resolved by VerifyHistorySource; it is reset to null on every selection change, so
        /// it is only set when the current history source passed verification.
        /// </summary>
        private TagDescriptor m_tag;
	    #endregion

        #region Properties

        /// <summary>
        /// ”правл€ющий контрол
        /// </summary>
        public override Control Control
        {
            get { return m_control; }
        }	
		#endregion

        #region Members

        /// <summary>
        /// —оздает элемент страницы управлени€.
        /// </summary>
        /// <param name="report">—сылка на объект отчета</param>
        /// <param name="pageName">»м€ страницы</param>
        /// <param name="owner"> ласс владелец</param>
        /// <param name="canBack"> нопка"ЌазadТ будет доступна</param>
        public SelectTagPage(Report report, string pageName, TrendDataSourceWizard owner, bool canBack) :
            base(report, pageName)
		{
			m_owner = owner;
			m_canBack = canBack;
		}

		/// <summary>
		/// ›тот метод вызываетс€ при окончании работы с текущей страницей.
		/// </summary>
		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
			m_control.SaveState();
			var source = m_control.SelectedElement as HistorySource;
			if (source != null)
			{
				// A history source whose verification did not run or failed leaves m_tag null, and
				// the owner's locator is cleared instead of being built.
				if (m_tag != null)
					ApplyChangesForHistorySource(source);
				else
					m_owner.TagLocator = null;
			}
			else
			{
				var tag = m_control.SelectedElement as TagDescriptor;
				if (tag != null)
				{
                    //—двиг таг дескриптера влеую€ на атрибуты.
                    //  огда поменено деревие предидущий таг дескриптер может быть
                    //не связан, что бы избежать ошибки проверим существован ли предидущий таг дескриптер.
                    //≈сли он не найден то значит что это не тот таг дескриптер и нужно обнулит атрибуты.
					var newTL = CreateLocator(tag);
					// Example: the owner held a locator for tag "A" with attributes {"X"};
					// choosing tag "B" empties the attributes, while choosing "A" again keeps
					// {"X"}. With no earlier locator the attributes are kept as they are.
					if (m_owner.TagLocator != null && newTL.TagDescriptorName != m_owner.TagLocator.TagDescriptorName)
						m_owner.Attributes = new string[0];
					m_owner.TagLocator = newTL;
				}
				else
				{
					// —брос настроек, на случай если страница была очищена
					m_owner.TagLocator = null;
					m_owner.Attributes = new string[0];
				}
			}
		}

		/// <summary>
		/// ¬ызываетс€ по нажатию "указать атрибуты"
		/// </summary>
		public override bool Verify(WizardAction action)
		{
			// Only Next on the trend wizard's instance of the page is checked, and only a history
			// source selection can fail; tags and other actions pass.
			if (action == WizardAction.Next && PageName == NameForTrendWizard)
			{
                var sorceErrorMessage = string.Empty;
                var verified = true;
				var source = m_control.SelectedElement as HistorySource;
				if (source != null)
                    verified = VerifyHistorySource(source, out sorceErrorMessage);

                if (!verified) {
                        using (var mb = new MessageDialog(sorceErrorMessage))
                            mb.ShowDialog();
                }
				return verified;
			}
			return true;
		}

		/// <summary>
		/// ¬озращает следующую страницу.
		/// </summary>
		///  <returns>—трока с именем страницы</returns>
		public override string NextPage(IWizardPage page)
		{
			// Attribute selection is skipped for history sources because
			// ApplyChangesForHistorySource already sets a single attribute.
			return m_control.SelectedElement is TagDescriptor ?
				SelectAttributesForTrendPage.Name :
				"TrendTimeSettingsPage";
		}

        protected override void Initialize()
        {
            var context = m_report.GetService(typeof(IObjectProvider));
            m_control = new ProjectBrowserControlEx();
            // Browsing starts in the library when the report's object provider is a library node,
            // otherwise in the project.
            m_control.CurrentPeekStyle = context is TaggedObjectLibraryTreeNode ?
                PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
            m_control.SetTypesToSelect(typeof(TagDescriptor), typeof(HistorySource));
            m_control.Caption = Strings.SelectTagOrHistorySource;
			m_control.SelectedItemChanged += SelectedItemChanged;

			// Preselects the tag from the owner's locator so reopening the page shows the earlier
			// choice.
			TagDescriptor tagDescriptor = null;
			if (m_owner.TagLocator != null)
				tagDescriptor = (TagDescriptor)m_owner.TagLocator.Find(context);
			if (tagDescriptor != null)
				m_control.SelectedElement = tagDescriptor;
        }

        public override void Dispose()
        {
            m_control.SelectedItemChanged -= SelectedItemChanged;
        }

        protected override WizardBase.ButtonsState GetButtonState()
        {
            var forwardState = WizardBase.ButtonStateEnum.Enabled;
            var backState = WizardBase.ButtonStateEnum.Enabled;

            if (!m_canForward)
                forwardState = WizardBase.ButtonStateEnum.Disabled;
            if (!m_canBack)
                backState = WizardBase.ButtonStateEnum.Disabled;

            return new WizardBase.ButtonsState(backState, forwardState, WizardBase.ButtonStateEnum.Disabled, WizardBase.ButtonStateEnum.Enabled);
        }

        /// <summary>
		/// ћетод обрабатывающий событие SelectedItemChanged
		/// </summary>
		/// <param name="sender">ќбъект отправитель запроса</param>
		/// <param name="e">—писок  экземпл€ров EventArgs посылаемых дочерним объектам</param>
		private void SelectedItemChanged(object sender, System.EventArgs e)
		{
			var oldValue = m_canForward;
			// Cleared here so a history source has to be verified again after any selection change
			// before ApplyChanges uses it.
			m_tag = null;

			var tag = m_control.SelectedElement as TagDescriptor;
			if (tag != null)
			{
				var context = m_report.GetService(typeof(IObjectProvider));
				m_canForward = TagDescriptorLocator.IsPathTypeSupported(tag, context, TagDescriptorLocator.GetPreferredPathType(tag, context));
			}
			else
				m_canForward = m_control.SelectedElement is HistorySource;

			// The page is marked dirty only when Next's enabled state flips, so the button state
			// is recomputed just then.
			if (oldValue != m_canForward)
				OnSetDirtyEvent();
		}

        private TagDescriptorLocator CreateLocator(TagDescriptor tag)
        {
            var context = m_report.GetService(typeof(IObjectProvider));
            return TagDescriptorLocator.Load(tag, context, TagDescriptorLocator.GetPreferredPathType(tag, context));
        }

        /// <summary>
        /// Linear scan of the manager's settings groups for the source's group id; the first
        /// match's name wins and no match gives an empty string.
        /// </summary>
        private static string GetSettingsGroupName(IHistoricalManager manager, IHistorySource source)
        {
            using (var e = manager.HistorySettingsGroups.GetEnumerator())
            {
                while (e.MoveNext())
                    if (e.Current.Id == source.SettingsGroupId)
                        return e.Current.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks, in order, that the source's node resolves to a tagged object with a stored
        /// object, that the tag exists on it, that the attribute exists in the tag, that the
        /// history manager service is available and that the settings group name is non-empty. The
        /// first failure sets the message and returns false with m_tag still null.
        /// </summary>
        private bool VerifyHistorySource(IHistorySource source, out string message)
        {
            message = string.Empty;
            m_tag = null;
            var node = source.Node.Find(m_report.GetService(typeof (IObjectProvider))) as ITaggedObjectTreeNode;
            if ((node == null) || (node.StoredObject == null))
            {
                message = string.Format(Strings.TaggedObjectNotFound, source.Tag);
                return false;
            }

            var tag = node.StoredObject.TagDescriptors[source.Tag];
            if (tag == null)
            {
                message = string.Format(Strings.NotFoundTag, source.Tag);
                return false;
            }
            var index = tag.AttributeDescriptors.IndexByName(source.Attribute);
            if (index < 0)
            {
                message = string.Format(Strings.NotFoundAttributeInTag, source.Attribute);
                return false;
            }

            var manager = (IHistoricalManager)m_report.GetService(typeof(IHistoricalManager));
            if (manager == null)
            {
                message = "Не удалось получить сервис истории";
                return false;
            }

            m_settingsGroupName = GetSettingsGroupName(manager, source);
            if (m_settingsGroupName.Length < 1)
            {
                message = Strings.HistoryServiceNotFound;
                return false;
            }

            m_tag = tag;
            return true;
        }

        private void ApplyChangesForHistorySource(IHistorySource source)
        {
            var context = m_report.GetService(typeof(IObjectProvider));
            // Uses the m_tag cached by VerifyHistorySource rather than looking the tag up again.
            m_owner.TagLocator = TagDescriptorLocator.Load(m_tag, context, TagDescriptorLocator.GetPreferredPathType(m_tag, context));
            m_owner.Attributes = new[] { source.Attribute };
            m_owner.SettingsGroupName = m_settingsGroupName;
        }

		#endregion

	}
}
