/*
 * Holds one script diagnostic: its position (column, line and line within a code part), error
 * number, message, file name, warning flag, source code part and an optional member name. The two
 * shorter constructors chain to the full one, passing ScriptCodePart.Unknown and an empty member
 * name. Number, description and file name must be non-null. Position, number, description, file
 * name and code part are fixed at construction. LDescription, IsWarning, MemberName and ModuleId
 * can still be changed afterwards.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting
{
	public class ErrorInfo
	{
        #region Fields

        private readonly int _column;
        private readonly int _line;
        private readonly int _lineInPart;
        private readonly string _number;
        private readonly string _description;
        private readonly string _fileName;
        private readonly ScriptCodePart _scriptCodePart;
        private string _ldescription = String.Empty;
        private string _membername = String.Empty;

        /// <summary>
        /// No constructor sets this, so it keeps its default until ModuleId is assigned.
        /// </summary>
        private Guid m_moduleId = Guid.Empty;

        #endregion

		#region Constructors and destructor

		public ErrorInfo(int column, int line, int lineInPart, string number, string description, string fileName, bool isWarning)
            : this(column, line, lineInPart, number, description, fileName, isWarning, ScriptCodePart.Unknown, String.Empty)
		{
		}

        public ErrorInfo(int column, int line, int lineInPart, string number, string description, string fileName, bool isWarning, ScriptCodePart scriptCodePart)
            : this(column, line, lineInPart, number, description, fileName, isWarning, scriptCodePart, String.Empty)
		{
		}

        public ErrorInfo(int column, int line, int lineInPart, string number, string description, string fileName, 
            bool isWarning, ScriptCodePart scriptCodePart, string memberName)
		{
			Constraints.CheckNotNull(number, "number");
			Constraints.CheckNotNull(description, "description");
			Constraints.CheckNotNull(fileName, "fileName");

			_column = column;
			_line = line;
			_lineInPart = lineInPart;
			_number = number;
			_description = description;
			_fileName = fileName;
			_isWarning = isWarning;
			_scriptCodePart = scriptCodePart;
			// memberName is not null-checked, unlike number, description and fileName, so a null
			// passed here becomes a null MemberName.
			_membername = memberName;
            // This reads the Description property, so it must follow the assignment of
            // _description above. Unless LDescription is reassigned later,
            // ScriptError.GenerateErrorMessage prints the original description.
            _ldescription = Description;
		}

		#endregion

		#region Properties

		public int Column => _column;

        public int Line => _line;

        public int LineInPart => _lineInPart;

        public string LDescription
        {
            get { return _ldescription; }
            set { _ldescription = value; }
        }

        public string Description => _description;

        public string ErrorNumber => _number;

        public string FileName => _fileName;

        /// <summary>
        /// The constructor assigns this field, and the setter below can change it later, so an
        /// error can be turned into a warning after creation.
        /// </summary>
        private bool _isWarning = false;

		public bool IsWarning
		{
			get { return _isWarning;}
			set
			{
				_isWarning = value;
			}
		}

        public ScriptCodePart ScriptCodePart => _scriptCodePart;

        public string MemberName
        {
            get { return _membername; }
            set { _membername = value; }
        }

        public Guid ModuleId
        {
            get { return m_moduleId; }
            set { m_moduleId = value; }
        }

		#endregion
	}
}
