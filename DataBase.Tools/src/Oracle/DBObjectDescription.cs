/*
 * Finds the Oracle client's tnsnames.ora through the ORACLE_HOME value under HKLM\Software\Oracle
 * and reads its lines that are neither empty nor comments into one string. It then extracts host
 * and alias pairs with regular expressions and groups them into OracleServer entries, one entry
 * per host. GetListOfDBonServer rebuilds that list on each call and must run before
 * DBonThisSerever, which searches the list it left behind. As a side effect, reading the registry
 * also sets ClientVersion.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Collections.Generic;

namespace DataBase.Tools.Oracle
{
    internal class DBObjectDescription
    {
        /// <summary>
        /// Created by GetListOfDBonServer and filled by AddTwinStr, so it is null until the first
        /// GetListOfDBonServer call.
        /// </summary>
        private List<OracleServer> m_listOfDescription;
        /// <summary>
        /// Appended to ORACLE_HOME to form the file path.
        /// </summary>
        private const string pathToOra = "\\network\\admin\\tnsnames.ora";

        /// <summary>
        /// Lazily takes an entry from its alias up to the first CONNECT_DATA or SID keyword,
        /// ignoring case, so each match covers one entry's opening and its address part.
        /// </summary>
        private const string pattern1 = @"([\w+\.]+)\s*=\s*\(\s*(.*?)(CONNECT_DATA|SID)";
        private const string pattern2 = @"([\w+\.]+)\s*=\s*(.*?)\s*((\w+.){1,})";
        private const string pattern3 = @"([\w+\.]+)(.*?)";
        private const string pattern4 = @"(?<=\=\s*)(([\w+\.]+))";
        /// <summary>
        /// Filled from ORACLE_HOME_NAME during GetListOfDBonServer.
        /// </summary>
        public string ClientVersion
        {
            get;
            set;
        }
        /// <summary>
        /// Returns an empty list when the registry has no Oracle key or when the file holds no
        /// usable lines.
        /// </summary>
        public List<OracleServer> GetListOfDBonServer()
        {
            m_listOfDescription = new List<OracleServer>();
            string sFileName = GetTNSFileName();
            if (sFileName != string.Empty)
            {
                string logData = GetDataFromTNSFile(sFileName);
                if (logData != string.Empty)
                {
                    ParseTNSfile(logData);
                }
            }
            return m_listOfDescription;
        }

        /// <summary>
        /// Collects the aliases recorded for a host by exact, case-sensitive comparison, and
        /// returns an empty list for an unknown host.
        /// </summary>
        public List<string> DBonThisSerever(string _serverDB)
        {
            List<string> DBn = new List<string>();
            foreach (OracleServer tDescr in m_listOfDescription)
            {
                if (tDescr.ServerName == _serverDB)
                {
                    foreach (string db_name in tDescr.DataBase)
                    {
                        DBn.Add(db_name);

                    }
                }
            }
            return DBn;
        }

        /// <summary>
        /// Keeps at most one entry per host and no repeated alias within a host. An alias already
        /// present is ignored, a new one is appended, and an unknown host gets a new entry.
        /// </summary>
        private void AddTwinStr(string server, string db)
        {
            bool finded = false;

            foreach (OracleServer tmpDescr in m_listOfDescription)
            {
                if (tmpDescr.ServerName == server)
                {
                    finded = true;
                    foreach (string oneDB in tmpDescr.DataBase)
                    {
                        if (db == oneDB)
                        {
                            return;
                        }
                    }
                    tmpDescr.DataBase.Add(db);
                }
            }

            if (m_listOfDescription.Count == 0 || !finded)
            {
                OracleServer _serverDescription = new OracleServer(server, new List<string>());
                _serverDescription.DataBase.Add(db);
                m_listOfDescription.Add(_serverDescription);
            }
        }

        private string GetTNSFileName()
        {
            string result = string.Empty;
            RegistryKey hKey = Registry.LocalMachine;
            try
            {
                // Missing keys leave the result empty instead of throwing, which
                // GetListOfDBonServer treats as "no file".
                using (RegistryKey hSubKey = hKey.OpenSubKey("Software"))
                if (hSubKey != null)
                {
                    using (RegistryKey hOracleSubKey = hSubKey.OpenSubKey("Oracle"))
                    if (hOracleSubKey != null)
                    {
                        string FileName = (string)hOracleSubKey.GetValue("ORACLE_HOME");
                        ClientVersion = (string)hOracleSubKey.GetValue("ORACLE_HOME_NAME");
                        result = FileName + pathToOra;
                    }
                }
            }

            catch (System.Security.SecurityException e)
            {
                throw new ApplicationException(OracleStrings.ErrorRegOraAccsess, e);
            }
            catch (ArgumentException e)
            {
                throw new ApplicationException(OracleStrings.ErrorRegOraNotFound, e);
            }
            catch (IOException e)
            {
                throw new ApplicationException(OracleStrings.ErrorRegAccsess, e);
            }

            return result;
        }

        /// <summary>
        /// Lines are joined with no separator, so "A =" followed by "  (DESCRIPTION" becomes "A =
        /// (DESCRIPTION". Only lines whose first character is '#' are dropped, so an indented
        /// comment line is kept.
        /// </summary>
        private static string GetDataFromTNSFile(string tnsFileName)
        {
            try
            {
                StringBuilder outData = new StringBuilder();
                using (StreamReader logStream = new StreamReader(tnsFileName))
                {
                    String NewData;
                    while ((NewData = logStream.ReadLine()) != null)
                    {
                        if (NewData.Length != 0 && NewData[0] != '#')
                        {
                            outData.Append(NewData);
                        }
                    }
                }
                return outData.ToString();
            }
            catch (FileNotFoundException e)
            {
                throw new ApplicationException(OracleStrings.ErrTNSFileNotFound, e);
            }
            catch (System.IO.IOException e)
            {
                throw new ApplicationException(OracleStrings.ErrTNSFileRead, e);
            }
        }

        /// <summary>
        /// Within each pattern1 match, pattern2 splits out name = value pieces. The piece
        /// containing DESCRIPTION gives the alias, taken as its leading run of word characters, '+'
        /// or '.', and the piece containing HOST gives the token that follows '='.
        /// </summary>
        private void ParseTNSfile(string tnsData)
        {
            string hostStr = null;
            string DBstr = null;

            MatchCollection matchCol1 = Regex.Matches(tnsData, pattern1, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace);

            foreach (Match Match1 in matchCol1)
            {
                // Both values are reset for each entry so nothing carries over from the previous
                // one; when several pieces mention HOST, the last one wins.
                hostStr = null;
                DBstr = null;

                MatchCollection matchCol2 = Regex.Matches(Match1.ToString(), pattern2, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace);
                foreach (Match Match2 in matchCol2)
                {
                    string matched_str = Match2.ToString();
                    if (matched_str.ToUpper().IndexOf("DESCRIPTION") >= 0)
                    {
                        Match Match3 = Regex.Match(matched_str, pattern3, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace);
                        DBstr = Match3.ToString();
                    }
                    if (matched_str.ToUpper().IndexOf("HOST") >= 0)
                    {
                        Match Match3 = Regex.Match(matched_str, pattern4, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace);
                        hostStr = Match3.ToString();
                    }
                }
                // An entry is recorded only when both an alias and a host were found.
                if (hostStr != null && DBstr != null)
                {
                    AddTwinStr(hostStr, DBstr);
                }
            }// фор 1
        }
    }
}
