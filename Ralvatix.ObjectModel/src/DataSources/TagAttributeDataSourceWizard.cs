/*
 * Provides two pages of a tag attribute data source wizard that share state through the owning
 * TagDataSourceWizard. SelectTagPage lets the user choose a TagDescriptor in a project browser and
 * allows Next only when the tag's preferred path type is supported. On ApplyChanges it stores a
 * locator for that tag in the owner. SelectTagAttributesPage resolves the locator back to a tag,
 * restores the owner's saved attribute names when its control loads, and copies the choice back on
 * Back or Next. On Ok it updates the owner's data source or adds a new one to the report. Each
 * page creates its control in Initialize, so Control returns null before that.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Controls;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	/// Страница для выбора тэга.
	/// </summary>
	internal class SelectTagPage : DataSourceWizardPage
	{
        /// <summary>
        /// Имя страницы для использования мастера из мастера тэгов.
        /// </summary>
        public const string NameForTagWizard = "SelectTagPageForTagWizard";

		private Trees.Design.ProjectBrowserControlEx control;
        /// <summary>
        /// False until SelectedItemChanged sees a supported tag, so Next starts disabled.
        /// </summary>
        private bool canForward;
	    /// <summary>
	    /// Fixed at construction; false disables Back in GetButtonState.
	    /// </summary>
	    private readonly bool canBack;
        private readonly TagDataSourceWizard owner;

        /// <summary>
        /// Создает новый SelectTagPage.
        /// </summary>
        /// <param name="report">Объект.</param>
        /// <param name="pageName">Метрка страницы.</param>
        /// <param name="owner">ВЛаделец.</param>
        /// <param name="canBack">Возможность навигации назад.</param>
        public SelectTagPage(Ralvatix.Reporting.Core.Model.Report report, string pageName, TagDataSourceWizard owner, bool canBack)
            : base(report, pageName)
        {
            this.owner = owner;
            this.canBack = canBack;
        }
        
        public override Control Control
		{
			get { return this.control; }
		}

		/// <summary>
		/// Runs for any action. Choosing a tag whose TagDescriptorName differs from the stored
		/// locator's clears the owner's attributes, so the next page does not restore names picked
		/// for another tag. For example, stored T1 with [a, b] and a new choice T2 gives an empty
		/// array, while choosing T1 again keeps [a, b]. Selecting no tag clears both the locator
		/// and the attributes.
		/// </summary>
		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
            this.control.SaveState();
            TagDescriptor descriptor = this.control.SelectedElement as TagDescriptor;
			if(descriptor != null)
			{
				TagDescriptorLocator locator = this.CreateLocator(descriptor);
				if(this.owner.TagLocator != null && locator.TagDescriptorName != this.owner.TagLocator.TagDescriptorName)
				{
					this.owner.Attributes = new String[0];
				}
				this.owner.TagLocator = locator;
			}
			else
			{
				this.owner.TagLocator = null;
				this.owner.Attributes = new String[0];
			}
		}

		/// <summary>
		/// Always the attributes page; Next is gated by canForward instead.
		/// </summary>
		public override string NextPage(IWizardPage page)
		{
			return SelectTagAttributesPage.Name;
		}

		/// <summary>
		/// The IObjectProvider service decides the browse style: a TaggedObjectLibraryTreeNode
		/// browses the library, and anything else browses the project. Only TagDescriptor elements
		/// can be selected, and a tag found through the owner's existing locator is preselected.
		/// </summary>
		protected override void Initialize()
		{
		    Object service = this.m_report.GetService(typeof(IObjectProvider));
            this.control = new Trees.Design.ProjectBrowserControlEx
                               {
                                   CurrentPeekStyle = service is TaggedObjectLibraryTreeNode
                                                          ? Trees.Design.PeekStyle.PeekFromLibrary
                                                          : Trees.Design.PeekStyle.PeekFromProject
                               };
		    this.control.SetTypesToSelect(new[] {typeof (TagDescriptor)});
			this.control.Caption = Ralvatix.ObjectModel.Resources.Strings.SelectTag;
			// Subscribed before the preselection below, so if setting SelectedElement raises this
			// event, canForward is already computed for the restored tag.
			this.control.SelectedItemChanged += this.SelectedItemChanged;
			TagDescriptor selectedTag = null;
			if(this.owner.TagLocator != null)
			{
				selectedTag = (TagDescriptor)this.owner.TagLocator.Find(service);
			}
			if(selectedTag != null)
			{
				this.control.SelectedElement = selectedTag;
			}
		}

		/// <summary>
		/// Only detaches the handler attached in Initialize.
		/// </summary>
		public override void Dispose()
		{
			this.control.SelectedItemChanged -= this.SelectedItemChanged;
		}

		/// <summary>
		/// Arguments are back, forward, finish and a last button that stays enabled; finish is
		/// never offered on this page.
		/// </summary>
		protected override WizardBase.ButtonsState GetButtonState()
		{
		    WizardBase.ButtonStateEnum forwardState = WizardBase.ButtonStateEnum.Enabled;
            WizardBase.ButtonStateEnum backState = WizardBase.ButtonStateEnum.Enabled;
            if (!canForward)
            {
                forwardState = WizardBase.ButtonStateEnum.Disabled;
            }
            if (!canBack)
            {
                backState = WizardBase.ButtonStateEnum.Disabled;
            }
		    return new WizardBase.ButtonsState(backState, forwardState, WizardBase.ButtonStateEnum.Disabled,
		                                       WizardBase.ButtonStateEnum.Enabled);
		}

        /// <summary>
        /// Next is allowed only for a TagDescriptor whose preferred path type the IObjectProvider
        /// service supports; CreateLocator later uses that same preferred path type.
        /// OnSetDirtyEvent fires only when canForward actually flips.
        /// </summary>
        private void SelectedItemChanged(object sender, EventArgs e)
        {
            bool originalState = this.canForward;
            TagDescriptor descriptor = this.control.SelectedElement as TagDescriptor;
            if (descriptor != null)
            {
                Object service = this.m_report.GetService(typeof(IObjectProvider));
                this.canForward = TagDescriptorLocator.IsPathTypeSupported(descriptor, service, TagDescriptorLocator.GetPreferredPathType(descriptor, service));
            }
            else
            {
                this.canForward = false;
            }
            if (originalState != this.canForward)
            {
                this.OnSetDirtyEvent();
            }
        }

		private TagDescriptorLocator CreateLocator(TagDescriptor tag)
		{
			Object service = this.m_report.GetService(typeof(IObjectProvider));
            return TagDescriptorLocator.Load(tag, service, TagDescriptorLocator.GetPreferredPathType(tag, service));
		}
	}

	/// <summary>
	/// Страница для мастера добавления источника данных аттрибутов тэга.
	/// </summary>
	internal class SelectTagAttributesPage : DataSourceWizardPage
	{
        /// <summary>
        /// Имя страницы.
        /// </summary>
        public const string Name = "SelectTagAttributesPage";

		/// <summary>
		/// Mirrors the control's last SelectionStateChanged report and gates the finish button.
		/// </summary>
		private bool canContinue;
		private SelectTagAttributesControl control;
        private readonly TagDataSourceWizard owner;

        /// <summary>
        /// Создает новый SelectTagAttributesPage.
        /// </summary>
        /// <param name="report">Объект.</param>
        /// <param name="pageName">Метрка страницы.</param>
        /// <param name="owner">Владелец только что созданной страницы</param>
        public SelectTagAttributesPage(Ralvatix.Reporting.Core.Model.Report report, string pageName, TagDataSourceWizard owner)
            : base(report, pageName)
        {
            this.owner = owner;
        }

		public override Control Control
		{
			get { return this.control; }
		}

		/// <summary>
		/// Back and Next copy the chosen names into the owner so they survive navigation; Ok writes
		/// the data source, and any other action changes nothing. An existing owner data source is
		/// cast to TagAttributeDataSource and updated in place; otherwise a new one named by
		/// owner.DataSourceName is added to the report.
		/// </summary>
		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
            if (action == WizardAction.Back || action == WizardAction.Next)
            {
				this.owner.Attributes = this.control.SelectedAttributes;
				return;
			}
			if(action == WizardAction.Ok)
			{
				if(this.owner.DataSource != null)
				{
					TagAttributeDataSource datasource = (TagAttributeDataSource) this.owner.DataSource;
					datasource.TagLocator = this.owner.TagLocator;
					datasource.AttributeNames = this.control.SelectedAttributes;
				}
				else
				{
					this.m_report.DataSources.Add(new TagAttributeDataSource(this.owner.DataSourceName, this.owner.TagLocator, this.control.SelectedAttributes));
				}
			}
		}

		protected override void Initialize()
		{
			// Expects owner.TagLocator to be set; SelectTagPage leaves it non-null only when a tag
			// was chosen.
			this.control = new SelectTagAttributesControl((TagDescriptor)this.owner.TagLocator.Find(this.m_report.GetService(typeof(IObjectProvider))));
			this.control.SelectionStateChanged += this.SelectionStateChanged;
			this.control.Load += this.Load;
		}

		public override void Dispose()
		{
			this.control.SelectionStateChanged -= this.SelectionStateChanged;
			this.control.Load -= this.Load;
		}

		/// <summary>
		/// Last page: Next is always disabled and finish follows canContinue.
		/// </summary>
		protected override WizardBase.ButtonsState GetButtonState()
		{
            WizardBase.ButtonStateEnum finishState = WizardBase.ButtonStateEnum.Enabled;
            if (!this.canContinue)
            {
                finishState = WizardBase.ButtonStateEnum.Disabled;
            }
            return new WizardBase.ButtonsState(WizardBase.ButtonStateEnum.Enabled,
                                               WizardBase.ButtonStateEnum.Disabled, 
                                               finishState,
                                               WizardBase.ButtonStateEnum.Enabled);
		}

		/// <summary>
		/// An empty saved array leaves the control's own initial selection untouched.
		/// </summary>
		private void Load(object sender, EventArgs e)
		{
			if(this.owner.Attributes.Length > 0)
			{
				this.control.SelectedAttributes = this.owner.Attributes;
			}
		}

		private void SelectionStateChanged(object sender, SelectionStateEventArgs e)
		{
			this.canContinue = e.IsSelected;
			this.OnSetDirtyEvent();
		}
	}
}
