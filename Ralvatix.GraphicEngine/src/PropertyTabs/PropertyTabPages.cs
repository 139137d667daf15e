// Missing from the first commit: the pages 015's Manager registers with the shell's property window
// for dynamic primitives (their animations and their reactions).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;

namespace Ralvatix.GraphicEngine.PropertyTabs
{
	/// <summary>
	/// A page of the property window showing one side of the selected dynamic primitive in a grid.
	/// </summary>
	public abstract class PrimitiveTabPage : TD.SandDock.TabPage, IPropertyTabPage
	{
		private readonly PropertyGrid m_grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
		private object m_selectedObject;

		protected PrimitiveTabPage()
		{
			Controls.Add(m_grid);
		}

		protected PropertyGrid Grid
		{
			get { return m_grid; }
		}

		/// <summary>The object of the property window (a wrapper of the primitive, or null).</summary>
		public object SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				m_selectedObject = value;
				object primitive = value == null ? null : ObjectWrapperHelpers.GetUnwrappedObject(value, typeof(DynamicPrimitive));
				m_grid.SelectedObject = primitive is DynamicPrimitive ? GetShownObject(primitive) : null;
			}
		}

		/// <summary>What the grid shows for the primitive.</summary>
		protected abstract object GetShownObject(object primitive);

		public void Commit()
		{
			m_grid.Refresh();
		}
	}

	/// <summary>
	/// The animatable ([Transform]) properties of the selected dynamic primitive.
	/// </summary>
	public class TransformationsTabPage : PrimitiveTabPage
	{
		public TransformationsTabPage()
		{
			Text = Strings.TransformationsTabPage;
			Grid.BrowsableAttributes = new AttributeCollection(new TransformAttribute(true));
		}

		protected override object GetShownObject(object primitive)
		{
			return primitive;
		}
	}

	/// <summary>
	/// The reactions of the selected dynamic primitive, one per [Reaction] event (the <see cref="ReactionsTab"/>'s properties).
	/// </summary>
	public class ReactionsTabPage : PrimitiveTabPage
	{
		public ReactionsTabPage()
		{
			Text = Strings.ReactionsTabPage;
		}

		protected override object GetShownObject(object primitive)
		{
			return new ReactionsDescriptor(primitive);
		}

		/// <summary>Shows the primitive with the properties the reactions tab gives it.</summary>
		private sealed class ReactionsDescriptor : CustomTypeDescriptor
		{
			private readonly object m_primitive;
			private readonly ReactionsTab m_tab = new ReactionsTab();

			public ReactionsDescriptor(object primitive)
				: base(TypeDescriptor.GetProvider(primitive).GetTypeDescriptor(primitive))
			{
				m_primitive = primitive;
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				return m_tab.GetProperties(m_primitive) ?? PropertyDescriptorCollection.Empty;
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				return m_tab.GetProperties(null, m_primitive, attributes) ?? PropertyDescriptorCollection.Empty;
			}

			public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				return m_primitive;
			}
		}
	}
}
