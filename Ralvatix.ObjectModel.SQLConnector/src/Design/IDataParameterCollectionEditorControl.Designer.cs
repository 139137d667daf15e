using System;

namespace Ralvatix.ObjectModel.SQLConnector.Design {
	//Компонент для редактирования коллекции параметров.
	public class IDataParameterCollectionEditorControl : System.Windows.Forms.UserControl
	{
		System.Windows.Forms.ListView m_listView;
		System.Windows.Forms.PropertyGrid m_propertyGrid;
		System.ComponentModel.IContainer components;
		System.Windows.Forms.ImageList m_imageList;
		System.Windows.Forms.Splitter m_splitter;
		System.Windows.Forms.ColumnHeader m_parameterNameColumnHeader;

		System.Data.IDataParameterCollection m_parameterCollection;
		bool m_isReadOnly;
		bool m_isDirty;

		System.Collections.Generic.Dictionary<int, string> m_commandParametersMap;

		public IDataParameterCollectionEditorControl()
		{
			InitializeComponent();
			m_imageList.Images.Add(Resources.LR.GetIcon("Bind.ico"));
		}

		public bool IsDirty {
			get {
				if (m_propertyGrid.SelectedObjects != null) {
					foreach (DBDataParameterCustomTypeDescriptorWrapper param in m_propertyGrid.SelectedObjects)
						if (param.IsDirty)
							return param.IsDirty;
				}
				return m_isDirty;
			}
		}

		public bool IsReadOnly {
			set {
				m_propertyGrid.Enabled = !value;
				m_isReadOnly = value;
			}
		}

		public System.Data.IDataParameterCollection Parameters {
			get { return m_parameterCollection; }
			set {
				m_listView.BeginUpdate();
				try {
					if (m_propertyGrid.SelectedObjects != null) {
						foreach (DBDataParameterCustomTypeDescriptorWrapper param in m_propertyGrid.SelectedObjects)
							if (param.IsDirty) {
								m_isDirty = true;
								break;
							}
					}
					m_listView.Items.Clear();
					m_propertyGrid.SelectedObject = null;
					m_parameterCollection = value;
					if (m_parameterCollection != null) {
						foreach (System.Data.IDataParameter param in m_parameterCollection) {
							System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(param.ParameterName) {
								ImageIndex = 0,
								Tag = param
							};
							m_listView.Items.Add(item);
						}
						if (m_listView.Items.Count > 0)
							m_propertyGrid.SelectedObjects = new object[] { CreateWrapper((System.Data.IDataParameter)m_listView.Items[0].Tag) };
					}
				}
				finally {
					m_listView.EndUpdate();
				}
			}
		}

		public System.Collections.Generic.Dictionary<int, string> CommandParametersMap {
			get { return m_commandParametersMap; }
			set { m_commandParametersMap = value; }
		}

		public Ralvatix.Tools.Parameters.IParameterDescriptorsCollection presentationParameterDescriptors {
			get;
			set;
		}

