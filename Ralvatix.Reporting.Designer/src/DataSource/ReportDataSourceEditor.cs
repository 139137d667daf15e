#region Using Directives

using System;
using System.Data;
using System.Text;
using System.IO;
using System.Windows.Forms;

using Ralvatix.Reporting.Designer.Resources;
using TD.SandBar;
using Ralvatix.Tools.DataSources;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;

#endregion

namespace Ralvatix.Reporting.Designer.DataSource
{
	/// <summary>
	/// Редактор источников данных
	/// </summary>
	public class ReportDataSourceEditor : UserControl
	{
		private ButtonItem m_tbtnRefresh;
		private ButtonItem _exportToExcel;
		private bool m_isReadOnly;

        /// <summary>
        /// Провайдер источников и параметров
        /// </summary>
        private IDataSourcesAndParametersDescriptorsProvider m_dataSourcesProvider;

		/// <summary>
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private TD.SandBar.ToolBar m_toolBar;
        private TreeView m_dataSourcesTree;

		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public ReportDataSourceEditor()
		{
			InitializeComponent();
			// The toolbar and tree are created in InitializeComponent, so both init calls must
			// come after it.
			InitToolBar();
			InitImageList();
			// Recalculate the button states, so they stay disabled until a provider is set.
			m_isReadOnly = true;
			UpdateUI();
		}

        /// <summary>
        /// Провайдер источников данных
        /// </summary>
        public IDataSourcesAndParametersDescriptorsProvider Provider
        {
            get { return m_dataSourcesProvider; }
            set
            {
                // Unsubscribe from the old provider before replacing it, otherwise its change
                // events would keep refreshing this editor.
                UnAdviseProviderEvents();
                m_dataSourcesProvider = value;
                SetProvider();
            }
        }

