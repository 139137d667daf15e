/*
 * Adjusts the property list shown for a parameter descriptor. When the wrapped object is a
 * parameter with Return direction, the NativeName and Position entries are removed after the base
 * has built the list. Any other object, or a non-parameter, keeps the base properties unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using LCategoryAttribute = Ralvatix.ObjectModel.WebServiceBase.Resources.LCategoryAttribute;
using LDescriptionAttribute = Ralvatix.ObjectModel.WebServiceBase.Resources.LDescriptionAttribute;
using LDisplayNameAttribute = Ralvatix.ObjectModel.WebServiceBase.Resources.LDisplayNameAttribute;

namespace Ralvatix.ObjectModel.WebServiceBase.Contracts
{
    internal class ParameterDescriptorPropertiesStrategy : MutablePropertiesStrategy
    {
        protected override void InitProperties()
        {
            base.InitProperties();
            IWebSvcParameter value = Owner.Unwrap as IWebSvcParameter;
            if (value == null) return;
            if (value.Direction == WebParameterDirection.Return)
            {
                RemoveProperties(new List<string>{"NativeName", "Position"});
            }
        }

        private void RemoveProperties(IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                // Only the first property with each name is removed, and the loop then breaks;
                // names that are not present are skipped.
                for (Int32 i = 0; i < Properties.Count; i++)
                {
                    if (Properties[i].Name.Equals(name)) 
                    {
                        ArrayUtilities.RemoveAtTroubleShooter(Properties, i);
                        break;
                    }
                }
            }
        }
    }
}