		void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_propertyGrid.SelectedObjects != null) {
				foreach (DBDataParameterCustomTypeDescriptorWrapper param in m_propertyGrid.SelectedObjects)
					if (param.IsDirty)
						m_isDirty = true;
			}
			object[] selectedObjects = new object[m_listView.SelectedItems.Count];
			for (int i = 0; i < m_listView.SelectedItems.Count; i++)
				selectedObjects[i] = CreateWrapper((System.Data.IDataParameter)m_listView.SelectedItems[i].Tag);
			m_propertyGrid.SelectedObjects = selectedObjects;
		}

		void PropertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			int indexOfEditedParameter = ((System.Collections.IList)Parameters).IndexOf(((Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper)m_propertyGrid.SelectedObject).Unwrap);

			if (e.ChangedItem.Label == "ParameterName") {
				string binding;
				if (m_commandParametersMap != null && m_commandParametersMap.TryGetValue(indexOfEditedParameter, out binding))
					m_commandParametersMap[indexOfEditedParameter] = binding;

				foreach (System.Windows.Forms.ListViewItem item in m_listView.Items) {
					if (item.Tag == ((Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper)m_propertyGrid.SelectedObject).Unwrap) {
						item.Text = e.ChangedItem.Value.ToString();
						break;
					}
				}
			}
			else if (e.ChangedItem.Label == "Binding" && m_commandParametersMap != null)
				m_commandParametersMap[indexOfEditedParameter] = ((string)e.ChangedItem.Value);
		}

		public void ResetDirty()
		{
			m_isDirty = false;
			if (m_propertyGrid.SelectedObjects != null) {
				foreach (DBDataParameterCustomTypeDescriptorWrapper param in m_propertyGrid.SelectedObjects)
					if (param.IsDirty)
						param.IsDirty = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		DBDataParameterCustomTypeDescriptorWrapper CreateWrapper(System.Data.IDataParameter parameter)
		{
			string param;
			if (m_commandParametersMap == null)
				param = null;
			else if (!m_commandParametersMap.TryGetValue(((System.Collections.IList)Parameters).IndexOf(parameter), out param))
				param = String.Empty;

			return new DBDataParameterCustomTypeDescriptorWrapper(parameter, m_isReadOnly, param, presentationParameterDescriptors);
		}

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IDataParameterCollectionEditorControl));
			this.m_listView = new System.Windows.Forms.ListView();
			this.m_parameterNameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.m_splitter = new System.Windows.Forms.Splitter();
			this.SuspendLayout();
			// 
			// m_listView
			// 
			resources.ApplyResources(this.m_listView, "m_listView");
			this.m_listView.AutoArrange = false;
			this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.m_parameterNameColumnHeader});
			this.m_listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_listView.HideSelection = false;
			this.m_listView.Name = "m_listView";
			this.m_listView.SmallImageList = this.m_imageList;
			this.m_listView.UseCompatibleStateImageBehavior = false;
			this.m_listView.View = System.Windows.Forms.View.Details;
			this.m_listView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
			// 
			// m_parameterNameColumnHeader
			// 
			resources.ApplyResources(this.m_parameterNameColumnHeader, "m_parameterNameColumnHeader");
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.m_imageList, "m_imageList");
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_propertyGrid
			// 
			resources.ApplyResources(this.m_propertyGrid, "m_propertyGrid");
			this.m_propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.m_propertyGrid.Name = "m_propertyGrid";
			this.m_propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
			// 
			// m_splitter
			// 
			resources.ApplyResources(this.m_splitter, "m_splitter");
			this.m_splitter.Name = "m_splitter";
			this.m_splitter.TabStop = false;
			// 
			// IDataParameterCollectionEditorControl
			// 
			this.Controls.Add(this.m_propertyGrid);
			this.Controls.Add(this.m_splitter);
			this.Controls.Add(this.m_listView);
			this.Name = "IDataParameterCollectionEditorControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
	}

	public class DBDataParameterCustomTypeDescriptorWrapper : Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper
	{
		public DBDataParameterCustomTypeDescriptorWrapper(System.Data.IDataParameter editingEntity, bool isReadOnly)
			: this(editingEntity, isReadOnly, null, null) { }

		public DBDataParameterCustomTypeDescriptorWrapper(System.Data.IDataParameter editingEntity, bool isReadOnly, string parameter, Tools.Parameters.IParameterDescriptorsCollection parameterDescriptors)
			: base(editingEntity, isReadOnly, new Ralvatix.Tools.PropertyGridCustomize.MutablePropertiesStrategy()) {
			ParameterDescriptors = parameterDescriptors;
			Tools.PropertyGridCustomize.MutablePropertiesStrategy strategy = (Tools.PropertyGridCustomize.MutablePropertiesStrategy)this.PropertiesStrategy;
			foreach (System.ComponentModel.PropertyDescriptor prop in strategy.Properties) {
				strategy.Properties.Remove(prop);
				System.Collections.Generic.List<Attribute> attributes = new System.Collections.Generic.List<Attribute>();
				if (prop.Name.Equals("IsNullable") || prop.Name.Equals("Size") || prop.Name.Equals("Scale") || prop.Name.Equals("Precision"))
					continue;
				if (prop.Name.Equals("Direction"))
					attributes.Add(new System.ComponentModel.TypeConverterAttribute(typeof(Ralvatix.ObjectModel.SQLConnector.TypeConverters.ParameterDirectionTypeConverter)));

				if (parameter == null && prop.Name.Equals("SourceVersion"))
					attributes.Add(new System.ComponentModel.TypeConverterAttribute(typeof(Ralvatix.ObjectModel.SQLConnector.TypeConverters.DataRowVersionTypeConverter)));

				DBDataParameterPropertyDescriptorWrapper parameterPropertyDescriptor = new DBDataParameterPropertyDescriptorWrapper(prop, this, isReadOnly, attributes.ToArray());
				if (prop.Name.Equals("Value")) {
					parameterPropertyDescriptor.SetCategory(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Value);
				}
				if (parameter == null || (prop.Name != "SourceColumn" && prop.Name != "SourceColumnNullMapping" && prop.Name != "SourceVersion"))
					strategy.Properties.Add(parameterPropertyDescriptor);
			}
			if (parameter != null) {
				System.Attribute[] attributes = { 
				                                	new System.ComponentModel.TypeConverterAttribute(typeof(Ralvatix.ObjectModel.SQLConnector.TypeConverters.ParameterBindingConverter)),
				                                	new ObjectModel.SQLConnector.Resources.LDescriptionAttribute("Binding_description")};
				Tools.PropertyGridCustomize.GenericPropertyDescriptor<string> bindingProperty = new Ralvatix.Tools.PropertyGridCustomize.GenericPropertyDescriptor<string>("Binding", parameter, attributes);
				strategy.Properties.Add(new DBDataParameterPropertyDescriptorWrapper(bindingProperty, this, isReadOnly, new System.Attribute[0]));
			}
		}

		public bool IsDirty { get; set; }
		public Ralvatix.Tools.Parameters.IParameterDescriptorsCollection ParameterDescriptors { get; private set; }
	}

	public class DBDataParameterPropertyDescriptorWrapper : Tools.PropertyGridCustomize.PropertyDescriptorWrapper
	{
		public DBDataParameterPropertyDescriptorWrapper(System.ComponentModel.PropertyDescriptor property, DBDataParameterCustomTypeDescriptorWrapper owner, bool isReadOnly, Attribute[] attributes)
			:
				base(property, owner, isReadOnly, attributes)
		{ }

		public override void SetValue(object component, object value)
		{
			base.SetValue(component, value);
			((DBDataParameterCustomTypeDescriptorWrapper)this.Owner).IsDirty = true;
		}

		public override System.ComponentModel.TypeConverter Converter {
			get {
				System.ComponentModel.TypeConverter converter = base.Converter;
				if (this.Name.Equals("Direction"))
					return new Ralvatix.ObjectModel.SQLConnector.TypeConverters.ParameterDirectionTypeConverter();
				if (this.Name.Equals("SourceVersion"))
					return new Ralvatix.ObjectModel.SQLConnector.TypeConverters.DataRowVersionTypeConverter();
				// Mono's DbParameter.Value has no string converter, so its row would take no typed text.
				if (this.Name.Equals("Value"))
					return new System.ComponentModel.StringConverter();
				return converter;
			}
		}
	}
}
