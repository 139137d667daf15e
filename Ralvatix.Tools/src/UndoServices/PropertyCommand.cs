/*
 * Undoes a change to a named property of any object by writing the saved old value back through
 * reflection. The factory registers the command with an UndoPolicy when undo is allowed.
 * CreateReversed reads the property's current value to build the redo command, and Dispose
 * disposes the saved value.
 */
using System;
using System.Globalization;
using System.Reflection;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UndoServices
{
	public class PropertyCommand<PropertyType>:UndoCommand
	{
	    private readonly string m_propertyName;
		private PropertyType m_oldValue;


        protected PropertyCommand( string name, object target, string propertyName, PropertyType oldValue)
            : base(name,target)
		{
			// The name is checked up front because both reflection calls look the member up by
			// this name.
			if (propertyName == null) 
			{
                throw new ArgumentNullException("propertyName", Strings.ArgumentNull);
			}
			if (propertyName.Length == 0)
			{
                throw new ArgumentException(Strings.Invalid_name, "propertyName");
			}
			m_propertyName = propertyName;
			m_oldValue = oldValue;
		}
        
        public static Transaction CreateTransaction(UndoPolicy strategy, string name, object target, string propertyName, PropertyType oldValue)
        {
            if (strategy!= null && strategy.CanUndo())
            {
                return new Transaction(strategy.BeginTransaction(new PropertyCommand<PropertyType>(name, target, propertyName, oldValue)), strategy);
            }
            return null;
        }

        public string PropertyName
        {
            get { return m_propertyName; }
        }

        public PropertyType OldValue
        {
            get
            {
                return m_oldValue;
            }
        }

		protected internal override void DoUndo()
        {
            // The member is resolved on the type that TypeUtilities.GetTypeWithMember returns for
            // the target's runtime type. Both public and non-public instance setters are accepted.
            Type ownerType = TypeUtilities.GetTypeWithMember(Target.GetType(), m_propertyName);
			ownerType.InvokeMember(m_propertyName, BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public|BindingFlags.SetProperty,null,Target,new object[]{m_oldValue}, CultureInfo.InvariantCulture);
		}

		protected internal override UndoCommand CreateReversed()
        {
            Type ownerType = TypeUtilities.GetTypeWithMember(Target.GetType(), m_propertyName);

			// The current value must cast to PropertyType; a null result with a value-type
			// PropertyType throws when unboxed.
			PropertyType value = (PropertyType) ownerType.InvokeMember(m_propertyName, BindingFlags.Instance |BindingFlags.Public | BindingFlags.NonPublic| BindingFlags.GetProperty, null, Target, null, CultureInfo.InvariantCulture);

			// The reverse holds whatever the property held when this ran. If the property went
			// from 5 to 7 and this runs before DoUndo, the reverse restores 7 while this command
			// restores 5.
			PropertyCommand<PropertyType> cmd = new PropertyCommand<PropertyType>(Name, Target, m_propertyName, value);
			return cmd;
		}

		public override void Dispose()
		{
            // The old value is disposed unconditionally, so it must no longer be in use elsewhere
            // when the command is disposed.
            IDisposable disposableItem = m_oldValue as IDisposable;

            if (disposableItem != null)
            {
                disposableItem.Dispose();
            }
            m_oldValue = default(PropertyType);
			base.Dispose();
		}
	}
}
