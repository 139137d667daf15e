using System;
using Ralvatix.Tools.UIBlocks;

namespace DataBase.Tools.WT.Design
{
    /// <summary>
    /// Диалог ввода имени хранителя; имя принимается, когда его одобряет isValidName.
    /// </summary>
    internal class NameEditForm : EnterNameDialog
    {
        public NameEditForm(string name, Predicate<string> isValidName)
            : base(name, (enteredName, tag) => isValidName(enteredName))
        {
        }
    }
}
