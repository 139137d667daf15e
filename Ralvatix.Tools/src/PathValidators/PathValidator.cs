using System.Collections.Generic;

namespace Ralvatix.Tools.PathValidators
{
    /// <summary>
    /// Checks a path typed by the user against one path form (a local path, a UNC path).
    /// CanRightPath tells whether the path is written in this form at all, CompletePathFormat
    /// whether it has got past the form's prefix, and Errors what is wrong with it.
    /// </summary>
    public abstract class PathValidator
    {
        private readonly List<string> m_errors = new List<string>();

        public string ThePath { get; set; }

        public string[] Errors
        {
            get { return m_errors.ToArray(); }
        }

        public bool IsErrors
        {
            get { return m_errors.Count > 0; }
        }

        public bool CanRightPath { get; protected set; }

        public bool CompletePathFormat { get; protected set; }

        /// <summary>
        /// An example of a path of this form, for messages.
        /// </summary>
        public abstract string Sample { get; }

        public void Validate()
        {
            m_errors.Clear();
            CanRightPath = false;
            CompletePathFormat = false;
            ValidatePath(ThePath ?? string.Empty);
        }

        protected abstract void ValidatePath(string path);

        protected void AddError(string error)
        {
            m_errors.Add(error);
        }
    }
}
