using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.NameTemplates
{
    /// <summary>
    /// Шаблон имен: строка, в которой {1}, {2}, ... заменяются значениями замен с тем же номером.
    /// Имена перебираются как показания счетчика: последняя замена меняется быстрее всех.
    /// </summary>
    [Serializable]
    public class Template : ICloneable
    {
        private static readonly Regex s_placeholder = new Regex(@"\{(\d+)\}");

        private List<Replacement> m_replacements = new List<Replacement>();

        public Template()
        {
            Id = Guid.NewGuid();
            Name = Strings.ByDefault;
            TemplateString = "{1}";
            m_replacements.Add(new NumberReplacement());
        }

        public Guid Id { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// Text shown for the template in lists.
        /// </summary>
        public string Description
        {
            get { return Name; }
        }

        public bool VisibleOnlyProject { get; set; }

        public string TemplateString { get; set; }

        public List<Replacement> Replacements
        {
            get { return m_replacements; }
        }

        /// <summary>
        /// True when the template gives <paramref name="count"/> names that are not among
        /// <paramref name="existingNames"/>.
        /// </summary>
        public bool CanGenerate(int count, string[] existingNames)
        {
            return ((Template)DeepClone()).Generate(count, existingNames).Length == count;
        }

        /// <summary>
        /// Up to <paramref name="count"/> distinct names that are not among
        /// <paramref name="existingNames"/>; fewer when the replacements run out of values.
        /// </summary>
        public string[] Generate(int count, string[] existingNames)
        {
            var taken = new HashSet<string>(existingNames ?? new string[0]);
            var result = new List<string>();
            if (count <= 0)
                return result.ToArray();

            foreach (Replacement replacement in m_replacements)
            {
                replacement.Reset();
                replacement.Generate();
            }

            while (true)
            {
                string name = s_placeholder.Replace(TemplateString ?? string.Empty, match =>
                {
                    int index = int.Parse(match.Groups[1].Value) - 1;
                    return index >= 0 && index < m_replacements.Count ? m_replacements[index].CurrentValue : match.Value;
                });
                if (taken.Add(name))
                {
                    result.Add(name);
                    if (result.Count == count)
                        break;
                }
                if (!Advance())
                    break;
            }
            return result.ToArray();
        }

        /// <summary>
        /// Moves the replacements to their next combination; false after the last one.
        /// </summary>
        private bool Advance()
        {
            for (int i = m_replacements.Count - 1; i >= 0; i--)
            {
                bool wasLast = m_replacements[i].Restart;
                m_replacements[i].Generate();
                if (!wasLast)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Copy with its own replacements and the same identity, for editing.
        /// </summary>
        public object DeepClone()
        {
            var clone = (Template)MemberwiseClone();
            clone.m_replacements = m_replacements.ConvertAll(replacement => (Replacement)replacement.Clone());
            return clone;
        }

        /// <summary>
        /// Copy with its own replacements and a new identity, for saving as a new template.
        /// </summary>
        public object Clone()
        {
            var clone = (Template)DeepClone();
            clone.Id = Guid.NewGuid();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
