/*
 * Trend data source wizard that holds the state its three pages share: the tag locator, the
 * attribute names, the settings group name and the time settings. Create registers the tag,
 * attribute and time settings pages, then seeds that state from the data source being edited, or
 * with empty defaults for a new one. The tag and attribute pages read this state in Initialize and
 * write it in ApplyChanges. The tag page's back state is enabled only when no data source exists
 * yet.
 */
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{

    internal class TrendDataSourceWizard : ReportDataSourceWizard
    {

        #region Fields

        /// <summary>
        ///  ласс владелец
        /// </summary>
        protected DataSourceWizard m_owner;

        /// <summary>
        /// Empty for a new data source; filled by the tag page from a verified history source or by
        /// the attribute page.
        /// </summary>
        private string m_settingsGroupName;
        private TrendTimeSettings m_timeSettings;

        #endregion

        #region Properties

        /// <summary>
        ///  ќзвращает иконку визарда
        /// </summary>
        public override Icon Icon
        {
            get { return Resources.LR.GetIcon("ConnectToTrend.ico"); }
        }

        internal TrendTimeSettings TimeSettings
        {
            get { return m_timeSettings; }
            set { m_timeSettings = value; }
        }

        /// <summary>
        ///  €ачейка истории
        /// </summary>
        internal string SettingsGroupName
        {
            get { return m_settingsGroupName; }
            set { m_settingsGroupName = value; }
        }

        internal TagDescriptorLocator TagLocator { get; set; }

        internal string[] Attributes { get; set; }

        /// <summary>
        /// Forwards to the DataSourceWizard passed to Create, so it is usable only after Create has
        /// run.
        /// </summary>
        internal ReportDataSource DataSource
        {
            get { return m_owner.DataSource; }
            set { m_owner.DataSource = value; }
        }

        /// <summary>
        ///  ќзвращает им€ визарда
        /// </summary>
        public override string Name
        {
            get { return Strings.TrendDataSourceWizardName; }
        }

        /// <summary>
        ///  ќзвращает описание визарда
        /// </summary>
        public override string Description
        {
            get { return Strings.TrendDataSourceWizardDescription; }
        }

        #endregion

        #region Members
        /// <summary>
        /// —оздает источник данных
        /// </summary>
        /// <param name="manager">Ёкземпл€р отчетного менеджера</param>
        /// <param name="template">ўелкнутый шаблон</param>
        public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
        {
            m_owner = wizardUI;

            // Each page is keyed by the same name that FirstPage or a page's NextPage returns, so
            // navigation depends on these keys matching.
            var pages = new Dictionary<string, WizardBase.PageInfo>
            {
                { SelectTagPage.NameForTrendWizard, new SelectTagPage(template, SelectTagPage.NameForTrendWizard, this, wizardUI.DataSource == null).GetPageInfo() },

                { SelectAttributesForTrendPage.Name, new SelectAttributesForTrendPage(template, SelectAttributesForTrendPage.Name, this).GetPageInfo() },

                { "TrendTimeSettingsPage", new TrendTimeSettingsPage(template, "TrendTimeSettingsPage", this).GetPageInfo() }
            };

            wizardUI.AddPages(pages);

            if (wizardUI.DataSource != null)
            {
                var tds = (TrendDataSource)wizardUI.DataSource;

                // A stored locator that no longer resolves in the report's object provider is
                // dropped together with its attribute, while the settings group name and time
                // settings are still carried over.
                if (tds.TagLocator.Find(template.GetService(typeof(IObjectProvider))) != null)
                {
                    TagLocator = tds.TagLocator;
                    Attributes = new[]
									{ tds.Attribute };
                }
                else
                {
                    TagLocator = null;
                    Attributes = new string[0];
                }

                m_settingsGroupName = tds.SettingsGroupName;
                m_timeSettings = tds.TimeSettings;
            }
            else
            {
                // New data sources start with no tag, no attributes, an empty settings group name
                // and default time settings.
                TagLocator = null;
                Attributes = new string[0];
                m_settingsGroupName = string.Empty;
                m_timeSettings = new TrendTimeSettings();
            }
        }

        /// <summary>
        /// ѕервна€ страница мастера
        /// </summary>
        /// <returns>»дентификатор первой страницы</returns>
        public override string FirstPage()
        {
            return SelectTagPage.NameForTrendWizard;
        }

        /// <summary>
        /// ¬ызываетс€ при окончании визарда
        /// </summary>
        /// <param name="endedPageID">Ќомер окончательной страницы</param>
        public override void EndedPage(string endedPageID)
        {
        }
        #endregion
    }
}
