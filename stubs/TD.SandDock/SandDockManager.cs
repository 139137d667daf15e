// Stand-in for TD.SandDock's SandDockManager (Divelements SandDock, not served by any registry):
// knows the dock system's containers and windows, creates containers at its edges, reports window
// activation and removal, and saves/restores which window is open where as a small XML layout.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace TD.SandDock
{
	public class SandDockManager : Component
	{
		private readonly List<DockContainer> m_containers = new List<DockContainer>();
		private readonly List<DockControl> m_dockControls = new List<DockControl>();
		private Control m_dockSystemContainer;
		private Form m_ownerForm;
		private int m_maximumDockContainerSize = 500;
		private Rendering.RendererBase m_renderer = Rendering.RendererBase.Default;
		private DockControl m_activeTabbedDocument;

		public event DockControlEventHandler DockControlActivated;

		public event DockControlEventHandler DockControlRemoved;

		public event EventHandler ActiveTabbedDocumentChanged;

		/// <summary>The control whose edges the dock containers are docked to.</summary>
		public Control DockSystemContainer
		{
			get { return m_dockSystemContainer; }
			set { m_dockSystemContainer = value; }
		}

		public Form OwnerForm
		{
			get { return m_ownerForm; }
			set { m_ownerForm = value; }
		}

		public int MaximumDockContainerSize
		{
			get { return m_maximumDockContainerSize; }
			set { m_maximumDockContainerSize = value; }
		}

		internal Rendering.RendererBase Renderer
		{
			get { return m_renderer; }
			set { m_renderer = value ?? Rendering.RendererBase.Default; }
		}

		/// <summary>The container of the documents, if the dock system has one.</summary>
		internal DocumentContainer DocumentContainer
		{
			get
			{
				foreach (DockContainer container in m_containers)
				{
					DocumentContainer documents = container as DocumentContainer;
					if (documents != null && !documents.IsDisposed)
					{
						return documents;
					}
				}
				return null;
			}
		}

		/// <summary>The open documents.</summary>
		public DockControl[] Documents
		{
			get
			{
				DocumentContainer documents = DocumentContainer;
				return documents != null ? documents.DockControls : new DockControl[0];
			}
		}

		/// <summary>The document activated last, while it is still open.</summary>
		public DockControl ActiveTabbedDocument
		{
			get
			{
				if (m_activeTabbedDocument != null && (m_activeTabbedDocument.IsDisposed || !m_activeTabbedDocument.IsOpen))
				{
					m_activeTabbedDocument = null;
				}
				if (m_activeTabbedDocument == null && DocumentContainer != null)
				{
					return DocumentContainer.SelectedControl;
				}
				return m_activeTabbedDocument;
			}
		}

		/// <summary>All windows known to the manager, open or not.</summary>
		public DockControl[] GetDockControls()
		{
			List<DockControl> result = new List<DockControl>(m_dockControls);
			foreach (DockContainer container in m_containers)
			{
				foreach (DockControl control in container.DockControls)
				{
					if (!result.Contains(control))
					{
						result.Add(control);
					}
				}
			}
			return result.ToArray();
		}

		public DockContainer FindDockContainer(ContainerDockLocation location)
		{
			foreach (DockContainer container in m_containers)
			{
				if (!container.IsDisposed && container.DockLocation == location && !(container is DocumentContainer))
				{
					return container;
				}
			}
			return null;
		}

		/// <summary>
		/// Creates a container on an edge of the dock system, with a splitter to size it. Inside puts
		/// it next to the documents, Outside at the very edge.
		/// </summary>
		public DockContainer CreateNewDockContainer(ContainerDockLocation location, ContainerDockEdge edge)
		{
			if (m_dockSystemContainer == null)
			{
				throw new InvalidOperationException("The SandDockManager has no DockSystemContainer.");
			}
			DockStyle dock = ToDockStyle(location);
			DockContainer container = new DockContainer();
			container.DockLocation = location;
			container.Dock = dock;
			int size = Math.Min(m_maximumDockContainerSize, 250);
			if (dock == DockStyle.Left || dock == DockStyle.Right)
			{
				container.Width = size;
			}
			else
			{
				container.Height = Math.Min(m_maximumDockContainerSize, 200);
			}
			container.Manager = this;
			Splitter splitter = new Splitter();
			splitter.Dock = dock;
			container.VisibleChanged += delegate { splitter.Visible = container.Visible; };
			container.Disposed += delegate { splitter.Dispose(); };

			Control.ControlCollection controls = m_dockSystemContainer.Controls;
			controls.Add(splitter);
			controls.Add(container);
			if (edge == ContainerDockEdge.Outside)
			{
				// Laid out first, so it takes the very edge.
				splitter.SendToBack();
				container.SendToBack();
			}
			else
			{
				// Laid out just before the fill control(s), so it sits next to the documents.
				int fillIndex = 0;
				for (int i = 0; i < controls.Count; i++)
				{
					if (controls[i].Dock == DockStyle.Fill)
					{
						fillIndex = i + 1;
					}
				}
				// The splitter goes in front of the container, so it lies between it and the documents.
				controls.SetChildIndex(container, fillIndex);
				controls.SetChildIndex(splitter, fillIndex);
			}
			return container;
		}

		private static DockStyle ToDockStyle(ContainerDockLocation location)
		{
			switch (location)
			{
				case ContainerDockLocation.Left:
					return DockStyle.Left;
				case ContainerDockLocation.Right:
					return DockStyle.Right;
				case ContainerDockLocation.Top:
					return DockStyle.Top;
				case ContainerDockLocation.Bottom:
					return DockStyle.Bottom;
				default:
					return DockStyle.Fill;
			}
		}

		/// <summary>Writes which window is open where, keyed by the windows' Guids.</summary>
		public string GetLayout()
		{
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlWriter writer = XmlWriter.Create(text))
			{
				writer.WriteStartElement("layout");
				foreach (DockContainer container in m_containers)
				{
					if (container.IsDisposed)
					{
						continue;
					}
					writer.WriteStartElement("container");
					writer.WriteAttributeString("location", container.DockLocation.ToString());
					writer.WriteAttributeString("size", (container.Dock == DockStyle.Left || container.Dock == DockStyle.Right ? container.Width : container.Height).ToString(CultureInfo.InvariantCulture));
					foreach (DockControl control in container.DockControls)
					{
						writer.WriteStartElement("window");
						writer.WriteAttributeString("guid", control.Guid.ToString());
						writer.WriteAttributeString("collapsed", control.Collapsed ? "true" : "false");
						writer.WriteAttributeString("selected", control == container.SelectedControl ? "true" : "false");
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				foreach (DockControl control in m_dockControls)
				{
					if (control.IsFloating)
					{
						writer.WriteStartElement("floating");
						writer.WriteAttributeString("guid", control.Guid.ToString());
						writer.WriteAttributeString("bounds", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
							control.FloatingLocation.X, control.FloatingLocation.Y, control.FloatingSize.Width, control.FloatingSize.Height));
						writer.WriteEndElement();
					}
				}
				writer.WriteEndElement();
			}
			return text.ToString();
		}

		/// <summary>Puts the known windows back where a GetLayout string says; unknown Guids are skipped.</summary>
		public void SetLayout(string layout)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(layout);
			foreach (XmlElement containerElement in document.DocumentElement.SelectNodes("container"))
			{
				ContainerDockLocation location = (ContainerDockLocation)Enum.Parse(typeof(ContainerDockLocation), containerElement.GetAttribute("location"));
				DockContainer container = location == ContainerDockLocation.Center
					? (DockContainer)DocumentContainer
					: FindDockContainer(location) ?? CreateNewDockContainer(location, ContainerDockEdge.Inside);
				if (container == null)
				{
					continue;
				}
				int size;
				if (location != ContainerDockLocation.Center && int.TryParse(containerElement.GetAttribute("size"), NumberStyles.Integer, CultureInfo.InvariantCulture, out size))
				{
					if (container.Dock == DockStyle.Left || container.Dock == DockStyle.Right)
					{
						container.Width = size;
					}
					else
					{
						container.Height = size;
					}
				}
				DockControl selected = null;
				foreach (XmlElement windowElement in containerElement.SelectNodes("window"))
				{
					DockControl control = Find(new Guid(windowElement.GetAttribute("guid")));
					if (control == null)
					{
						continue;
					}
					if (control.Host != container)
					{
						container.AddDockControl(control);
					}
					control.Collapsed = windowElement.GetAttribute("collapsed") == "true";
					if (windowElement.GetAttribute("selected") == "true")
					{
						selected = control;
					}
				}
				if (selected != null)
				{
					container.SelectedControl = selected;
				}
			}
			foreach (XmlElement floatingElement in document.DocumentElement.SelectNodes("floating"))
			{
				DockControl control = Find(new Guid(floatingElement.GetAttribute("guid")));
				string[] parts = floatingElement.GetAttribute("bounds").Split(',');
				if (control != null && parts.Length == 4)
				{
					control.OpenFloating(new Rectangle(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture),
						int.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3], CultureInfo.InvariantCulture)), WindowOpenMethod.OnScreen);
				}
			}
		}

		private DockControl Find(Guid guid)
		{
			foreach (DockControl control in GetDockControls())
			{
				if (control.Guid == guid)
				{
					return control;
				}
			}
			return null;
		}

		internal void Register(DockControl control)
		{
			if (!m_dockControls.Contains(control))
			{
				m_dockControls.Add(control);
			}
		}

		internal void Unregister(DockControl control)
		{
			m_dockControls.Remove(control);
			if (m_activeTabbedDocument == control)
			{
				m_activeTabbedDocument = null;
			}
		}

		internal void RegisterContainer(DockContainer container)
		{
			if (!m_containers.Contains(container))
			{
				m_containers.Add(container);
			}
		}

		internal void UnregisterContainer(DockContainer container)
		{
			m_containers.Remove(container);
		}

		internal void OnDockControlActivated(DockControlEventArgs e)
		{
			if ((e.DockControl is TabbedDocument || e.DockControl.Host is DocumentContainer) && m_activeTabbedDocument != e.DockControl)
			{
				m_activeTabbedDocument = e.DockControl;
				OnActiveTabbedDocumentChanged();
			}
			if (DockControlActivated != null)
			{
				DockControlActivated(this, e);
			}
		}

		private void OnActiveTabbedDocumentChanged()
		{
			if (ActiveTabbedDocumentChanged != null)
			{
				ActiveTabbedDocumentChanged(this, EventArgs.Empty);
			}
		}

		internal void OnDockControlRemoved(DockControlEventArgs e)
		{
			if (m_activeTabbedDocument == e.DockControl)
			{
				m_activeTabbedDocument = null;
				OnActiveTabbedDocumentChanged();
			}
			if (DockControlRemoved != null)
			{
				DockControlRemoved(this, e);
			}
		}
	}
}