		/// <summary>
		/// Только для чтения. При этом пользователь не может напрямую изменить состав источников и параметров
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return m_isReadOnly;
			}
			set
			{
				m_isReadOnly = value;
				UpdateUI();
			}
		}

		#region Обработчики событий элементов управления и т.п.

		/// <summary>
		/// Отработка нажатия кнопок панели инструментов
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Аргументы</param>
		private void ToolButtonClick( object sender, ToolBarItemEventArgs e )
		{
			if ( e.Item == this.m_tbtnRefresh )
			{
				RefreshDataSources();
			}
			else if ( e.Item == this._exportToExcel )
			{
				ExportToExcel();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			m_dataSourcesTree.MouseMove += OnDataSourceMouseMove;
			m_dataSourcesTree.MouseDown += OnDataSourceMouseDown;	
		}

		private void OnDataSourceMouseDown(object sender, MouseEventArgs e)
		{
			// Select the node under the cursor at press time, so that the following MouseMove
			// drags it rather than the previous selection.
			var node = m_dataSourcesTree.GetNodeAt(e.Location);
			if (node != null)
				m_dataSourcesTree.SelectedNode = node;
		}

		/// <summary>
		/// Проверка - на каком объекте происходит перетаскивание.
		/// Если на колонку источника данных - то стартует операция drag n drop для этого объекта
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Аргументы</param>
		private void OnDataSourceMouseMove(object sender, MouseEventArgs e)
		{
			// Dragging uses the selected node, not the node under the cursor. The MouseDown
			// handler makes these the same. Any movement with the left button held starts a drag.
			if (e.Button == MouseButtons.Left && m_dataSourcesTree.SelectedNode != null)
			{
				var dataColumn = m_dataSourcesTree.SelectedNode.Tag as DataColumn;

				// Only column nodes can be dragged. Source nodes carry a DataSourceDescriptor and
				// table nodes a DataTable.
				if (dataColumn == null)
					return;

				// DataObject here resolves to the wrapper class declared below in this namespace,
				// not to System.Windows.Forms.DataObject. Types in the enclosing namespace take
				// precedence over those brought in by using directives, so drop targets receive
				// this wrapper.
				var dragData = new DataObject(new DropingDataSource(dataColumn.Table.TableName, dataColumn.ColumnName, dataColumn.DataType));

				DoDragDrop(dragData, DragDropEffects.Move);
			}
		}

		#endregion

		/// <summary>
		/// Инициализация списка иконок дерева
		/// </summary>
		private void InitImageList()
		{
			var imageList = new ImageList();

			imageList.Images.Add("Data", LR.GetIcon("Data.ico"));
			imageList.Images.Add("ErrorData", LR.GetIcon("ErrorData.ico"));
			imageList.Images.Add("Table", LR.GetIcon("Table.ico"));
			imageList.Images.Add("TableColumn", LR.GetIcon("TableColumn.ico"));

			m_dataSourcesTree.ImageList = imageList;
		}

		/// <summary>
		/// Установка провайдера данных
		/// </summary>
		private void SetProvider()
		{
            // A null provider leaves an empty tree with the buttons disabled.
            if (m_dataSourcesProvider != null)
            {
                m_dataSourcesProvider.DataSourceDescriptorsChanged += DataSourceDescriptorsChanged;

                RefreshDataSources();
            }
            else
            {
                if (this.m_dataSourcesTree.Nodes.Count > 0)
                    m_dataSourcesTree.Nodes.Clear();
            }

            UpdateUI();
		}

		/// <summary>
		/// Изменились дескрипторы источников данных
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Аргументы</param>
		private void DataSourceDescriptorsChanged(object sender, EventArgs e)
		{
			RefreshDataSources();
		}

		/// <summary>
		/// Обновить внешний вид редактора в соответствии с его состоянием и провайдером
		/// </summary>
		private void UpdateUI()
		{
            // Refresh and export are enabled only with a provider that has at least one descriptor
            // and only when the editor is not read-only.
            bool isEnabled = m_dataSourcesProvider != null && m_dataSourcesProvider.DataSourceDescriptors.Count > 0 && !m_isReadOnly;
			m_tbtnRefresh.Enabled = isEnabled;
			_exportToExcel.Enabled = isEnabled;
		}

		/// <summary>
		/// Создать элемент дерева на основе дескриптора источника данных
		/// </summary>
		/// <param name="source">Дескриптор источника данных</param>
		private void AddDataSourceInTree(DataSourceDescriptor source)
		{
			TreeNode sourceNode = CreateNewDataSourceNode(source);
			sourceNode.Tag = source;
			m_dataSourcesTree.Nodes.Add(sourceNode);
		}

		private static TreeNode CreateNewDataSourceNode(DataSourceDescriptor source)
		{
			DataTable sourceSchema = null;
			string imageKey = "Data";
			try
			{
				sourceSchema = source.QuerySchema();
			}
			catch (ReportingException)
			{
				imageKey = "ErrorData";
			}
			var sourceNode = new TreeNode(source.Name)
			{
							 Name = source.Name,
							 ImageKey = imageKey,
							 SelectedImageKey = imageKey,
							 Tag = source
						 };

			if (sourceSchema != null)
			{
				TreeNode tableNode = sourceNode.Nodes.Add(sourceSchema.TableName, sourceSchema.TableName, "Table");
				tableNode.Tag = sourceSchema;
				tableNode.SelectedImageKey = "Table";
				foreach (DataColumn column in sourceSchema.Columns)
				{
					TreeNode columnNode = tableNode.Nodes.Add(column.ColumnName, column.ColumnName, "TableColumn");
					columnNode.Tag = column;
					columnNode.SelectedImageKey = "TableColumn";
				}
			}
			return sourceNode;
		}

		/// <summary>
		/// Удалить все события провайдера
		/// </summary>
		private void UnAdviseProviderEvents()
		{
			if (m_dataSourcesProvider != null)
			{
				m_dataSourcesProvider.DataSourceDescriptorsChanged -= DataSourceDescriptorsChanged;
			}
		}

		/// <summary>
		/// Инициализация тулбара
		/// </summary>
		private void InitToolBar()
		{
			CreateToolButton(ref m_tbtnRefresh, Strings.RefreshDataSource, "RefreshDataSource.ico");
			CreateToolButton(ref _exportToExcel, Strings.ExportToExcel, "Excel.ico");

			m_toolBar.ButtonClick += ToolButtonClick;
		}

		/// <summary>
		/// Обновить информацию об источниках
		/// </summary>
		private void RefreshDataSources()
		{
		    // Called only while a provider is set: from SetProvider's non-null branch, from the
		    // provider's own event, or from the Refresh button, which UpdateUI enables only with a
		    // provider.
		    m_dataSourcesTree.Nodes.Clear();
		    foreach (DataSourceDescriptor dataSourceDescriptor in m_dataSourcesProvider.DataSourceDescriptors)
		    {
		        try
		        {
		            dataSourceDescriptor.QuerySchema(true);
		        }
		        catch (ReportingException)
		        {
		            // The source node is still added below, with the error icon.
		        }
		        AddDataSourceInTree(dataSourceDescriptor);
		    }
		    // After a rebuild the whole tree is expanded and the first source is selected, if
		    // there is one.
		    m_dataSourcesTree.ExpandAll();
		    if (m_dataSourcesTree.Nodes.Count > 0)
		        m_dataSourcesTree.SelectedNode = m_dataSourcesTree.Nodes[0];
		    UpdateUI();
		}

        private void ExportToExcel()
        {
            if (m_dataSourcesProvider == null || m_dataSourcesProvider.DataSourceDescriptors.Count == 0)
                return;

            using FileDialog fd = new SaveFileDialog();
            fd.Filter = Strings.CsvFileNameEditor_Filter;
            if (DialogResult.OK != fd.ShowDialog(this))
                return;

            StringBuilder sb = new StringBuilder();

            foreach (DataSourceDescriptor dataSourceDescriptor in m_dataSourcesProvider.DataSourceDescriptors)
            {
                // Each descriptor contributes its own text, followed by a line break.
                string itemInfo = dataSourceDescriptor.GetInfoExportToExcel();
                sb.Append(itemInfo);
                sb.Append(Environment.NewLine);
            }
                
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(fd.FileName, FileMode.Create, FileAccess.Write))
            {
                // The writer is never disposed, only the stream is. AutoFlush pushes each write
                // into the stream before it is closed, so no text stays in the writer's buffer.
                StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(1251));
                sw.AutoFlush = true;
                sw.Write(sb.ToString());
            }
        }

		/// <summary>
		/// Создать кнопку для тулбара
		/// </summary>
		/// <param name="button">ссылка на создаваемую кнопку</param>
		/// <param name="toolTipText">подсказка</param>
		/// <param name="icoName">Имя ресурса иконки</param>
		private void CreateToolButton(ref ButtonItem button, string toolTipText, string icoName)
		{
			button = new ButtonItem {ToolTipText = toolTipText, Icon = LR.GetIcon(icoName)};
		    m_toolBar.Items.Add(button);
		}

		#region Component Designer generated code

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				UnAdviseProviderEvents();
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
		    this.m_toolBar = new TD.SandBar.ToolBar();
		    this.m_dataSourcesTree = new System.Windows.Forms.TreeView();
		    this.SuspendLayout();
		    // 
		    // m_toolBar
		    // 
		    this.m_toolBar.Guid = new System.Guid("776c9ede-3f13-4262-8d00-8ed8a60c4fea");
		    this.m_toolBar.Location = new System.Drawing.Point(0, 0);
		    this.m_toolBar.Name = "m_toolBar";
		    this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
		    this.m_toolBar.Size = new System.Drawing.Size(264, 18);
		    this.m_toolBar.TabIndex = 0;
		    this.m_toolBar.Text = "toolBar1";
		    // 
		    // m_dataSourcesTree
		    // 
		    this.m_dataSourcesTree.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.m_dataSourcesTree.HideSelection = false;
		    this.m_dataSourcesTree.Location = new System.Drawing.Point(0, 18);
		    this.m_dataSourcesTree.Name = "m_dataSourcesTree";
		    this.m_dataSourcesTree.Size = new System.Drawing.Size(264, 252);
		    this.m_dataSourcesTree.TabIndex = 1;
		    // 
		    // ReportDataSourceEditor
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this.m_dataSourcesTree);
		    this.Controls.Add(this.m_toolBar);
		    this.Name = "ReportDataSourceEditor";
		    this.Size = new System.Drawing.Size(264, 270);
		    this.ResumeLayout(false);
		}
		#endregion
	}
    /// <summary>
    /// Обертка для перетаскивания. Перетаскивать разрешается только эти элементы
    /// </summary>
    public class DataObject
    {
        public DataObject(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    internal class DropingDataSource : IDropData
    {
        public DropingDataSource(string tableName, string field, Type dataType)
        {
            TableName = tableName;
            Field = field;
            DataType = dataType;
            // Computed once from the column type at drag start.
            IsNumeric = ExpressionUtils.IsNumericType(dataType);
        }

        #region Implementation of IDropData

        /// <summary>
        /// Таблица.
        /// </summary>
        public string TableName { get; private set; }

        /// <summary>
        /// Поле.
        /// </summary>
        public string Field { get; private set; }

        /// <summary>
        /// Тип даннных.
        /// </summary>
        public Type DataType { get; private set; }

        /// <summary>
        /// Числовое поле?
        /// </summary>
        public bool IsNumeric { get; private set; }

        #endregion
    }

}
