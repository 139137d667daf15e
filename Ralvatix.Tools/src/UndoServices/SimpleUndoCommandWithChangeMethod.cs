/*
 * Variant of SimpleUndoCommand whose undo calls a method named "Change" plus the value name
 * instead of assigning the property. The redo snapshot is still read from the property itself. The
 * target therefore needs both members, for example a Color property and a ChangeColor method
 * taking one argument. Commands are built with the public constructor, since there is no factory.
 */
using System;
using System.Globalization;
using System.Reflection;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UndoServices
{
    public class SimpleUndoCommandWithChangeMethod:UndoCommand
	{
        private string m_valueName;
        private object m_value; 

        public SimpleUndoCommandWithChangeMethod(string name, object target, string valueName, object value) : base(name, target)
		{
			// Null and empty names are rejected because the name is used to build both member
			// lookups.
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


		protected internal override void DoUndo()
		{
            // The Change method is resolved by its own name, separately from the property that
            // CreateReversed reads.
            Type ownerType = TypeUtilities.GetTypeWithMember(Target.GetType(), "Change" + m_valueName);
			// The stored value is passed as the single argument; public and non-public instance
			// methods both qualify.
			ownerType.InvokeMember("Change" + m_valueName, BindingFlags.Instance |BindingFlags.Public | BindingFlags.NonPublic| BindingFlags.InvokeMethod,null,Target, new object[]{m_value}, CultureInfo.InvariantCulture);
		}

		protected internal override UndoCommand CreateReversed()
		{
            Type ownerType = TypeUtilities.GetTypeWithMember(Target.GetType(), m_valueName);
            // The property is read through the type that declares it and must have a getter.
            object value = ownerType.InvokeMember(m_valueName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty, null, Target, null, CultureInfo.InvariantCulture);
			SimpleUndoCommandWithChangeMethod cmd = new SimpleUndoCommandWithChangeMethod( Name, Target, m_valueName,  value);
			return cmd;
		}

		public override void Dispose()
		{
			// The saved value is always disposed, whether it came from the caller or from a
			// snapshot.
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
