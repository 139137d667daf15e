using System;
using System.Windows.Forms;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectLibrarianFilterEx : ObjectLibrarianFilter, ICheckedWithActionState, IChecked, IActionState
    {
        /// <summary>
        /// Создать контрол, позволяющий конфигурировать действие и его активность
        /// </summary>
        /// <returns>Контрол, позволяющий конфигурировать действие</returns>
        public override Control CreateControl()
        {
            return new Design.ActionEnabledCheckedControl(this, Resources.Strings.ScriptIsLibrarianFilter, Resources.Strings.ScriptIsLibrarian, Resources.Strings.ScriptIsNotLibrarian);
        }
    }
}
