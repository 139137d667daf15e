/*
 * A WinForms control that edits the trend data source descriptor held by a sheet. It shows the
 * bound tag path, the attribute and the settings group name in read-only text boxes, with icons
 * marking whether the tag and attribute resolve, and hosts a period-settings control for the time
 * settings. The constructor builds the controls, fills them from the descriptor, wires the period
 * control and then applies the sheet's read-only flag. Choosing a tag goes through a modal form
 * whose result is written back to the descriptor and redisplayed, while edits in the period
 * control are copied back and mark the descriptor dirty.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Properties;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.TagManaging;
using System.ComponentModel;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
	/// <summary>
	/// Редактор источника данных для трендов. 
	/// </summary>
	internal sealed class TrendDataSource2Editor : UserControl
	{
		#region Constructor

		/// <summary>
		/// Создаётся новый экземпляр класса
		/// <see cref="TrendDataSource2Editor"/>.
		/// </summary>
		/// <param name="sheet">Дескриптор редактируемого источника данных.</param>
		public TrendDataSource2Editor(TrendDataSourceDescriptorSheet sheet)
		{
			// The sheet must be stored first, because DataSourceDescriptor reads through it, and
			// InitializeComponent must run before the two initializers because they write into the
			// controls it creates.
			m_sheet = sheet;
			InitializeComponent();
			Initialize();
			InitializeDataSource();
		    // The setter returns early when the value is unchanged, and m_isReadOnly starts false,
		    // so a sheet that is not read-only leaves Enabled as it is.
		    IsReadOnly = m_sheet.IsReadOnly;
        }

        #endregion

        #region [Public properties: IsReadOnly]

        /// <summary>
        /// Признак запрещения редактирования элемента
        /// trendDataSource2.
        /// </summary>
	    public bool IsReadOnly
	    {
	        get { return m_isReadOnly; }
            set
            {
                if (m_isReadOnly == value)
                    return;

                m_isReadOnly = value;
                // Disabling the whole control locks the selection button and the period control
                // together.
                Enabled = !value;
            }
	    }

	    /// <summary>
	    /// Дескриптор редактируемого источника
	    /// данных.
	    /// </summary>
	    private TrendDataSource2Descriptor DataSourceDescriptor
	    {
	        get
	        {
	            // The cast throws InvalidCastException if the sheet holds a descriptor of another
	            // type.
	            return (TrendDataSource2Descriptor) m_sheet.DataSourceDescriptor;
	        }
	    }

	    private bool m_isReadOnly;

        #endregion

		/// <summary>
		/// Перед использованием указанного источника данных
		/// <see cref="m_sheet"/> необходимо его инициализировать.
		/// </summary>
		private void Initialize()
		{
			InitTrendSourceLocatorControls(DataSourceDescriptor.TagLocator, DataSourceDescriptor.Attribute, DataSourceDescriptor.SettingsGroupName);
		}

		/// <summary>
		/// Отображение расположения источника переменных тренда в текстовом поле
		/// <param name="locator">Адрес источника переменных тренда</param>
		/// </summary>
		private void InitTrendSourceLocatorControls(Locator locator, string attribute, string histSettingsName)
		{
			if (locator == null)
			{
				m_tbBindingPath.Text = string.Empty;
				m_attributeTextBox.Text = string.Empty;
				m_histSettingsGroupTextBox.Text = string.Empty;
				m_pbBindingState.Image = LocatorAdapter.InvalidLocator;
				m_pbAttributeState.Image = LocatorAdapter.InvalidLocator;
			    return;
			}

            // The path shown is computed relative to the descriptor's owner.
            m_tbBindingPath.Text = locator.GetHintPath(DataSourceDescriptor.Owner);
            
            // The tag is looked up from the object three Owner steps above the owning
            // presentation; a null result turns the binding icon invalid, and a non-tag result
            // makes the cast throw.
            var tag = (TagDescriptor)locator.Find(((IProjectItemBoundObject)(IPresentation)DataSourceDescriptor.Owner).Owner.Owner.Owner);
			m_pbBindingState.Image = tag != null ? LocatorAdapter.ValidLocator : LocatorAdapter.InvalidLocator;

			// The attribute icon is valid only when the attribute is non-empty, the tag resolved,
			// it has attribute descriptors and one matches the name; in every other case it is
			// invalid.
			if ((!String.IsNullOrEmpty(attribute)) && (tag != null) && (tag.AttributeDescriptors != null)
				&& tag.AttributeDescriptors[attribute] != null)
			{
				m_pbAttributeState.Image = LocatorAdapter.ValidLocator;
			}
			else
			{
				m_pbAttributeState.Image = LocatorAdapter.InvalidLocator;
			}
			
			m_attributeTextBox.Text = attribute;
			m_histSettingsGroupTextBox.Text = histSettingsName;
		}

		private void InitializeDataSource()
		{
			// A missing TimeSettings is replaced by a new object so the period control never gets
			// null; this does not set IsDirty.
			if (DataSourceDescriptor.TimeSettings == null)
				DataSourceDescriptor.TimeSettings = new TrendTimeSettings();

			m_trendPeriodSettingsControl.TimeSettings = DataSourceDescriptor.TimeSettings;
		    m_trendPeriodSettingsControl.Parameters = m_sheet.ParameterDescriptors;
			// The handler is attached after the initial values are assigned, so those assignments
			// never reach TrendPeriodSettings_DataChanged.
			m_trendPeriodSettingsControl.DataChanged += new EventHandler(TrendPeriodSettings_DataChanged);

			if (DataSourceDescriptor.TagLocator != null)
				InitTrendSourceLocatorControls(DataSourceDescriptor.TagLocator, DataSourceDescriptor.Attribute,
				                               DataSourceDescriptor.SettingsGroupName);
			else
				InitTrendSourceLocatorControls(null, null, null);
		}
		
		private void m_btnSelectBinding_Click(object sender, EventArgs e)
		{
			using (TrendDataSourceSelectTagForm form = new TrendDataSourceSelectTagForm(DataSourceDescriptor.Owner,
																							 DataSourceDescriptor.TagLocator,
																							 DataSourceDescriptor.SettingsGroupName,
																							 DataSourceDescriptor.Attribute))
			{
				form.StartPosition = FormStartPosition.CenterParent;
				// Cancelling, or confirming without a tag, leaves the locator, group name and
				// attribute unchanged.
				if ((form.ShowDialog(this) == DialogResult.OK) && (form.TagLocator != null))
				{
					DataSourceDescriptor.TagLocator = form.TagLocator;
					DataSourceDescriptor.SettingsGroupName = form.SettingsGroupName;
					DataSourceDescriptor.Attribute = form.AttributeName;
					InitTrendSourceLocatorControls(DataSourceDescriptor.TagLocator, DataSourceDescriptor.Attribute, DataSourceDescriptor.SettingsGroupName);
				}
			}
		}

		private void TrendPeriodSettings_DataChanged(object sender, EventArgs e)
		{
			DataSourceDescriptor.TimeSettings = m_trendPeriodSettingsControl.TimeSettings;
			// Marking dirty after the copy lets the owner know the descriptor now differs from
			// what was loaded.
			DataSourceDescriptor.IsDirty = true;
		}

		/// <summary>
		/// Освобождает ресурсы, занятые данным элементом управления.
		/// </summary>
		/// <param name="disposing">Значение <b>true</b> означает необходимость освобождения
		/// управляемых и неуправляемых ресурсов; значение <b>false</b> означает необходимость 
		/// освобождения только 	неуправляемых ресурсов.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		private IContainer components;

	    private Button m_btnSelectBinding;
		private PictureBox m_pbBindingState;
	    private TextBox m_tbBindingPath;
		private TrendPeriodSettingsControl m_trendPeriodSettingsControl;
		private Label TrendSourceLabel;
		private TextBox m_attributeTextBox;
		private TextBox m_histSettingsGroupTextBox;
		private Label label1;
		private Label label2;
		private PictureBox m_pbAttributeState;

		/// <summary>
		/// Positions and texts come from resources keyed by each control's name, so a renamed
		/// control must have its resource keys renamed too.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendDataSource2Editor));
			this.m_btnSelectBinding = new System.Windows.Forms.Button();
			this.m_pbBindingState = new System.Windows.Forms.PictureBox();
			this.m_tbBindingPath = new System.Windows.Forms.TextBox();
			this.TrendSourceLabel = new System.Windows.Forms.Label();
			this.m_attributeTextBox = new System.Windows.Forms.TextBox();
			this.m_histSettingsGroupTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_trendPeriodSettingsControl = new Ralvatix.ObjectModel.HistoricalService.DataSources.Design.TrendPeriodSettingsControl();
			this.m_pbAttributeState = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pbAttributeState)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnSelectBinding
			// 
			this.m_btnSelectBinding.AccessibleDescription = null;
			this.m_btnSelectBinding.AccessibleName = null;
			resources.ApplyResources(this.m_btnSelectBinding, "m_btnSelectBinding");
			this.m_btnSelectBinding.BackgroundImage = null;
			this.m_btnSelectBinding.Font = null;
			this.m_btnSelectBinding.Name = "m_btnSelectBinding";
			this.m_btnSelectBinding.UseVisualStyleBackColor = true;
			this.m_btnSelectBinding.Click += new System.EventHandler(this.m_btnSelectBinding_Click);
			// 
			// m_pbBindingState
			// 
			this.m_pbBindingState.AccessibleDescription = null;
			this.m_pbBindingState.AccessibleName = null;
			resources.ApplyResources(this.m_pbBindingState, "m_pbBindingState");
			this.m_pbBindingState.BackgroundImage = null;
			this.m_pbBindingState.Font = null;
			this.m_pbBindingState.ImageLocation = null;
			this.m_pbBindingState.Name = "m_pbBindingState";
			this.m_pbBindingState.TabStop = false;
			// 
			// m_tbBindingPath
			// 
			this.m_tbBindingPath.AccessibleDescription = null;
			this.m_tbBindingPath.AccessibleName = null;
			resources.ApplyResources(this.m_tbBindingPath, "m_tbBindingPath");
			this.m_tbBindingPath.BackgroundImage = null;
			this.m_tbBindingPath.Font = null;
			this.m_tbBindingPath.Name = "m_tbBindingPath";
			this.m_tbBindingPath.ReadOnly = true;
			// 
			// TrendSourceLabel
			// 
			this.TrendSourceLabel.AccessibleDescription = null;
			this.TrendSourceLabel.AccessibleName = null;
			resources.ApplyResources(this.TrendSourceLabel, "TrendSourceLabel");
			this.TrendSourceLabel.Font = null;
			this.TrendSourceLabel.Name = "TrendSourceLabel";
			// 
			// m_attributeTextBox
			// 
			this.m_attributeTextBox.AccessibleDescription = null;
			this.m_attributeTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_attributeTextBox, "m_attributeTextBox");
			this.m_attributeTextBox.BackgroundImage = null;
			this.m_attributeTextBox.Font = null;
			this.m_attributeTextBox.Name = "m_attributeTextBox";
			this.m_attributeTextBox.ReadOnly = true;
			// 
			// m_histSettingsGroupTextBox
			// 
			this.m_histSettingsGroupTextBox.AccessibleDescription = null;
			this.m_histSettingsGroupTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_histSettingsGroupTextBox, "m_histSettingsGroupTextBox");
			this.m_histSettingsGroupTextBox.BackgroundImage = null;
			this.m_histSettingsGroupTextBox.Font = null;
			this.m_histSettingsGroupTextBox.Name = "m_histSettingsGroupTextBox";
			this.m_histSettingsGroupTextBox.ReadOnly = true;
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			// 
			// label2
			// 
			this.label2.AccessibleDescription = null;
			this.label2.AccessibleName = null;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Font = null;
			this.label2.Name = "label2";
			// 
			// m_trendPeriodSettingsControl
			// 
			this.m_trendPeriodSettingsControl.AccessibleDescription = null;
			this.m_trendPeriodSettingsControl.AccessibleName = null;
			resources.ApplyResources(this.m_trendPeriodSettingsControl, "m_trendPeriodSettingsControl");
			this.m_trendPeriodSettingsControl.BackgroundImage = null;
			this.m_trendPeriodSettingsControl.Font = null;
			this.m_trendPeriodSettingsControl.Name = "m_trendPeriodSettingsControl";
			this.m_trendPeriodSettingsControl.Parameters = null;
			this.m_trendPeriodSettingsControl.TimeSettings = null;
			// 
			// m_pbAttributeState
			// 
			this.m_pbAttributeState.AccessibleDescription = null;
			this.m_pbAttributeState.AccessibleName = null;
			resources.ApplyResources(this.m_pbAttributeState, "m_pbAttributeState");
			this.m_pbAttributeState.BackgroundImage = null;
			this.m_pbAttributeState.Font = null;
			this.m_pbAttributeState.ImageLocation = null;
			this.m_pbAttributeState.Name = "m_pbAttributeState";
			this.m_pbAttributeState.TabStop = false;
			// 
			// TrendDataSource2Editor
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.m_pbAttributeState);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_histSettingsGroupTextBox);
			this.Controls.Add(this.m_attributeTextBox);
			this.Controls.Add(this.TrendSourceLabel);
			this.Controls.Add(this.m_trendPeriodSettingsControl);
			this.Controls.Add(this.m_btnSelectBinding);
			this.Controls.Add(this.m_pbBindingState);
			this.Controls.Add(this.m_tbBindingPath);
			this.Font = null;
			this.Name = "TrendDataSource2Editor";
			((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_pbAttributeState)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

	    /// <summary>
	    /// Set once in the constructor; every descriptor read and write in this control goes
	    /// through it.
	    /// </summary>
	    private readonly TrendDataSourceDescriptorSheet m_sheet;
	}
}
