using System;

namespace Ralvatix.ObjectModel.BindingTemplates
{
    /// <summary>
    /// Editable pair of strings of a binding template: a template maps First onto Second. Unlike
    /// <see cref="Ralvatix.Tools.StringPair"/> it can be created empty, as a binding list adds rows.
    /// </summary>
    [Serializable]
    public class StringPairEx
    {
        public StringPairEx()
        {
            First = string.Empty;
            Second = string.Empty;
        }

        public string First { get; set; }

        public string Second { get; set; }
    }
}
