/*
 * Edits a connection string, tracks dirty state, validates with an output message, and returns a
 * string pair.
 */
using System.Collections.Generic;

namespace Ralvatix.Tools.DataBaseTools.Design
{
    public interface IDataBaseConnectionEditorControl : IDirtyState
    {
        string ConnectionString { get; set; }
        bool Validate(out string message);
        KeyValuePair<string, string> SuperUserLoginPsw { get; }
    }
}
