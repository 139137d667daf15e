using System;
using System.Drawing.Design;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
using Ralvatix.Tools.Scripting;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;


namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
    /// <summary>
    /// Edits an attribute value by choosing an argument name from a drop-down list.
    /// </summary>
    public class AttributeValueEditor : UITypeEditor
    {



        IWindowsFormsEditorService m_editService = null;
        AttributeValue m_value;



        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }



        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is AttributeValue)
            {
                // The same instance is returned, so the pick changes it in place through its
                // AsString setter.
                m_value = (AttributeValue)value;

                // Access the Property Browser's UITypeEditor interface, 
                // called IWindowsFormsEditorService.
                m_editService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // Create an instance of the UI editor.

                if (m_editService != null)
                {


                    // A new list is built on each edit, so it reflects the current argument
                    // collection.
                    ListBox lLstKeep = new ListBox();
                    // Bind data to the UI editor.

                    lLstKeep.DataSource = Tools.GetArgumentInfoCollection();
                    // The drop-down shows each argument by its NameAlias.
                    lLstKeep.DisplayMember = "NameAlias";
                    // Add an event handler for the ListBox to close the drop-down 
                    // when the user changes the value of the control.
                    lLstKeep.SelectedIndexChanged += new
                       EventHandler(ListBox_SelectedIndexChanged);
                    // Display the user interface for the editor.
                    m_editService.DropDownControl(lLstKeep);
                    lLstKeep.SelectedIndexChanged -= ListBox_SelectedIndexChanged;
                    lLstKeep.Dispose();
                }

            // DropDownControl blocks until the drop-down closes, so m_value already holds any pick
            // made in the list.
            return m_value;
        }

            return value;

        }


        // Create the handler for the SelectedIndexChanged event.
        // Use the instance of the editor passed into the EditValue 
        // method to close the editor.
        public void ListBox_SelectedIndexChanged(Object sender, EventArgs args)
        {
            // The item's ToString text is stored, not the NameAlias display text.
            m_value.AsString = (sender as System.Windows.Forms.ListBox).SelectedItem.ToString();
            // Closing on the first selection change makes a single click commit the value.
            m_editService.CloseDropDown();

        }	// ListBox_SelectedIndexChanged
    }
}
