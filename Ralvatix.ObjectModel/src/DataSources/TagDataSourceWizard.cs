/*
 * Sets up a two-step wizard that binds a report data source to a tag. Create registers a
 * tag-selection page and an attribute-selection page with the host wizard. When the host's
 * existing data source still resolves to a tag, Create also pre-fills the locator and the
 * attribute names from it. The pages get this object and work through TagLocator, Attributes and
 * DataSource, so Create must run first: DataSource forwards to the host that Create stores.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Binding;

using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;

using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Reporting.Core.Model;

namespace Ralvatix.ObjectModel.DataSources
{
	internal class TagDataSourceWizard : ReportDataSourceWizard
	{
		public override System.Drawing.Icon Icon 
		{
			get {return LR.GetIcon( "ConnectToTag.ico" );}
		}

		public override string Name
		{
			get { return Strings.TagDataSourceWizardName;}
		}

		public override string Description
		{
			get { return Strings.TagDataSourceWizardDescription;}
		}

		internal TagDescriptorLocator TagLocator
		{
			get { return m_tagLocator;}
			set { m_tagLocator = value;}
		}

		internal string[] Attributes
		{
			get { return m_attributes;}
			set { m_attributes = value;}
		}

		internal ReportDataSource DataSource
		{
			get { return m_owner.DataSource;}
			set { m_owner.DataSource = value;}
		}

		private TagDescriptorLocator m_tagLocator;
		private string[] m_attributes;

		protected DataSourceWizard m_owner;

		public override void Create( IReportManager manager, Report template, DataSourceWizard wizardUI)
		{
			m_owner = wizardUI;

			/// Заполняем коллекцию страниц
			Dictionary<string, WizardBase.PageInfo> pages =
        		new Dictionary<string, WizardBase.PageInfo>();

			// The last argument is true only when the host has no data source yet, that is, when a
			// new one is being created.
			pages.Add("SelectTagPageForTagWizard", new SelectTagPage(
						template, 
						"SelectTagPageForTagWizard", 
						this, 
						null == wizardUI.DataSource).GetPageInfo());

			pages.Add("SelectTagAttributesPage", new SelectTagAttributesPage(
						template, 
						"SelectTagAttributesPage", 
						this).GetPageInfo());

			wizardUI.AddPages(pages);

			//Если источник данных уже существует, то используем его значения.
			if(null != wizardUI.DataSource)
			{
				// The cast throws InvalidCastException if the existing data source is of any other
				// type.
				TagAttributeDataSource ds = (TagAttributeDataSource)wizardUI.DataSource;
				object provider = template.GetService(typeof(IObjectProvider));
				// Prefill happens only when the stored locator still resolves against the report's
				// object provider; otherwise control falls through to the empty state below.
				if(null != ds.TagLocator.Find(provider))
				{
					m_tagLocator = ds.TagLocator;
					m_attributes = ds.AttributeNames;
					return;
				}
			}
			// This covers a new data source or a tag that can no longer be found: no tag is chosen
			// and the attribute list is empty but not null.
			m_tagLocator = null;
			m_attributes = new string[0];
		}
		

		public override string FirstPage()
		{
			// Must match the key the tag page was registered under in Create.
			return "SelectTagPageForTagWizard";
		}

		public override void EndedPage( string endedPageID )
		{
		}
	}

}
