/*
 * Lets a property grid edit an SQLConnector's connection string in a modal dialog that the
 * connector's data provider runs. GetEditStyle asks for Modal only when the context has an
 * instance. EditValue returns the value unchanged when no connector is found or when editing
 * throws.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.Common;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;


namespace Ralvatix.Connectors.SQLConnector.DataAccess
{
	public class ConnectionStringEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, 
			IServiceProvider provider, object value)
        {
			if(context != null && context.Instance != null && provider != null) 
			{
                SQLConnector connector = TypeDescriptorContextHelpers.GetPropertyOwner(context) as SQLConnector;
                if (connector == null) return value;
				try 
				{
					// This edits the connector's own ConnectionString, not the value passed in.
					return connector.DataProvider.EditConnectionString(connector.ConnectionString);
				}
				catch (Exception ex) 
				{
					Log.TraceWarning(SQLConnector.Trace, ex);					
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			if(context != null && context.Instance != null) 
				return UITypeEditorEditStyle.Modal ;
			return base.GetEditStyle(context);				
		}
	}
}
