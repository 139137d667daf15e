/*
 * Edits an AttributeBinder through a PropertyGrid hosted in a user control. Setting Binder
 * recomputes HintPath, which raises HintPathChanged, and puts a nested wrapper around a new
 * AttributeBinderBuilder into the grid. The wrapper hides the builder's properties named Locator
 * and PathType. CreateBinder later takes that builder back out of the grid, gives it the current
 * binder's Locator and replaces m_binder with the result. Context is always null, so the hint path
 * is computed for a null context.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.Binding.Design
{
	[EditorSortIndex(0)]
	public class AttributeBinderWithEmptyContextEditorControl : UserControl, IObjectBinderEditor
	{
		private System.Windows.Forms.PropertyGrid m_binderBuilderGrid;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Guards Initialize so InitializeComponent runs only once, even when a host calls
		/// Initialize again after the constructor has already done so.
		/// </summary>
		private bool m_isInitialized = false;
		private AttributeBinder m_binder = null;
		private string m_hintPath = string.Empty;
		/// <summary>
		/// Read only when OnBinderChanged builds the grid wrapper, so changing IsReadOnly later has
		/// no effect on the grid until Binder is set again.
		/// </summary>
		private bool m_isReadOnly = false;

		/// <summary>
		/// Loaded once per instance; BinderIcon converts it to a new Bitmap on every call.
		/// </summary>
		private readonly Icon m_OKIcon = LR.GetIcon("Ok_small.ico");

		public AttributeBinderWithEmptyContextEditorControl()
		{
			Initialize();
		}

		public override string Text
		{
			get
			{
				return Strings.Attribute;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region IObjectBinderEditor implementation

		public event PropertyChangedEventHandler HintPathChanged;

		public Guid Id
		{
			get
			{
				// A new Guid object on each call but always the same value;
				// GetConfigurationElement also stores it as ControlId.
				return new Guid("{6383EC32-5704-4fd8-B74B-A4C94B1B9C95}");
			}
		}

		public string HintPath
		{
			get
			{
				return m_hintPath;
			}
			set
			{
				m_hintPath = value;
				// Raises HintPathChanged on every assignment, even when the value is unchanged.
				OnHintPathChanged();
			}
		}

		public Type ObjectBinderType
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public Type ValidLocatorContextType
		{
			get
			{
				return TagDescriptorLocator.ValidContextTypeForThisType;
			}
		}

		public ObjectBinder Binder
		{
			get
			{
				return m_binder;
			}
			set
			{
				// A binder of another ObjectBinder type throws InvalidCastException here, while
				// null passes through and clears the grid.
				m_binder = (AttributeBinder)value;
				OnBinderChanged();
			}
		}

		public object Context
		{
			get
			{
				// Always null; OnBinderChanged still passes it to Locator.GetHintPath.
				return null;
			}
			set
			{
			}
		}

		public Bitmap BinderIcon
		{
			get
			{
				if(Binder == null)
				{
					return null;
				}
				return m_OKIcon.ToBitmap();
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return m_isReadOnly;
			}
			set
			{
				m_isReadOnly = value;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		public DialogResult CreateBinder()
		{
			// Null when no binder has been set, because OnBinderChanged then leaves the grid
			// empty.
			AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper wrapper = m_binderBuilderGrid.SelectedObject as AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper;
			if(wrapper == null)
			{
				MessageBox.Show(Strings.No_attributes_selected, Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
				// None rather than Cancel tells the caller that nothing was built and the editor
				// should stay open.
				return DialogResult.None;
			}

			// Extract traits from the customizing logic object and use them to instantiate the corresponding ObjectBinder object.
			AttributeBinderBuilder binderBuilder = (AttributeBinderBuilder)wrapper.Unwrap;
			// The wrapper hides Locator, so the grid cannot edit it; it is copied from the current
			// binder before building.
			binderBuilder.Locator = m_binder.Locator;
			// Assigns the field directly rather than through Binder, so OnBinderChanged does not
			// run: HintPath and the grid keep showing the previous state.
			m_binder = (AttributeBinder)binderBuilder.Create();
			return DialogResult.OK;
		}

		public void Initialize()
		{
			if(!m_isInitialized)
			{
				m_isInitialized = true;
				InitializeComponent();

				Dock = DockStyle.Fill;
			}
		}
 
		public void SaveState()
		{
		}

		public ConfigurationElementWithCachedProperties GetConfigurationElement()
		{
			// A fresh element on each call; LoadConfigurationElement ignores whatever element it
			// is given.
			return new Ralvatix.Tools.Binding.ObjectBindingControlConfigurationElement {ControlId = Id, MainSplitterDistance = 0};
		} 
 
		public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
		{
		} 

		#endregion IObjectBinderEditor implementation

		private void InitializeComponent()
		{
			this.m_binderBuilderGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // m_binderBuilderGrid
            // 
            this.m_binderBuilderGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_binderBuilderGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_binderBuilderGrid.Location = new System.Drawing.Point(0, 0);
            this.m_binderBuilderGrid.Name = "m_binderBuilderGrid";
            this.m_binderBuilderGrid.Size = new System.Drawing.Size(472, 392);
            this.m_binderBuilderGrid.TabIndex = 0;
            // 
            // AttributeBinderWithEmptyContextEditorControl
            // 
            this.Controls.Add(this.m_binderBuilderGrid);
            this.Name = "AttributeBinderWithEmptyContextEditorControl";
            this.Size = new System.Drawing.Size(472, 392);
            this.ResumeLayout(false);
		}

		protected virtual void OnHintPathChanged()
		{
			if (HintPathChanged != null)
			{
				HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
			}
		}

		protected virtual void OnBinderChanged()
		{
			if(Binder == null)
			{
				HintPath = string.Empty;
				m_binderBuilderGrid.SelectedObject = null;
				return;
			}

			// HintPath is set before SelectedObject, so HintPathChanged handlers run while the
			// grid still shows the previous object.
			HintPath = m_binder.Locator.GetHintPath(Context);
			m_binderBuilderGrid.SelectedObject = AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper.Create(m_binder, m_isReadOnly);
		}

		#region Nested class - AttributeBuilderGridLogicCustomTypeDescriptor

		/// <summary>
		/// Wraps an AttributeBinderBuilder for the PropertyGrid and removes some of its properties
		/// from the list the grid shows.
		/// </summary>
		private class AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper : ObjectBinderBuilderCustomTypeDescriptorWrapper
		{
			protected AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper(AttributeBinder binder, bool isReadOnly)
				: base(CreateBinderBuilder(binder), isReadOnly)
			{
				//Hide the Locator property
				var strateg = (MutablePropertiesStrategy)PropertiesStrategy;
				// Drops the entries named Locator or PathType from the mutable property list that
				// the grid displays.
				for (int index = 0; index < strateg.Properties.Count; index++)
				{
					if (strateg.Properties[index].Name.Equals("Locator") || strateg.Properties[index].Name.Equals("PathType"))
					{
						ArrayUtilities.RemoveAtTroubleShooter(strateg.Properties, index);
					}
				}
			}
			public static AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper Create(AttributeBinder binder, bool isReadOnly)
			{
				AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper logic = new AttributeBinderWithEmptyContextBuilderCustomTypeDescriptorWrapper(binder, isReadOnly);
				// Construction takes two steps: the constructor has already pruned the properties,
				// and Initialize then receives the typed builder through RawUnwrap.
				logic.Initialize(logic.RawUnwrap);
				return logic;
			}

            private static AttributeBinderBuilder CreateBinderBuilder(AttributeBinder binder)
			{
				AttributeBinderBuilder builder = new AttributeBinderBuilder(binder);
                return builder;
			}

			public override object Unwrap
			{
				get
				{
					AttributeBinderBuilder binderBuilder = (AttributeBinderBuilder)base.Unwrap;
					return binderBuilder;
				}
			}

			protected AttributeBinderBuilder RawUnwrap
			{
				get
				{
					return (AttributeBinderBuilder)base.Unwrap;
				}
			}
		}

		#endregion Nested class - AttributeBuilderGridLogicCustomTypeDescriptor
	}
}
