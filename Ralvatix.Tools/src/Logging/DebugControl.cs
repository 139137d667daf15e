/*
 * Shows a split panel whose left tree lists a general trace entry plus one node per trace source
 * returned by Log.GetTraceSources, and whose right side shows either the trace view or a
 * per-source log view. Each source node keeps its own StringsWriterTraceListener in Tag. Selecting
 * a node picks the visible right-hand control and hands it that listener. A timer every 10 seconds
 * adds nodes for newly reported sources, matched by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.Logging
{
	public class DebugControl : UserControl
	{
		public DebugControl()
		{
			InitializeComponent();

			m_traceControl.Dock = DockStyle.Fill;
			m_splitContainer.Panel2.Controls.Add(m_traceControl);

			m_traceSourceLogControl.Dock = DockStyle.Fill;
			m_traceSourceLogControl.Visible = false;
			// Both views sit stacked in Panel2, and only one is visible at a time.
			m_splitContainer.Panel2.Controls.Add(m_traceSourceLogControl);

			// This node has no Tag, which is how the select handler tells it apart from source
			// nodes.
			m_selectorTreeView.Nodes.Add(Resources.Strings.Trace, Resources.Strings.Trace, 0, 0);

			IEnumerable<TraceSource> traceSources = Log.GetTraceSources();
			foreach (TraceSource source in traceSources)
			{
				TreeNode node = new TreeNode(source.Name, 1, 1);
				node.Name = source.Name;
				node.Tag = new StringsWriterTraceListener(source);
				m_selectorTreeView.Nodes.Add(node);
			}

			m_selectorTreeView.SelectedNode = m_selectorTreeView.Nodes[0];

			m_updateLogTypesTimer.Start();
		}

		private void OnSelectorTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			if (m_selectorTreeView.SelectedNode != null)
			{
				if (m_selectorTreeView.SelectedNode.Tag != null)
				{
					// The same listener instance is reused each time this node is selected.
					m_traceSourceLogControl.Listener = (StringsWriterTraceListener)m_selectorTreeView.SelectedNode.Tag;
					m_traceSourceLogControl.Visible = true;
					m_traceControl.Visible = false;
				}
				else
				{
					m_traceSourceLogControl.Listener = null;
					m_traceControl.Visible = true;
					m_traceSourceLogControl.Visible = false;
				}
			}
		}

		private void OnUpdateLogTypesTimer(object sender, EventArgs e)
		{
			IEnumerable<TraceSource> traceSources = Log.GetTraceSources();
			foreach (TraceSource source in traceSources)
			{
				// Find matches the node Name key among top-level nodes only; nodes for sources no
				// longer reported are never removed.
				TreeNode[] nodes = m_selectorTreeView.Nodes.Find(source.Name, false);
				if (nodes.Length == 0)
				{
					TreeNode node = new TreeNode(source.Name, 1, 1);
					node.Name = source.Name;
					node.Tag = new StringsWriterTraceListener(source);
					m_selectorTreeView.Nodes.Add(node);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// These two views come from field initializers rather than the designer container,
				// so they are disposed here explicitly.
				if (m_traceControl != null)
				{
					m_traceControl.Dispose();
				}
				if (m_traceSourceLogControl != null)
				{
					m_traceSourceLogControl.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ralvatix.Tools.Logging.DebugControl));
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_selectorTreeView = new System.Windows.Forms.TreeView();
			this.m_selectorTreeImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_updateLogTypesTimer = new System.Windows.Forms.Timer(this.components);
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_splitContainer
			// 
			this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
			this.m_splitContainer.Name = "m_splitContainer";
			// 
			// m_splitContainer.Panel1
			// 
			this.m_splitContainer.Panel1.Controls.Add(this.m_selectorTreeView);
			this.m_splitContainer.Panel1MinSize = 130;
			this.m_splitContainer.Size = new System.Drawing.Size(556, 147);
			this.m_splitContainer.SplitterDistance = 184;
			this.m_splitContainer.TabIndex = 0;
			// 
			// m_selectorTreeView
			// 
			this.m_selectorTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_selectorTreeView.FullRowSelect = true;
			this.m_selectorTreeView.HideSelection = false;
			this.m_selectorTreeView.HotTracking = true;
			this.m_selectorTreeView.ImageIndex = 0;
			this.m_selectorTreeView.ImageList = this.m_selectorTreeImageList;
			this.m_selectorTreeView.Location = new System.Drawing.Point(0, 0);
			this.m_selectorTreeView.Name = "m_selectorTreeView";
			this.m_selectorTreeView.SelectedImageIndex = 0;
			this.m_selectorTreeView.ShowLines = false;
			this.m_selectorTreeView.ShowPlusMinus = false;
			this.m_selectorTreeView.ShowRootLines = false;
			this.m_selectorTreeView.Size = new System.Drawing.Size(184, 147);
			this.m_selectorTreeView.TabIndex = 0;
			this.m_selectorTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnSelectorTreeViewAfterSelect);
			// 
			// m_selectorTreeImageList
			// 
			this.m_selectorTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_selectorTreeImageList.ImageStream")));
			this.m_selectorTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_selectorTreeImageList.Images.SetKeyName(0, "Output.ico");
			this.m_selectorTreeImageList.Images.SetKeyName(1, "Information.ico");
			// 
			// m_updateLogTypesTimer
			// 
			this.m_updateLogTypesTimer.Interval = 10000;
			this.m_updateLogTypesTimer.Tick += new System.EventHandler(this.OnUpdateLogTypesTimer);
			// 
			// DebugControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_splitContainer);
			this.Name = "DebugControl";
			this.Size = new System.Drawing.Size(556, 147);
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private IContainer components;
		private SplitContainer	m_splitContainer;
		private TreeView		m_selectorTreeView;

		private readonly TraceControl			m_traceControl				= new TraceControl();
		private readonly TraceSourceLogControl	m_traceSourceLogControl		= new TraceSourceLogControl();
		private ImageList m_selectorTreeImageList;
		private Timer m_updateLogTypesTimer;
	}
}
