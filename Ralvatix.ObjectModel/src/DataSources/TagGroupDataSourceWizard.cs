/*
 * Sets up a one-page wizard that creates or edits a tag-group report data source. Create stores
 * the host wizard, registers a single TagGroupDataSourceWizardPage and re-reads the host's current
 * data source through the typed DataSource property. The page later checks that property to decide
 * between editing and creating.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.Wizard;

using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.ObjectModel.DataSources
{
    internal class TagGroupDataSourceWizard : ReportDataSourceWizard
    {

        public override Icon Icon
        {
            get { return LR.GetIcon("Tag.ico"); }
        }

        public override string Name
        {
            get { return Strings.TagGroupDataSourceWizardName; }
        }

        public override string Description
        {
            get { return Strings.TagGroupDataSourceWizardDescription; }
        }

        internal TagGroupDataSource DataSource
        {
            get { return (TagGroupDataSource)m_owner.DataSource; }
            set { m_owner.DataSource = value; }
        }

        protected DataSourceWizard m_owner;

        public override void Create(IReportManager manager, Report template, DataSourceWizard wizardUI)
        {
            m_owner = wizardUI;

            // Заполняем коллекцию страниц
            Dictionary<string, WizardBase.PageInfo> pages =
                new Dictionary<string, WizardBase.PageInfo>();

            // The page's back flag is true only when the host has no data source, meaning a new
            // one is being created.
            pages.Add(TagGroupDataSourceWizardPage.WizardPageName, new
                TagGroupDataSourceWizardPage( this, template, (null == wizardUI.DataSource) ).GetPageInfo() );
            wizardUI.AddPages(pages);

            // The cast lets null through and throws InvalidCastException for a data source of any
            // other type.
            DataSource = (TagGroupDataSource)wizardUI.DataSource;
        }


        public override string FirstPage()
        {
            // This is the same constant key the page was registered under in Create.
            return TagGroupDataSourceWizardPage.WizardPageName;
        }

        public override void EndedPage(string endedPageID)
        {
        }
    }
}
