/*
 * Holds an editable copy of folder publish settings that raises change notifications, for use in a
 * property grid. It starts either with defaults or with the values of an existing
 * FolderPublishOptions plus a default flag. Each setter raises PropertyChanged when its value
 * changes. Edit shows a modal dialog that writes straight into these properties, and Create turns
 * the current values into a new FolderPublishOptions. Clone gives a copy with its own page
 * settings and no subscribers.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Printing;

namespace Ralvatix.Reporting.Core.Publishing
{
	/// <summary>
	/// Editable copy of FolderPublishOptions for binding; Create builds new options from the
	/// current values.
	/// </summary>
	public sealed class FolderPublishOptionsEditor : ICloneable, INotifyPropertyChanged
	{
		/// <summary>
		/// Every setter raises this after storing its new value. Clone clears it on the copy, so
		/// changes to the copy never reach the original's subscribers.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		private bool m_isDefault = false;
		private string m_name = string.Empty;
		private string m_folder = string.Empty;
		/// <summary>
		/// The default template joins the folder, date, time and report name parts, with " - "
		/// between date and time and a space before the name.
		/// </summary>
		private string m_nameTemplate = ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartReportFolder) + ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartDate) + " - " + ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartTime) + " " + ReportingUtilities.GetNameTemplatePartFormDescription(
			Strings.PartReportName);
		private string m_login = string.Empty;
		private string m_password = string.Empty;
		/// <summary>
		/// Zero is the ExportType enum's default value; the constructor that takes options replaces
		/// it.
		/// </summary>
		private ExportType m_exportType = 0;
		private int m_freeSpacePersent = 10;
		private PageSettings m_pageSettings = PrintHelper.CreatePageSettings();

		public FolderPublishOptionsEditor()
		{
		}

		public FolderPublishOptionsEditor(FolderPublishOptions options, bool isDefault)
		{
			m_name = options.Name;
			m_folder = options.Folder;
			m_nameTemplate = options.NameTemplate;
			m_login = options.Login;
			m_password = options.Password;
			m_exportType = options.ExportType;
			m_freeSpacePersent = options.FreeSpacePersent;
			m_isDefault = isDefault;
			// The settings are cloned so the dialog cannot change the source options.
			m_pageSettings = options.PageSettings != null
				? (PageSettings)options.PageSettings.Clone()
				: PrintHelper.CreatePageSettings();
		}

		[LDisplayName("Name")]
		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				// Setters return early when the value is unchanged, so no PropertyChanged is
				// raised. Strings compare by value, so assigning an equal string changes nothing.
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

		public string Folder
		{
			get
			{
				return m_folder;
			}
			set
			{
				if (m_folder == value)
				{
					return;
				}
				m_folder = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Folder"));
				}
			}
		}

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
					PropertyChanged(this, new PropertyChangedEventArgs("NameTemplate"));
				}
			}
		}

		public string Login
		{
			get
			{
				return m_login;
			}
			set
			{
				if (m_login == value)
				{
					return;
				}
				m_login = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Login"));
				}
			}
		}

		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				if (m_password == value)
				{
					return;
				}
				m_password = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("Password"));
				}
			}
		}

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
					PropertyChanged(this, new PropertyChangedEventArgs("ExportType"));
				}
			}
		}

		public int FreeSpacePersent
		{
			get
			{
				return m_freeSpacePersent;
			}
			set
			{
				if (m_freeSpacePersent == value)
				{
					return;
				}
				m_freeSpacePersent = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("FreeSpacePersent"));
				}
			}
		}

		public PageSettings PageSettings
		{
			get
			{
				return m_pageSettings;
			}
			set
			{
				// Unlike the other setters, this one has no equality check. It notifies even when
				// the same object is assigned again, and it accepts null.
				m_pageSettings = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("PageSettings"));
				}
			}
		}

		public FolderPublishOptions Create()
		{
			// IsDefault is not passed on; callers read it from the editor itself.
			return new FolderPublishOptions(Name, Folder, NameTemplate, Login, Password, ExportType, FreeSpacePersent, PageSettings);
		}

		public void Edit(IServiceProvider services)
		{
			// The dialog is modal and edits this instance directly through its property setters.
			using (PublishOptionsDialog dialog = new PublishOptionsDialog(this) { Services = services })
			{
				// The dialog result is ignored. The grid changes this instance directly, so edits
				// remain whichever way the dialog is closed.
				dialog.ShowDialog();
			}
		}

		public object Clone()
		{
			// MemberwiseClone copies every field, including the event's handler list and the page
			// settings reference. That is why both are replaced below.
			FolderPublishOptionsEditor clone = (FolderPublishOptionsEditor)MemberwiseClone();
			clone.PropertyChanged = null;
			// Assigning through the setter raises PropertyChanged, but the handler list was just
			// cleared, so no one is notified. The clone gets its own PageSettings copy, so editing
			// it leaves the original untouched.
			clone.PageSettings = (PageSettings)m_pageSettings.Clone();
			return clone;
		}
	}
}
