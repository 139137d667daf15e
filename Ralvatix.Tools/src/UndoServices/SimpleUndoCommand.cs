/*
 * Undoes a change to a named value of an object by setting it back to a saved object through
 * reflection. Unlike PropertyCommand, the value is untyped and the constructor is public, so
 * commands can be built directly as well as through CreateTransaction. CreateReversed snapshots
 * the member's current value into a new command of the same kind, so undo and redo alternate
 * between snapshots.
 */
using System;
using System.Globalization;
using System.Reflection;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UndoServices
{
	public class SimpleUndoCommand:UndoCommand
	{
        private string m_valueName;
        private object m_value; 

        public SimpleUndoCommand(string name, object target, string valueName, object value) : base(name, target)
		{
			// Null and empty names are rejected early, since both reflection calls look the member
			// up by this name.
			if (valueName == null) 
			{
				throw new ArgumentNullException("valueName",Strings.ArgumentNull);
			}
			if (valueName.Length == 0)
			{
                throw new ArgumentEmptyException("valueName", Strings.Invalid_name);
			}
            m_valueName = valueName;
		    m_value = value;
		}
        
        public string ValueName
        {
            get { return m_valueName; }
        }

        public object Value
        {
            get
            {
                return m_value;
            }
        }

		public static Transaction CreateTransaction(UndoPolicy undoPolicy, string name, object target, string valueName, object value)
		{
			if  (undoPolicy.CanUndo())
			{
				return new Transaction(undoPolicy.BeginTransaction( new SimpleUndoCommand(name, target, valueName, value) ), undoPolicy);
			}
			return null;
		}

		protected internal override void DoUndo()
		{
            Type ownerType = TypeUtilities.GetTypeWithMember(Target.GetType(), m_valueName);
            // Public and non-public instance properties are both accepted; the stored object must
            // be assignable to the property's type, or InvokeMember throws.
            ownerType.InvokeMember(m_valueName, BindingFlags.Instance |BindingFlags.Public | BindingFlags.NonPublic| BindingFlags.SetProperty,null,Target, new object[]{m_value}, CultureInfo.InvariantCulture);
		}

		protected internal override UndoCommand CreateReversed()
		{
            Type ownerType = TypeUtilities.GetTypeWithMember(Target.GetType(), m_valueName);
            // The snapshot is taken when this runs, so the reverse restores the value present at
            // that moment.
            object value = ownerType.InvokeMember(m_valueName,
                               BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, Target,
                               null, CultureInfo.InvariantCulture);
			SimpleUndoCommand cmd = new SimpleUndoCommand( Name, Target, m_valueName,  value);
			return cmd;
		}

		public override void Dispose()
		{
			// Always disposes the saved value, including one that came from a snapshot.
			IDisposable disposableObject = m_value as IDisposable;
			if (disposableObject != null)
			{
				disposableObject.Dispose();
			}
			m_value = null;
			base.Dispose();
		}
    }
}
