/*
 * Singleton that maps supported culture names to display names and holds only ru-RU. Lookups work
 * in both directions and throw NotFoundException on a miss.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using Ralvatix.TDS.Tools.Exceptions;


namespace Ralvatix.ControlService
{
    public class SupportLanguage
    {
        public const string DefaultLanguage = "ru-RU";
        public static readonly SupportLanguage Instance = new SupportLanguage();
        private readonly Dictionary<string, string> _supportLanguage;

        private SupportLanguage()
        {
            _supportLanguage = new Dictionary<string, string>();
            CultureInfo info = new CultureInfo(DefaultLanguage);
            // The key is CultureInfo.Name and the value is its DisplayName, whose text depends on
            // the framework's UI language.
            _supportLanguage.Add(info.Name, info.DisplayName);
        }

        public string GetCultureName(string displayName)
        {
            // A linear scan over the values that returns the first key whose display name matches
            // exactly, case-sensitively.
            foreach (string key in _supportLanguage.Keys)
            {
                if(_supportLanguage[key].Equals(displayName))
                {
                    return key;
                }
            }
            throw new NotFoundException(displayName);
        }

        public string[] GetAllDisplayName()
        {
            // Returns a copy, so callers cannot change the stored map.
            string[] displayNames = new string[_supportLanguage.Count];
            _supportLanguage.Values.CopyTo(displayNames, 0);
            return displayNames;
        }

        public string GetDisplayName(string cultureName)
        {
            if(!_supportLanguage.ContainsKey(cultureName))
            {
                throw new NotFoundException(cultureName);
            }
            return _supportLanguage[cultureName];
        }
    }
}
