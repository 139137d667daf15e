/*
 * Parameter editor that offers the rows of the parameter's AvailableValue table in a drop-down
 * list. The first column supplies the listed items. When the parameter is built, the selected item
 * is matched back to a row, and that row's second column becomes the parameter's value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    [ViewStateModeById]
    public partial class SelectedComboBox : ParameterEditor
    {
        protected override void OnPreRender(EventArgs e)
        {
            // The list is bound and selected only while _isInitialized is false, which this method
            // then sets, so later pre-renders leave the list as it is.
            if (!_isInitialized)
            {
                _isInitialized = true;
                RefreshListValues();
            }
            base.OnPreRender(e);
        }

        private void RefreshListValues()
        {
            DataTable tableValues = _parameter.AvailableValue;
            var listValues = new List<object>();
            foreach (DataRow row in tableValues.Rows)
            {
                listValues.Add(row.ItemArray[0]);
            }

            DropDownListValues.DataSource = listValues;
            DropDownListValues.DataBind();
            if (_parameter.Value == null)
                return;
            // IndexOf compares with Equals against the first-column values, so the chosen item is
            // the row whose first column equals the current value.
            SelectItem(listValues.IndexOf(_parameter.Value));
        }

        private void SelectItem(int index)
        {
            DropDownListValues.SelectedIndex = index;
        }

        protected override IWebParameter BuildParameter()
        {
            DataTable tableValues = _parameter.AvailableValue;
            var listValues = new List<KeyValuePair<string, object>>();
            foreach (DataRow row in tableValues.Rows)
            {
                listValues.Add(new KeyValuePair<string, object>(row.ItemArray[0].ToString(), row.ItemArray[1]));
            }


            string foundKey = DropDownListValues.SelectedItem.Value;
            // Find returns the first row whose key matches. If none matches, it returns a default
            // pair with a null Key, and the parameter keeps its previous value. Example: with rows
            // ("Low", 1) and ("High", 2) and "High" selected, Value becomes 2.
            KeyValuePair<string, object> value = listValues.Find(val => val.Key == foundKey);
            if (value.Key != null)
            {
                _parameter.Value = value.Value;
            }
            return _parameter;
        }

        protected override void CheckParameter()
        {
            ConstraintUtilities.NotNull(_parameter.AvailableValue, "_parameter.AvailableValue");
            ConstraintUtilities.CheckOfType(_parameter.AvailableValue, typeof(DataTable));
            DropDownListValues.Attributes["ParameterID"] = ParametersUtilities.GuidToName(_parameter.Id);
            DropDownListValues.Attributes["ParameterField"] = "selectedIndex";
        }
    }
}
