/*
 * Edits a collection of presentation value parameters in a dialog: each parameter is resolved to
 * its presentation, grouped under that presentation's full name, and each group gets one tab. A
 * single split container holding the grid and description panel is moved into whichever tab is
 * selected, and the grid is refilled from that group. Grid edits are written straight into the
 * parameter objects, with display names mapped to enum values and, for arguments, argument names
 * mapped to ids. Result then joins the groups back into a new collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.UIBlocks.DataGridViewExtension;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Logging;
using System.Reflection;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	/// <summary>
	/// Форма редактирования коллекции PresentationValueParameters.
	/// </summary>
	public partial class PresentationValueParametersForm : Form
	{
		/// <summary>
		/// Owner of the incoming collection; passed with m_context to every locator lookup and
		/// given to the collection built by Result.
		/// </summary>
		private readonly IDataSourcesAndParametersRuntimeProvider m_owner;
		private readonly object m_context;
	    /// <summary>
	    /// Script client whose arguments fill the Binding column; may be null, which leaves that
	    /// list empty.
	    /// </summary>
	    private readonly IScriptModuleClient m_argsContext;

        /// <summary>
        /// Groups keyed by presentation FullName; tab i and key i correspond because tabs are
        /// created and later looked up by copying Keys the same way, and no key is removed after
        /// construction.
        /// </summary>
        private readonly Dictionary<string, List<PresentationValueParameters>> m_dictionary = 
			new Dictionary<string, List<PresentationValueParameters>>();

		/// <summary>
		/// Конструктор. Инициализация формы редактирования PresentationValueParameters.
		/// </summary>
        /// <param name="valueParameters"></param>
        /// <param name="context"></param>
        /// <param name="primitive"></param>
        public PresentationValueParametersForm(ValueParametersCollection valueParameters, object context, IScriptModuleClient primitive)
		{
			InitializeComponent();

			m_owner = valueParameters.Owner;
			m_context = context;

			foreach (string nameType in GetValueParameterTypeNames())
			{
				ColumnType.Items.Add(nameType);
			}

		    m_argsContext = primitive;
            // ColumnBinding.Items is a List<object>, hence the conversion from the string list.
            List<object> list = GetArgumentNames(m_argsContext).ConvertAll(o => (object)o);
            ColumnBinding.Items.AddRange(list);
			
			foreach (PresentationValueParameters valueParameter in valueParameters)
			{
				// A parameter whose locator resolves to no presentation joins no group, so it is
				// neither shown nor returned by Result.
				IPresentation presentation = PresentationValueParametersHelper.GetPresentationFromLocatorEx(valueParameter.Locator, m_context, m_owner); 
				if (presentation != null)
				{
					if (!m_dictionary.ContainsKey(presentation.FullName))
					{
						m_dictionary.Add(presentation.FullName, new List<PresentationValueParameters>());
					}
					m_dictionary[presentation.FullName].Add(valueParameter);
				}
			}

			var count = m_dictionary.Keys.Count;
			if (count > 0)
			{
				var listIDictionary = new string[count];
				m_dictionary.Keys.CopyTo(listIDictionary, 0);
				// The designer's tab page is reused for the first group; later groups get new
				// pages, in key order.
				m_tabPage.Text = GetPresentationName(listIDictionary[0]);

				for (int i = 1; i < count; i++)
				{
					m_tabControl.Controls.Add(new TabPage { Text = GetPresentationName(listIDictionary[i]) });
				}

				// Only the first group is loaded here; the others load when their tab is selected.
				// With no groups the grid stays empty.
				FillDataGridView(listIDictionary[0], m_argsContext);
			}

			Icon = LR.GetIcon("parametersTree.ico");
		}

        /// <summary>
        /// Получить наименование аргументов контекста.
        /// </summary>
        /// <param name="scriptModuleClient">Контекст</param>
        /// <returns></returns>
        private static List<string> GetArgumentNames(IScriptModuleClient scriptModuleClient)
        {
            // Names come in the order the argument engine lists them; a null client gives an empty
            // list.
            var arguments = new List<string>();
            if (scriptModuleClient != null)
            {
                foreach (Argument argument in scriptModuleClient.ScriptModule.ArgumentEngine.Arguments)
                {
                    arguments.Add(argument.Name);
                }
            }
            return arguments;
        }

        /// <summary>
        /// Получить наименование аргумента по id.
        /// </summary>
        /// <param name="primitive">Контекст</param>
        /// <param name="id">Идентификатор аргумента</param>
        private static string ArgumentIdToName(DynamicPrimitive primitive, string id)
        {
            // Ids are compared as strings via ToString; the first match wins, and null comes back
            // when nothing matches or the primitive is null.
            if (primitive != null)
            {
                foreach (Argument argument in primitive.ArgumentEngine.Arguments)
                {
                    if (argument.Id.ToString() == id)
                    {
                        return argument.Name;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Получить id аргумента по наименованию.
        /// </summary>
        /// <param name="primitive">Контекст</param>
        /// <param name="name">наименоваие аргумента</param>
        private static string ArgumentNameToId(DynamicPrimitive primitive, string name)
        {
            // Reverse of ArgumentIdToName: the first argument with an exactly equal name gives its
            // id as a string, otherwise null.
            if (primitive != null)
            {
                foreach (Argument argument in primitive.ArgumentEngine.Arguments)
                {
                    if (argument.Name == name)
                    {
                        return argument.Id.ToString();
                    }
                }
            }
            return null;
        }

		private string GetPresentationName(string fullName)
		{
			// A group is created only when a parameter is added to it, so it has at least one
			// item; the name comes from resolving its first parameter and is empty if that fails.
			List<PresentationValueParameters> items = m_dictionary[fullName];
			if (items.Count > 0)
			{
				IPresentation presentation = PresentationValueParametersHelper.GetPresentationFromLocatorEx(items[0].Locator, m_context, m_owner);
				if (presentation != null)
				{
					return presentation.Name;
				}
			}
			return String.Empty;
		}

        private static IEnumerable<string> GetValueParameterTypeNames()
        {
            var nameTypes = new List<string>();
            // Enum members without an LDisplayNameAttribute are skipped, so only named members can
            // be chosen in the Type column.
            foreach (PresentationValueParameters.ValueParameterType resultType in Enum.GetValues(typeof(PresentationValueParameters.ValueParameterType)))
            {
                FieldInfo fi = resultType.GetType().GetField(resultType.ToString());
                var attribute = (LDisplayNameAttribute)Attribute.GetCustomAttribute(fi, typeof(LDisplayNameAttribute));

                if (attribute != null)
                {
                    nameTypes.Add(attribute.DisplayName);
                }
            }
            return nameTypes;
        }

        /// <summary>
        /// Returns an empty string when the member has no display name; such a cell then reads back
        /// as Default in ConvertNameToValueParameterType.
        /// </summary>
        private static string ConvertValueParameterTypeToName(PresentationValueParameters.ValueParameterType valueParameterType)
        {
            foreach (PresentationValueParameters.ValueParameterType resultType in Enum.GetValues(typeof(PresentationValueParameters.ValueParameterType)))
            {
                if (resultType == valueParameterType)
                {
                    FieldInfo fi = resultType.GetType().GetField(resultType.ToString());
                    var attribute = (LDisplayNameAttribute)Attribute.GetCustomAttribute(fi, typeof(LDisplayNameAttribute));

                    if (attribute != null)
                    {
                        return attribute.DisplayName;
                    }
                }
            }
            return String.Empty;
        }

		/// <summary>
		/// Any name that matches no display name, including an empty one, yields Default.
		/// </summary>
		private static PresentationValueParameters.ValueParameterType ConvertNameToValueParameterType(string name)
		{
			foreach (PresentationValueParameters.ValueParameterType resultType in Enum.GetValues(typeof(PresentationValueParameters.ValueParameterType)))
			{
				FieldInfo fi = resultType.GetType().GetField(resultType.ToString());
				var attribute = (LDisplayNameAttribute)Attribute.GetCustomAttribute(fi, typeof(LDisplayNameAttribute));

				if (attribute != null && attribute.DisplayName == name)
				{
					return resultType;
				}
			}
			//Если не был найден соответствующий результат.
			return PresentationValueParameters.ValueParameterType.Default;
		}

		/// <summary>
		/// The empty handler keeps the grid from showing its default error dialog, e.g. when a cell
		/// value is not among a combo column's items.
		/// </summary>
		private void m_dataGridViewDataError(object sender, DataGridViewDataErrorEventArgs e) { }

		private void m_dataGridViewCellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// The Tag set in FillDataGridView gives the row's parameter; without a matching
			// descriptor neither the description nor the column settings change.
			var parameter = (PresentationValueParameters)m_dataGridView.Rows[e.RowIndex].Tag;
			var par = GetParameterFromPresentationValueParameters(parameter);
			if (par == null)
				return;

			m_description.Text = par.Prompt;

			// ReadOnly and DropDownStyle belong to the whole Binding column, so they are reset on
			// each cell entry from the entered row's type: Argument gives a pick list of argument
			// names, Default and DataSourceField lock the column, and other types allow free text.
			switch (ConvertNameToValueParameterType(m_dataGridView.Rows[e.RowIndex].Cells[ColumnType.Index].Value.ToString()))
			{
				case PresentationValueParameters.ValueParameterType.Argument:
					{
						ColumnBinding.DropDownStyle = ComboBoxStyle.DropDownList;
						ColumnBinding.ReadOnly = false;
						break;
					}
				case PresentationValueParameters.ValueParameterType.Default:
				case PresentationValueParameters.ValueParameterType.DataSourceField:
					{
						ColumnBinding.ReadOnly = true;
						break;
					}
				default:
					{
						ColumnBinding.DropDownStyle = ComboBoxStyle.Simple;
						ColumnBinding.ReadOnly = false;
						break;
					}
			}
		}

		private void m_dataGridViewCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			var cellValue = m_dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			var parameter = (PresentationValueParameters)m_dataGridView.Rows[e.RowIndex].Tag;

			if (e.ColumnIndex == ColumnType.Index)
			{
				
					// Changing the type clears the binding both in the parameter and in the cell,
					// so a binding chosen for the old type is never kept.
					parameter.Type = ConvertNameToValueParameterType(cellValue.ToString());
					m_dataGridView.Rows[e.RowIndex].Cells[ColumnBinding.Index].Value = parameter.Binding = null;
				
			}
			else if (e.ColumnIndex == ColumnBinding.Index)
			{
				switch (parameter.Type)
				{
					case PresentationValueParameters.ValueParameterType.Default:
					case PresentationValueParameters.ValueParameterType.DataSourceField:
						// For these types the binding cannot be edited here, so the cell is put
						// back to the stored binding.
						m_dataGridView.Rows[e.RowIndex].Cells[ColumnBinding.Index].Value = parameter.Binding;
						break;
				    case PresentationValueParameters.ValueParameterType.Argument:
				        // An unknown name yields a null id. The explicit cast throws if the client
				        // is not a DynamicPrimitive; a null client passes through and gives null.
				        parameter.Binding = cellValue != null ? ArgumentNameToId((DynamicPrimitive) m_argsContext, cellValue.ToString()) : null;
				        break;
					case PresentationValueParameters.ValueParameterType.Constant:
						{
							// The value is checked by converting it with the converter for the
							// descriptor's data type, but the original string is what gets stored.
							// For an int parameter, "12" is stored as "12", while "12a" throws,
							// shows the error and puts the old binding back in the cell. A null
							// cell or a type that cannot convert from string leaves Binding
							// unchanged while the cell keeps the typed text.
							var typeConv = TypeDescriptor.GetConverter(GetParameterFromPresentationValueParameters(parameter).DataType);
							if (cellValue != null && typeConv.CanConvertFrom(typeof(string)))
							{
								string constantValue = cellValue.ToString();
								try
								{
									typeConv.ConvertFromString(constantValue);
									parameter.Binding = constantValue;
								}
								catch (Exception ex)
								{
									using (var dialog = new MessageDialog(ex)) dialog.ShowDialog();
									m_dataGridView.Rows[e.RowIndex].Cells[ColumnBinding.Index].Value = parameter.Binding;
								}
							}
							break;
						}
				}
			}
		}

		private IParameterDescriptor GetParameterFromPresentationValueParameters(PresentationValueParameters parameter)
		{
			// Looks in the resolved presentation for the descriptor whose ParameterID equals the
			// parameter's Id; null when the presentation or the id is not found.
			IPresentation presentation = PresentationValueParametersHelper.GetPresentationFromLocatorEx(parameter.Locator, m_context, m_owner);
			if (presentation != null)
			{
				foreach (IParameterDescriptor par in presentation.ParameterDescriptors)
				{
					if (par.ParameterID == parameter.Id)
					{
						return par;
					}
				}
			}
			return null;
		}

        private void FillDataGridView(string fullName, IScriptModuleClient argsContext)
		{
			// Parameters without a descriptor are skipped here, though they stay in their group
			// and so still appear in Result.
			m_dataGridView.Rows.Clear();
			foreach (PresentationValueParameters par in m_dictionary[fullName])
			{
				IParameterDescriptor parDesc = GetParameterFromPresentationValueParameters(par);
				if (parDesc != null)
				{
					string name = ConvertValueParameterTypeToName(par.Type);

					// Обработка значения аргумента контекста для отображения
					var parBinging = (par.Type == PresentationValueParameters.ValueParameterType.Argument)
                        ? ArgumentIdToName((DynamicPrimitive)argsContext, par.Binding)
						: par.Binding;

					// The row carries its parameter before it is added, since adding the first row
					// already raises CellEnter.
					var row = new DataGridViewRow { Tag = par };
					// Cell values must follow the column order: name, type display name, binding.
					row.CreateCells(m_dataGridView, parDesc.Name, name, parBinging);
					m_dataGridView.Rows.Add(row);
				}
			}
        }

		private void m_tabControlSelected(object sender, TabControlEventArgs e)
		{
			var page = m_tabControl.Controls[e.TabPageIndex];
			// A control has one parent, so adding the split container here removes it from the
			// previous page.
			page.Controls.Add(m_splitContainer);

			var namePage = GetNameCurrentTabPage();
			page.Text = GetPresentationName(namePage);
            // Rows are rebuilt from the parameter objects, which already hold the edits made on
            // other tabs.
            FillDataGridView(namePage, m_argsContext);
		}

		private string GetNameCurrentTabPage()
		{
			var listIDictionary = new string[m_dictionary.Keys.Count];
			m_dictionary.Keys.CopyTo(listIDictionary, 0);
			
			// SelectedIndex indexes the keys because tabs were added in key order in the
			// constructor.
			return (listIDictionary[m_tabControl.SelectedIndex]);
		}

		private void m_helpButtonClick(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, "ReactionCrossing");
		}

		/// <summary>
		/// Свойство - для получения результата  PresentationValueParametersCollection.
		/// </summary>
		public ValueParametersCollection Result
		{
			get
			{
				// Each call builds a new collection from the same parameter objects the grid
				// edited, group after group in key order.
				var collectionPVP = new List<PresentationValueParameters>();
				foreach (string namePage in m_dictionary.Keys)
				{
					collectionPVP.AddRange(m_dictionary[namePage]);
				}
				//необходимо создавать новую коллекцию - потому что изменился порядок элементов
				return new ValueParametersCollection(m_owner, collectionPVP);
			}
		}
	}
}
