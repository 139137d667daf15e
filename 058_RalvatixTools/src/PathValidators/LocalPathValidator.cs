using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.PathValidators
{
    /// <summary>
    /// Checks that a path is a well-formed, absolute path on a local drive (not a network share).
    /// </summary>
    public class LocalPathValidator
    {
        private readonly string m_path;
        private readonly List<string> m_errors = new List<string>();

        public LocalPathValidator(string path)
        {
            m_path = path;
        }

        public bool IsErrors
        {
            get { return m_errors.Count > 0; }
        }

        public IList<string> Errors
        {
            get { return m_errors; }
        }

        public void Validate()
        {
            m_errors.Clear();
            if (!PathUtilities.IsValidPath(m_path))
            {
                m_errors.Add("path");
                return;
            }
            if (!Path.IsPathRooted(m_path))
                m_errors.Add("rooted");
            else if (m_path.StartsWith(@"\\", StringComparison.Ordinal) || new Uri(Path.GetFullPath(m_path)).IsUnc)
                m_errors.Add("local");
        }
    }
}
