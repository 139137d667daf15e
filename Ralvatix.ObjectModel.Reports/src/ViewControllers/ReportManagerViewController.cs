/*
 * Presents a report manager as a tree node whose own verb, Edit, is also its default verb, and
 * opens a modal dialog of property sheets for snapshot access, printing, emailing, folder
 * publishing and FTP publishing settings. InitializePrototype registers the node icon and the Edit
 * verb, DoVerbImpl sends the Edit id to ShowEditor and every other id to the base class, and
 * IsVerbEnabledImpl always enables Edit and always disables copying to the buffer. The dialog is
 * opened read-only when the manager is read-only or not in design mode.
 */
using System;
using System.Security.Principal;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.Reports.Design;
using Ralvatix.ObjectModel.Reports.Resources;

namespace Ralvatix.ObjectModel.Reports.ViewControllers
{
	internal class ReportManagerViewController : ViewController
	{

		/// <summary>
		/// The Edit verb added in InitializePrototype, DefaultVerb and both verb overrides all
		/// compare against this one field.
		/// </summary>
		public static readonly Guid EditVerbId = new Guid("{16934978-F18B-4db6-B201-EC41CE3015E8}");

		public override object ModelItemOwner
		{
			get
			{
				// The model item is cast, so a ModelItem that is not a ReportManager throws
				// InvalidCastException here.
				return ((ReportManager)this.ModelItem).ProjectItem;
			}
		}

		public override string Name
		{
			get
			{
				return Strings.ReportManager;
			}
		}

		public override Guid DefaultVerb
		{
			get
			{
				return EditVerbId;
			}
		}

		/// <summary>
		/// Признак того, можно ли изменить наименование элемента
		/// </summary>
		public override bool IsNameEditable
		{
			get
			{
				return false;
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Copying to the buffer is switched off for this node whatever the base class would
			// decide.
			if (verb.Id == ViewController.CopyToBufferVerbId)
			{
				return false;
			}
			else if (verb.Id == ReportManagerViewController.EditVerbId)
			{
				return true;
			}

			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == ReportManagerViewController.EditVerbId)
			{
				this.DoEditVerb();
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}

		protected override void InitializePrototype()
		{
			this.DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("Report.ico"));
			this.OriginalTasksCommandVerbs.Add(new Verb(ReportManagerViewController.EditVerbId, Strings.EditVerb, Strings.EditVerbDescription, null));
		}

		private void DoEditVerb()
		{
			this.ShowEditor();
		}

		private void ShowEditor()
		{
			ReportManager reportManager = (ReportManager)this.ModelItem;
			// Both the dialog and the image list are disposed when ShowDialog returns, so the
			// sheets exist only for the modal session.
			using (PropertySheetsDialog editorForm = new PropertySheetsDialog(reportManager.IsReadOnly || !reportManager.IsDesignMode))
			{
				using (ImageList smallImages = new ImageList())
				{
					editorForm.Text = Strings.Settings;
					editorForm.UndoPolicy = reportManager.UndoPolicy;
					editorForm.UndoMessage = Strings.ReportManagerSettingsChanged;

					smallImages.ColorDepth = ColorDepth.Depth24Bit;
					smallImages.ImageSize = new System.Drawing.Size(16, 16);

					// изображения
					smallImages.Images.Add(LR.GetIcon("Database.ico"));
					// The order of these five icons sets the image indexes 0 to 4 that the sheets
					// below pass as their last argument; inserting or reordering an icon shifts
					// the icon of every later sheet.
					smallImages.Images.Add(LR.GetIcon("printer.ico"));
					smallImages.Images.Add(LR.GetIcon("Mail.ico"));
					smallImages.Images.Add(LR.GetIcon("ToFolder.ico"));
					smallImages.Images.Add(LR.GetIcon("FtpPublish.ico"));

					editorForm.PropertySheetContainerControl.PropertySheetTree.ImageList = smallImages;

					{
						// The snapshot access sheet gets the whole manager and no read-only flag,
						// while the other four sheets get a collection from reportManager.Manager
						// together with IsReadOnly alone.
						ReportSnapshotAccessEditor busEditor = new ReportSnapshotAccessEditor(reportManager);
						editorForm.PropertySheetContainerControl.PropertySheets.Add(busEditor, Strings.SnapshotAccessSettings, 0);
					}

					{
						PrinterOptionsCollectionControl editorControl = new PrinterOptionsCollectionControl(reportManager.Manager.PrinterOptions, reportManager.IsReadOnly);
						editorForm.PropertySheetContainerControl.PropertySheets.Add(editorControl, Strings.SnapshotPrinterOptionsSettings, 1);
					}

					{
						// The emailing, folder and FTP sheets are given the manager as their
						// Services; the printer sheet is not.
						EmailingOptionsCollectionControl editorControl = new EmailingOptionsCollectionControl(reportManager.Manager.EmailingOptions, reportManager.IsReadOnly) { Services = reportManager };
						editorForm.PropertySheetContainerControl.PropertySheets.Add(editorControl, Strings.SnapshotEmailingOptionsSettings, 2);
					}

					{
						FolderPublishCollectionControl editorControl = new FolderPublishCollectionControl(reportManager.Manager.FolderPublishOptions, reportManager.IsReadOnly) { Services = reportManager };
						editorForm.PropertySheetContainerControl.PropertySheets.Add(editorControl, Strings.SnapshotFolderPublishOptionsSettings, 3);
					}

					{
						FtpPublishCollectionControl editorControl = new FtpPublishCollectionControl(reportManager.Manager.FtpPublishOptions, reportManager.IsReadOnly) { Services = reportManager };
						editorForm.PropertySheetContainerControl.PropertySheets.Add(editorControl, Strings.SnapshotFtpPublishOptionsSettings, 4);
					}

					editorForm.ShowDialog();
				}
			}
		}
	}
}
