using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.UITypeEditors;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Provides design time editing of the FtpPublishOptions,
	/// supporting also undo/redo changes.
	/// </summary>
	public sealed class FtpPublishOptionsEditor : ICloneable, INotifyPropertyChanged
	{
		/// <summary>
		/// Raised when one of the properties is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		private bool m_isDefault = false;
		private string m_name = string.Empty;
		private string m_ftpServer = string.Empty;
		private bool m_ftpPassiveMode = false;
		/// <summary>
		/// The default template is, in order: the FTP report part, the date part, " - ", the time
		/// part, a space, then the report name part.
		/// </summary>
		private string m_nameTemplate = ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartReportFtp) + ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartDate) + " - " + ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartTime) + " " + ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartReportName);
		private string m_ftpLogin = string.Empty;
		private string m_ftpPassword = string.Empty;
		private ExportType m_exportType = 0;
		private PageSettings m_pageSettings = PrintHelper.CreatePageSettings();
		private string m_ftpFolder = string.Empty;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public FtpPublishOptionsEditor()
		{
			m_pageSettings = PrintHelper.CreatePageSettings();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="options">FtpPublishOptions to edit.</param>
		/// <param name="isDefault">Is this item the default one.</param>
		public FtpPublishOptionsEditor(
			FtpPublishOptions options,
			bool isDefault)
		{
			// options must not be null. Its fields are copied here so that edits stay in this
			// editor until Create is called.
			m_name = options.Name;
			m_ftpPassiveMode = options.FtpPassiveMode;
			m_ftpServer = options.FtpServer;
			m_nameTemplate = options.NameTemplate;
			m_ftpLogin = options.FtpLogin;
			m_ftpPassword = options.FtpPassword;
			m_exportType = options.ExportType;
			m_ftpFolder = options.FtpFolder;

			m_isDefault = isDefault;
			// A null PageSettings falls back to fresh defaults, so PageSettings is never null
			// after construction. A non-null one is cloned so the dialog cannot change the source
			// options.
			if (options.PageSettings != null)
			{
				m_pageSettings = (PageSettings) options.PageSettings.Clone();
			}
			else
			{
				m_pageSettings = PrintHelper.CreatePageSettings();
			}
		}

		/// <summary>
		/// Name of the destination.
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
				// Setters return early on an equal value, so PropertyChanged only reports real
				// changes.
				if (m_name == value)
				{
					return;
				}
				m_name = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Name"));
				}
			}
		}

		/// <summary>
		/// Indicates wheter this Ftp publishing destination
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
				if (m_isDefault == value)
				{
					return;
				}
				m_isDefault = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("IsDefault"));
				}
			}
		}

		/// <summary>
		/// Indicates whether the FTP client should use
		/// passive mode.
		/// </summary>
		public bool FtpPassiveMode
		{
			get
			{
				return m_ftpPassiveMode;
			}
			set
			{
				if (m_ftpPassiveMode == value)
				{
					return;
				}
				m_ftpPassiveMode = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"FtpPassiveMode"));
				}
			}
		}

		/// <summary>
		/// Ftp server URI.
		/// </summary>
		public string FtpServer
		{
			get
			{
				return m_ftpServer;
			}
			set
			{
				if (m_ftpServer == value)
				{
					return;
				}
				m_ftpServer = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"FtpServer"));
				}
			}
		}

		/// <summary>
		/// Name template for naming the saving documents.
		/// </summary>
		public string NameTemplate
		{
			get
			{
				return m_nameTemplate;
			}
			set
			{
				if (m_nameTemplate == value)
				{
					return;
				}
				m_nameTemplate = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"NameTemplate"));
				}
			}
		}

		/// <summary>
		/// Ftp login.
		/// </summary>
		public string FtpLogin
		{
			get
			{
				return m_ftpLogin;
			}
			set
			{
				if (m_ftpLogin == value)
				{
					return;
				}
				m_ftpLogin = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"FtpLogin"));
				}
			}
		}

		/// <summary>
		/// Ftp password.
		/// </summary>
		public string FtpPassword
		{
			get
			{
				return m_ftpPassword;
			}
			set
			{
				if (m_ftpPassword == value)
				{
					return;
				}
				m_ftpPassword = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"FtpPassword"));
				}
			}
		}

		/// <summary>
		/// Type in which a report should be saved.
		/// </summary>
		public ExportType ExportType
		{
			get
			{
				return m_exportType;
			}
			set
			{
				if (m_exportType == value)
				{
					return;
				}
				m_exportType = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"ExportType"));
				}
			}
		}

		/// <summary>
		/// Path where the documents should be stored.
		/// </summary>
		public string FtpFolder
		{
			get
			{
				return m_ftpFolder;
			}
			set
			{
				if (m_ftpFolder == value)
				{
					return;
				}
				m_ftpFolder = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"FtpFolder"));
				}
			}
		}

		/// <summary>
		/// Paper settings used for printing.
		/// </summary>
		public PageSettings PageSettings
		{
			get
			{
				return m_pageSettings;
			}
			set
			{
				// There is no equality check here, so assigning even the same instance raises
				// PropertyChanged.
				m_pageSettings = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(
						"PageSettings"));
				}
			}
		}

		/// <summary>
		/// Creates an instance of the FtpPublishOptions class
		/// with the same values as FtpPublishOptionsEditor.
		/// </summary>
		/// <returns>Instance of the FtpPublishOptions class.</returns>
		public FtpPublishOptions Create()
		{
			// The PageSettings instance held by this editor is passed as is.
			return new FtpPublishOptions(
				Name,
				FtpPassiveMode,
				FtpServer,
				FtpLogin,
				FtpPassword,
				FtpFolder,
				NameTemplate,
				ExportType,
				PageSettings);
		}

		/// <summary>
		/// Displays a dialog for editing the properties of this
		/// editor object.
		/// </summary>
		/// <param name="services">Provides services for the dialog.</param>
		public void Edit(IServiceProvider services)
		{
			// The dialog is modal and edits this instance directly through its property setters.
			using (FtpPublishOptionsDialog dialog = new FtpPublishOptionsDialog(this) { Services = services
				})
			{
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Creates new object that is a copy of the current instance.
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public object Clone()
		{
			// MemberwiseClone shares the string and bool fields, which is fine because they are
			// immutable. It also copies the event delegate.
			FtpPublishOptionsEditor clone =
				(FtpPublishOptionsEditor) MemberwiseClone();
			// This must run before the PageSettings assignment below. Otherwise that setter would
			// notify the original's listeners about the clone.
			clone.PropertyChanged = null;
			// PageSettings is mutable, so the clone gets its own copy.
			clone.PageSettings = (PageSettings) m_pageSettings.Clone();
			return clone;
		}
	}
}
