using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.SCADA.Core.DataSources;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
	/// <summary>
	/// Missing from the first commit: a report data source (the earlier model, kept to read old
	/// reports) giving the picture of one diagram: a one-row table whose column holds the diagram as
	/// a PNG image.
	/// </summary>
	[Serializable]
	[Obsolete("Kept only to load reports of earlier versions; MnemoschemeDataSource2Descriptor replaces it.")]
	public class MnemoschemeDataSource : ReportDataSource
	{
		/// <summary>
		/// Name of the column that holds the picture.
		/// </summary>
		public const string ImageColumnName = "Image";

		public MnemoschemeDataSource(string name)
			: base(name)
		{
		}

		public PresentationLocator MnemoschemeLocator { get; set; }

		public override DataTable QuerySchema()
		{
			return CreateSchema(Name);
		}

		public override DataTable QueryTable(ReportParameter[] parameters)
		{
			object context = Owner != null ? Owner.GetService(typeof(IObjectProvider)) : null;
			var presentation = MnemoschemeLocator != null ? MnemoschemeLocator.Find(context) as MnemoSchemePresentation : null;
			return CreateTable(Name, presentation);
		}

		public override DataSourceDescriptor ToDataSourceDescriptor()
		{
			return new MnemoschemeDataSource2Descriptor(Name, null, false) { MnemoschemeLocator = MnemoschemeLocator };
		}

		internal static DataTable CreateSchema(string name)
		{
			var table = new DataTable(name);
			table.Columns.Add(new DataColumn(ImageColumnName, typeof(byte[])) { Caption = ImageColumnName });
			return table;
		}

		/// <summary>
		/// The table with the picture of the presentation's diagram (no row while there is none).
		/// </summary>
		internal static DataTable CreateTable(string name, MnemoSchemePresentation presentation)
		{
			DataTable table = CreateSchema(name);
			if (presentation == null || presentation.Mnemoscheme == null)
				return table;
			var size = new Size((int)presentation.Mnemoscheme.Width, (int)presentation.Mnemoscheme.Height);
			using (Image image = presentation.GetThumbnailPreview(size))
			using (var stream = new MemoryStream())
			{
				if (image == null)
					return table;
				image.Save(stream, ImageFormat.Png);
				table.Rows.Add(stream.ToArray());
			}
			return table;
		}
	}
}
