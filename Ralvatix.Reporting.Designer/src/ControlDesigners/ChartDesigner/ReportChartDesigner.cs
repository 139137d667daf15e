/*
 * Acts as the design-time designer for a ReportChart control. It offers a single designer verb
 * whose nested menu sets the chart type and subtype. While the control is selected, it asks a
 * ChartDesignerGlyphsManager for the chart glyphs. Right-clicking a data button shows a Delete or
 * Properties menu, and Properties reaches the IChartData editor through a service provider backed
 * by this designer. It also paints the control border over the adornments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using System.ComponentModel.Design;
using System.ComponentModel;

using Ralvatix.Reporting.Core.DesignerModel.Chart;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Reporting.Designer.DataSource;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;
using Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner.Design;
using Ralvatix.Reporting.Designer.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.Reporting.Designer.ControlDesigners.ChartDesigner
{
	internal class ReportChartDesigner : BorderControlDesigner
    {
		/// <summary>
		/// Null until Initialize runs, so Verbs returns null before then.
		/// </summary>
		DesignerVerbCollection m_verbs;

		public override DesignerVerbCollection Verbs
		{
			get
			{
				return m_verbs;
			}
		}

		/// <summary>
		/// Null until GetGlyphs first runs with the control selected. Each such call afterwards
		/// replaces it with a new manager.
		/// </summary>
		public ChartDesignerGlyphsManager GlyphManager
		{
			get;
			private set;
		}

		public override void Initialize( IComponent component )
		{
			base.Initialize( component );

			// Builds one verb with eight chart types. Column, Bar and Area each offer Plain,
			// Stacked and Percent Stacked. Line offers Plain and Smooth, Pie and Doughnut offer
			// Plain and Exploded, and Bubble offers only Plain. For Scatter, the Smooth label maps
			// to ChartSubType.SmoothLine.
			m_verbs = new DesignerVerbCollection();
            ToolStripMenuItem chart = new ToolStripMenuItem( Strings.ChartType );
			ToolStripMenuItem chartColumn = new ToolStripMenuItem( Strings.ChartColumnType );
			chartColumn.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Column, ChartSubType.Plain ) );
			chartColumn.DropDownItems.Add( Strings.ChartStackedSubType, null, SetChartTypeAndSubtype( ChartType.Column, ChartSubType.Stacked ) );
			chartColumn.DropDownItems.Add( Strings.ChartPercentStackedSubType, null, SetChartTypeAndSubtype( ChartType.Column, ChartSubType.PercentStacked ) );
			chart.DropDownItems.Add( chartColumn );

			ToolStripMenuItem chartBar = new ToolStripMenuItem( Strings.ChartBarType );
			chartBar.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Bar, ChartSubType.Plain ) );
			chartBar.DropDownItems.Add( Strings.ChartStackedSubType, null, SetChartTypeAndSubtype( ChartType.Bar, ChartSubType.Stacked ) );
			chartBar.DropDownItems.Add( Strings.ChartPercentStackedSubType, null, SetChartTypeAndSubtype( ChartType.Bar, ChartSubType.PercentStacked ) );
			chart.DropDownItems.Add( chartBar );

			ToolStripMenuItem chartArea = new ToolStripMenuItem( Strings.ChartAreaType );
			chartArea.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Area, ChartSubType.Plain ) );
			chartArea.DropDownItems.Add( Strings.ChartStackedSubType, null, SetChartTypeAndSubtype( ChartType.Area, ChartSubType.Stacked ) );
			chartArea.DropDownItems.Add( Strings.ChartPercentStackedSubType, null, SetChartTypeAndSubtype( ChartType.Area, ChartSubType.PercentStacked ) );
			chart.DropDownItems.Add( chartArea );

			ToolStripMenuItem chartLine = new ToolStripMenuItem( Strings.ChartLineType );
			chartLine.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Line, ChartSubType.Plain ) );
			chartLine.DropDownItems.Add( Strings.ChartSmoothSubType, null, SetChartTypeAndSubtype( ChartType.Line, ChartSubType.Smooth ) );
			chart.DropDownItems.Add( chartLine );

			ToolStripMenuItem chartPie = new ToolStripMenuItem( Strings.ChartPieType );
			chartPie.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Pie, ChartSubType.Plain ) );
			chartPie.DropDownItems.Add( Strings.ChartExplodedeSubType, null, SetChartTypeAndSubtype( ChartType.Pie, ChartSubType.Exploded ) );
			chart.DropDownItems.Add( chartPie );

			ToolStripMenuItem chartDoughnut = new ToolStripMenuItem( Strings.ChartDoughuntType );
			chartDoughnut.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Doughnut, ChartSubType.Plain ) );
			chartDoughnut.DropDownItems.Add( Strings.ChartExplodedeSubType, null, SetChartTypeAndSubtype( ChartType.Doughnut, ChartSubType.Exploded ) );
			chart.DropDownItems.Add( chartDoughnut );

			ToolStripMenuItem chartScatter = new ToolStripMenuItem( Strings.ChartScatterType );
			chartScatter.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Scatter, ChartSubType.Plain ) );
			chartScatter.DropDownItems.Add( Strings.ChartLineSubType, null, SetChartTypeAndSubtype( ChartType.Scatter, ChartSubType.Line ) );
			chartScatter.DropDownItems.Add( Strings.ChartSmoothSubType, null, SetChartTypeAndSubtype( ChartType.Scatter, ChartSubType.SmoothLine ) );
			chart.DropDownItems.Add( chartScatter );

			ToolStripMenuItem chartBoble = new ToolStripMenuItem( Strings.ChartBobleType );
			chartBoble.DropDownItems.Add( Strings.ChartPlainSubType, null, SetChartTypeAndSubtype( ChartType.Bubble, ChartSubType.Plain ) );
			chart.DropDownItems.Add( chartBoble );
			m_verbs.Add( new ExtendedDesignerVerb( Strings.ChartType, chart ) );
		}

		/// <summary>
		/// The returned handler captures the type and subtype. Control is cast to ReportChart only
		/// when the item is clicked, and the handler then sets both properties directly on that
		/// control.
		/// </summary>
		EventHandler SetChartTypeAndSubtype( ChartType type, ChartSubType subType )
		{
			return delegate( Object e, EventArgs m )
			{
				var chart = (ReportChart)Control;
				chart.ChartType      = type;
				chart.ChartSubtype   = subType;
			};
		}

        public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
		{
			var glyphs = base.GetGlyphs( selectionType );

			// Chart glyphs are added only when the control is selected and is not inherited
			// read-only, so otherwise just the base glyphs are returned.
			if ( selectionType != GlyphSelectionType.NotSelected && InheritanceAttribute != InheritanceAttribute.InheritedReadOnly )
			{
				// The glyph area starts at the control's display rectangle origin, mapped into
				// adorner window coordinates, and takes its size from the control's client size.
				var location = BehaviorService.MapAdornerWindowPoint( Control.Handle, Control.DisplayRectangle.Location );
				var visibleRectangle = new Rectangle( BehaviorService.ControlToAdornerWindow( Control ), Control.ClientSize );

				GlyphManager = new ChartDesignerGlyphsManager( this, new Rectangle( location, visibleRectangle.Size ), BehaviorService );
				glyphs.AddRange( GlyphManager.CreateGlyphs() );
			}

			return glyphs;
		}

		void ShowMenu( List<ToolStripItem> items, Point location )
		{
			var contextMenu = new ContextMenuStrip();
			// The render mode is set to System first, and then the shared renderer from
			// Tools.Renderer is applied.
			contextMenu.RenderMode = ToolStripRenderMode.System;
			Tools.Renderer.SetContextMenuStripRenderer( contextMenu );

			contextMenu.Items.AddRange( items.ToArray() );
			// The menu, its items and their images are released once the menu has closed and any click has run.
			contextMenu.Closed += delegate
			{
				contextMenu.BeginInvoke( new MethodInvoker( delegate { TableDesigner.TableDesigner.DisposeMenu( contextMenu ); } ) );
			};
			// The location is treated as a screen point and converted to control client
			// coordinates. Select and Focus then give keyboard input to the menu.
			contextMenu.Show( Control, Control.PointToClient( location ) );
			contextMenu.Select();
			contextMenu.Focus();
		}

		/// <summary>
		/// Index identifies the data entry on the given glyph. Delete removes it through the glyph,
		/// and Properties opens the editor of the glyph's IChartData for that entry.
		/// </summary>
		public void ShowContextMenuForButton( Point location, int index, ChartDesignerGlyph chartGlyph )
		{
			var items = new List<ToolStripItem>
			{
				new ToolStripMenuItem( Strings.Delete, LR.GetIcon( "Delete.ico" ).ToBitmap(), delegate {
					chartGlyph.RemoveDataAt( index );
				} ),
				new ToolStripMenuItem( Strings.Properties, LR.GetIcon( "Properties.ico" ).ToBitmap(), delegate {
					ShowPropertyWindow( index, chartGlyph.ChartData );
				} )
			};

			ShowMenu( items, location );
		}

		void ShowPropertyWindow( int index, IChartData data )
		{
			// EditValue receives this designer's services. For instance, the category wrapper
			// looks up the data source descriptors provider through it and does nothing when that
			// service is absent.
			var serviceProvider = new Provider( this );
			data.EditValue( index, serviceProvider );
		}

		protected override void OnPaintAdornments( PaintEventArgs pe )
		{
			base.OnPaintAdornments( pe );

			// The border is drawn after the base adornments, so it appears on top of them.
			DrawBorder( pe.Graphics );
		}

		/// <summary>
		/// Passes every service request to the designer's own GetService. This exposes the
		/// designer's services to code that takes a plain IServiceProvider.
		/// </summary>
		class Provider : IServiceProvider
		{
			private readonly ReportChartDesigner m_designer;
			public Provider( ReportChartDesigner designer )
			{
				m_designer = designer;
			}
			public object GetService( Type service )
			{
				return m_designer.GetService( service );
			}
		}
	}
}
