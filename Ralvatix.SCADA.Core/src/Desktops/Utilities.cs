/*
 * Helpers for the desktop editors. Several of them resolve a desktop, region or presentation and
 * reflect the result in an optional hint control and state picture box: no icon and empty text
 * when nothing is selected, the exclamation icon when the target is not found, and the Ok icon
 * with a readable path when it is found. Other helpers get the owning context of a script client
 * and compute form sizes that compensate for visible scroll bars. `TreeView` extensions walk the
 * editor tree to find its split containers and enlarge a selected region to its presentation's
 * preferred size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.SCADA.Core.Desktops.Design;
using System.Collections.Generic;

namespace Ralvatix.SCADA.Core.Desktops
{
	public static class Utilities
	{
		public static Desktop FindDesktop(Guid projectItemId, Guid desktopId)
		{
			Project project = Project.Instance;
			// If either id is empty, the method returns null without consulting the project. A
			// missing project item or manager also leaves `desktop` null.
			if (projectItemId.Equals(Guid.Empty) || desktopId.Equals(Guid.Empty))
			{
				return null;
			}
			else
			{
				Desktop desktop = null;
				IProjectItem projItem = project.ProjectItems[projectItemId];
				if (projItem != null)
				{
					DesktopManager desktopManager = (DesktopManager)projItem.GetService(typeof(DesktopManager));
					if (desktopManager != null)
					{
						desktop = desktopManager.Desktops[desktopId];
					}
				}
				return desktop;
			}
		}

		public static IPresentation FindPresentationAndUpdateState(PresentationLocator locator, object context, Control hintControl,
			PictureBox statePictureBox)
		{
			if (locator == null)
			{
				// A null locator means nothing is selected, so both the icon and the hint are
				// cleared.
				if (statePictureBox != null)
				{
					statePictureBox.Image = null;
				}
				if (hintControl != null) hintControl.Text = string.Empty;
				return null;
			}
			else
			{
				IPresentation presentation = (IPresentation)locator.Find(context);
				if (presentation == null)
				{
					if (statePictureBox != null)
					{
						statePictureBox.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
					}
					if (hintControl != null)
						hintControl.Text = locator.SavedHintPath;
					return null;
				}
				else
				{
					if (statePictureBox != null)
					{
						statePictureBox.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
					}
					if (hintControl != null)
						hintControl.Text = locator.GetHintPath(context);
					return presentation;
				}
			}
		}

		/// <summary>
		/// Ids that are both set but whose project item or manager cannot be found return null and
		/// leave the hint and icon as they were. Only a missing desktop inside an existing manager
		/// shows the not-found state.
		/// </summary>
		public static Desktop FindDesktopAndUpdateState(Guid projectItemId, Guid desktopId, Control hintControl, PictureBox statePictureBox)
		{
			Project project = Project.Instance;
			if (projectItemId.Equals(Guid.Empty) || desktopId.Equals(Guid.Empty))
			{
				if (statePictureBox != null)
				{
					statePictureBox.Image = null;
				}
				if (hintControl != null) hintControl.Text = string.Empty;
				return null;
			}
			else
			{
				Desktop desktop = null;
				IProjectItem projItem = project.ProjectItems[projectItemId];
				if (projItem != null)
				{
					DesktopManager desktopManager = (DesktopManager)projItem.GetService(typeof(DesktopManager));
					if (desktopManager != null)
					{
						desktop = desktopManager.Desktops[desktopId];
						if (desktop != null)
						{
							if (hintControl != null)
							{
								// The hint reads as the project item name and the desktop name
								// joined by a dot.
								hintControl.Text = StringUtilities.Format("{0}.{1}", desktop.ProjectItem.Name, desktop.Name);
							}
							if (statePictureBox != null)
							{
								statePictureBox.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
							}
						}
						else
						{
							if (statePictureBox != null)
							{
								statePictureBox.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
							}
							if (hintControl != null) hintControl.Text = Strings.DesktopNotFound;
						}
					}
				}
				return desktop;
			}
		}

		public static DesktopRegion FindRegionAndUpdateState(Guid projectItemId, Guid desktopId, Guid regionId, Control hintControl, PictureBox statePictureBox)
		{
			// An empty region id returns null before the desktop lookup, so the state controls are
			// not touched.
			if (regionId.Equals(Guid.Empty))
			{
				return null;
			}
			else
			{
				Desktop desktop = FindDesktopAndUpdateState(projectItemId, desktopId, hintControl, statePictureBox);
				if (desktop != null)
				{
					DesktopRegion desktopRegion = desktop.FindDesktopRegion(regionId);
					if (desktopRegion == null)
					{
						if (statePictureBox != null)
						{
							statePictureBox.Image = LR.GetIcon("exclamation_small.ico").ToBitmap();
						}
						// The hint already holds the text written by `FindDesktopAndUpdateState`,
						// so the region-not-found message is prefixed to it.
						if (hintControl != null) hintControl.Text = Strings.RegionNotFound + " " + hintControl.Text;
					}
					return desktopRegion;
				}
				return null;
			}
		}

		public static IProjectItemBoundObject GetContext(AlgorithmCrossing algorithm)
		{
			Constraints.CheckNotNull(algorithm, "algorithm");
			// The context is the owner of the client's owner object. The cast requires
			// `OwnerObject` to implement `IProjectItemBoundObject`, otherwise it throws
			// `InvalidCastException`.
			return ((IProjectItemBoundObject)algorithm.Client.OwnerObject).Owner;
		}

		public static IProjectItemBoundObject GetContext(IScriptModuleClient client)
		{
			Constraints.CheckNotNull(client, "client");
			return ((IProjectItemBoundObject)client.OwnerObject).Owner;
		}

		/// <summary>
		/// Returns the form size that would give `control` a client area of `panelSize`. For
		/// example, with a form of 500x400, a requested panel of 300x200 and a real client of
		/// 280x190, the delta is 20x10 and the result is 520x410.
		/// </summary>
		public static Size GetFormSizeToRequireSize(Form form, Size panelSize, Control control)
		{
			Size reallyClientSize = GetReallyClientSize(control);
			Size sizeDelta = new Size(panelSize.Width - reallyClientSize.Width, panelSize.Height - reallyClientSize.Height);
			Size formSize = new Size(form.Size.Width + sizeDelta.Width, form.Size.Height + sizeDelta.Height);
			return formSize;
		}

		/// <summary>
		/// Measures the client area as if no scroll bars were shown. The thickness of each visible
		/// bar is added back; for instance, a 283x200 client with a 17-pixel vertical bar gives
		/// 300x200. A control that is not scrollable simply returns `ClientSize`.
		/// </summary>
		public static Size GetReallyClientSize(Control control)
		{
			ScrollableControl scrollable = control as ScrollableControl;
			if (scrollable == null) return control.ClientSize;
			Size clientSize = control.ClientRectangle.Size;
			if (scrollable.HorizontalScroll.Visible)
			{
				int hScrollHeight = SystemInformation.HorizontalScrollBarHeight;
				clientSize.Height += hScrollHeight;
			}
			if (scrollable.VerticalScroll.Visible)
			{
				int vScrollWidth = SystemInformation.VerticalScrollBarWidth;
				clientSize.Width += vScrollWidth;
			}
			return clientSize;
		}

		public static IEnumerable<SplitContainer> GetAllSplitContainers(this TreeView tree)
		{
			Constraints.ParameterNotNull(tree, "tree");
			//оборачиваем tree.Nodes в Stack для обхода всех
			Stack<TreeNode> nodes = new Stack<TreeNode>();
			foreach (TreeNode node in tree.Nodes)
			{
				nodes.Push(node);
			}
			while (nodes.Count > 0)
			{
				TreeNode node = nodes.Pop();
				//ищем контейнер
				foreach (TreeNode child in node.Nodes)
				{
					nodes.Push(child);
				}
				SplitterProperties splitter = node.Tag as SplitterProperties;
				if (splitter != null)
				{
					yield return (SplitContainer)splitter.Control;
				}
			}
		}

		public static void ExpandSelectedRegionToPresentationSize(this TreeView tree)
		{
			Constraints.ParameterNotNull(tree, "tree");
			TreeNode node = tree.SelectedNode;
			if (node == null) return;
			//проверяем, что узел - регион редактора
			RegionProperties regionProperties = node.Tag as RegionProperties;
			if (regionProperties == null || regionProperties.PresentationLocator == null)
				return;
			DesktopRegionEditorControl regionEditor = regionProperties.Control as DesktopRegionEditorControl;
			if (regionEditor == null) return;
			DesktopControl desktopControl = regionProperties.DesktopControl;
			Size prefferedSize = regionEditor.PresentationPrefferedSize;
			// Padding is how much the preferred size exceeds the editor's current size, clamped at
			// zero so that the region only grows. For example, preferred 640x480 with an editor of
			// 600x500 gives 40 and 0.
			int hPadding = Math.Max(0, prefferedSize.Width - regionEditor.Width);
			int vPadding = Math.Max(0, prefferedSize.Height - regionEditor.Height);
			//проверяем изменения размеров
			if (prefferedSize.IsEmpty || hPadding <= 0 && vPadding <= 0)
				return;
			//задрачиваем все слайдеры так, что бы при расширении компонента расширялась только левая панель (для всех слайдеров)
			//ищем все SplitterContainer'ы
			List<SplitContainer> splitContainers = new List<SplitContainer>(tree.GetAllSplitContainers());
			// With `Panel1` fixed, every container keeps its first panel's size while the desktop
			// grows, so the extra space goes to the second panels.
			splitContainers.ForEach(cnt => cnt.FixedPanel = FixedPanel.Panel1);
			//немного вычислений
			int newDistance = 0;
			// The editor sits in a split panel, so its grandparent is the `SplitContainer`. A
			// `Horizontal` container stacks its panels vertically and therefore takes the vertical
			// padding; for example, a distance of 200 with `vPadding` 30 becomes 230.
			SplitContainer parentCnt = regionEditor.Parent.Parent as SplitContainer;
			if (parentCnt != null)
			{
				newDistance = parentCnt.SplitterDistance + (parentCnt.Orientation == Orientation.Horizontal ? vPadding : hPadding);
			}
			//задаем новый размер
			desktopControl.DesktopSize = new Size(desktopControl.DesktopSize.Width + hPadding,
				desktopControl.DesktopSize.Height + vPadding);
			//надо задать новый размер ДО задания нового размера слайдера - иначе гемор
			if (parentCnt != null && parentCnt.Panel1 == regionEditor.Parent)
			{
				// The splitter is moved only when the editor is in `Panel1`. An editor in `Panel2`
				// already receives the growth because `Panel1` is fixed.
				parentCnt.SplitterDistance = newDistance;
			}
			//правильно расставляем приоритеты
			splitContainers.ForEach(cnt => cnt.FixedPanel = FixedPanel.None);
		}
	}
}
