using System.Drawing.Printing;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.UITypeEditors;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Provides design time editing of the PrinterOptions.
	/// </summary>
	public sealed class PrinterOptionsEditor : INotifyPropertyChanged
	{
		#region Private Members

		/// <summary>
		/// Raised when one of the properties is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		private bool m_isDefault = false;
		private string m_name = string.Empty;
		/// <summary>
		/// Both settings objects are readonly. Dialogs change them in place and never replace them.
		/// </summary>
		private readonly PageSettings m_pageSettings = PrintHelper.CreatePageSettings();
		private readonly PrinterSettings m_printerSettings = new PrinterSettings();

		#endregion Private Members

		#region Constructor

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PrinterOptionsEditor()
		{
			m_pageSettings = PrintHelper.CreatePageSettings();
			m_printerSettings = new PrinterSettings();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="options">PrinterOptions to edit.</param>
		/// <param name="isDefault">Is this item the default one.</param>
		public PrinterOptionsEditor(PrinterOptions options, bool isDefault)
		{
			m_name = options.Name;
			m_isDefault = isDefault;
			// The settings are cloned so dialog edits do not reach the source options before
			// Create. options and both of its settings must not be null.
			m_pageSettings = (PageSettings)options.PageSettings.Clone();
			m_printerSettings = (PrinterSettings)options.PrinterSettings.Clone();
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Name of the printer options.
		/// </summary>
		[LDisplayName("Name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// There is no equality check here, so every assignment raises PropertyChanged.
				m_name = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Name"));
				}
			}
		}

		/// <summary>
		/// Indicates whether this printer options option
		/// should be used as defailt.
		/// </summary>
		[LDisplayName("IsDefault")]
		public bool IsDefault
		{
			get
			{
				return m_isDefault;
			}
			set
			{
				m_isDefault = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"IsDefault"));
				}
			}
		}

		/// <summary>
		/// Gets the paper settings used for printing.
		/// </summary>
		[Browsable(false)]
		public PageSettings PageSettings
		{
			get
			{
				return m_pageSettings;
			}
		}

		/// <summary>
		/// Gets the printer settings used for printing.
		/// </summary>
		[Browsable(false)]
		public PrinterSettings PrinterSettings
		{
			get
			{
				return m_printerSettings;
			}
		}

		#endregion Public Properties

		#region Private Methods

		#region Utilities

		/// <summary>
		/// Edits the PageSettings.
		/// </summary>
		public void EditPageSettings()
		{
			// A zero RawKind is replaced before the snapshot below is taken, so this change alone
			// never raises PropertyChanged.
			if (m_pageSettings.PaperSource.RawKind == 0)
			{
				m_pageSettings.PaperSource = new PaperSource { RawKind = (int)PaperSourceKind.FormSource };
			}
			// The dialog edits m_pageSettings in place through DefaultPageSettings. The before and
			// after ToString texts decide whether a change is reported.
			var before = m_pageSettings.ToString();
			PrintHelper.ShowPageSetupDialog(new PrintDocument()
			{
				DefaultPageSettings = m_pageSettings
			});
			var after = m_pageSettings.ToString();

			if (PropertyChanged != null && after != before)
			{
				PropertyChanged(
					this,
					new PropertyChangedEventArgs(
						"PageSettings"));
			}
		}

		/// <summary>
		/// Edits the PrinterSettings.
		/// </summary>
		public void EditPrinterSettings()
		{
			// The printer dialog edits m_printerSettings in place. A change is only reported when
			// its ToString text differs.
			var before = m_printerSettings.ToString();
			PrintHelper.ShowPrinterSettingsDialog(new PrintDocument()
			{
				PrinterSettings = m_printerSettings
			});
			var after = m_printerSettings.ToString();

			if (PropertyChanged != null && after != before)
			{
				PropertyChanged(
					this,
					new PropertyChangedEventArgs(
						"PrinterSettings"));
			}
		}

		#endregion Utilities

		#endregion Private Methods

		/// <summary>
		/// Creates an instance of the PrinterOptions class
		/// with the same values as PrinterOptionsEditor.
		/// </summary>
		/// <returns>Instance of the PrinterOptions class.</returns>
		public PrinterOptions Create()
		{
			// The new options receive this editor's own settings instances. Later dialog edits act
			// on those same objects.
			return new PrinterOptions(
				Name,
				m_pageSettings,
				m_printerSettings);
		}
	}
}
