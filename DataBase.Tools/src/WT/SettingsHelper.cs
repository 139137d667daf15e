/*
 * Keeps storage settings as XML: a Settings root carries the StorageVersion attribute, and Option
 * children hold Name and Value attributes. The constructor parses an existing string, or
 * CreateSettings builds a fresh root. SetOptionValue appends under that root, so a parameterless
 * instance needs CreateSettings first.
 */
using System;
using System.Xml;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Строка настроек хранилища: версия хранилища и пары имя/значение, хранимые как XML.
    /// </summary>
    public class SettingsHelper
    {
        private const string RootName = "Settings";
        private const string VersionName = "StorageVersion";
        private const string OptionName = "Option";

        private readonly XmlDocument m_document = new XmlDocument();

        public SettingsHelper()
        {
        }

        public SettingsHelper(string settings)
        {
            m_document.LoadXml(settings);
        }

        public string StorageVersion
        {
            get { return m_document.DocumentElement == null ? String.Empty : m_document.DocumentElement.GetAttribute(VersionName); }
        }

        public void CreateSettings(string storageVersion)
        {
            // Clearing drops the old root and all its options, so only the new version remains.
            m_document.RemoveAll();
            XmlElement root = m_document.CreateElement(RootName);
            root.SetAttribute(VersionName, storageVersion);
            m_document.AppendChild(root);
        }

        public bool IsOptionExists(string name)
        {
            return FindOption(name) != null;
        }

        public string GetOptionsValue(string name)
        {
            XmlElement option = FindOption(name);
            // An absent option gives null, unlike the empty string StorageVersion returns when
            // there is no root.
            return option == null ? null : option.GetAttribute("Value");
        }

        public void SetOptionValue(string name, object value)
        {
            XmlElement option = FindOption(name);
            if (option == null)
            {
                option = m_document.CreateElement(OptionName);
                option.SetAttribute("Name", name);
                m_document.DocumentElement.AppendChild(option);
            }
            // Convert.ToString turns a null value into an empty string.
            option.SetAttribute("Value", Convert.ToString(value));
        }

        public string GetSettingsString()
        {
            return m_document.OuterXml;
        }

        private XmlElement FindOption(string name)
        {
            if (m_document.DocumentElement == null)
                return null;
            // Searches every Option descendant and returns the first whose Name matches, so with
            // duplicate names only the first is read or changed.
            foreach (XmlElement option in m_document.DocumentElement.GetElementsByTagName(OptionName))
                if (option.GetAttribute("Name") == name)
                    return option;
            return null;
        }
    }
}
