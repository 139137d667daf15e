using System;
using System.Globalization;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Provides UNDO helper methods
    /// </summary>
    public static class UndoHelper
    {
        /// <summary>
        /// Sets new primitive value with undo command usage
        /// </summary>
        /// <typeparam name="T">Element value type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <param name="displayPropertyName">Property display name</param>
        /// <param name="target">Element</param>
        /// <param name="oldValue">Old primitive value</param>
        /// <param name="newValue">New primitive value</param>
        /// <param name="setProperty">Property setter delegate</param>
        public static void SetUndoCommand<T>(string propertyName, string displayPropertyName, object target, T oldValue, T newValue, Action<T> setProperty)
        {
            // Equal values create no undo entry and call no setter. Equality is checked with
            // object.Equals, so two nulls also count as equal.
            if (object.Equals(oldValue, newValue))
                return;

            string description = string.Format(CultureInfo.CurrentCulture, Strings.UndoCommand_Primitive_Property, displayPropertyName);

            // Records oldValue as a SimpleUndoCommand rather than a PropertyCommand. This overload
            // never sets a dirty flag.
            using (var trans = SimpleUndoCommand.CreateTransaction(UndoPolicy.Current, description, target, propertyName, oldValue))
            {
                setProperty(newValue);

                // CreateTransaction may return null, for example when undo is not being recorded.
                // The setter still runs in that case, and only the commit is skipped.
                if (trans != null)
                    trans.Commit();
            }
        }

        /// <summary>
        /// Sets new primitive value with undo command usage
        /// </summary>
        /// <typeparam name="T">Element value type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <param name="displayPropertyName">Property display name</param>
        /// <param name="target">Element</param>
        /// <param name="oldValue">Old primitive value</param>
        /// <param name="newValue">New primitive value</param>
        /// <param name="setProperty">Property setter delegate</param>
        public static void SetUndoProperty<T>(string propertyName, string displayPropertyName, object target, T oldValue, T newValue, Action<T> setProperty)
        {
            if (object.Equals(oldValue, newValue))
                return;

            string description = string.Format(CultureInfo.CurrentCulture, Strings.UndoCommand_Primitive_Property, displayPropertyName);

            // The setter runs inside the transaction, so the change and the commit form a single
            // undo step. If setProperty throws, Commit is never reached.
            using (var trans = PropertyCommand<T>.CreateTransaction(UndoPolicy.Current, description, target, propertyName, oldValue))
            {
                setProperty(newValue);

                // Only targets that implement IDirtyState are marked dirty. For any other target
                // the value changes without marking anything.
                var dirtyService = target as IDirtyState;

                if (dirtyService != null)
                    dirtyService.IsDirty = true;

                if (trans != null)
                    trans.Commit();
            }
        }

        /// <summary>
        /// Sets new primitive value with undo command usage without a project state change
        /// </summary>
        /// <typeparam name="T">Element value type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <param name="displayPropertyName">Property display name</param>
        /// <param name="target">Element</param>
        /// <param name="oldValue">Old primitive value</param>
        /// <param name="newValue">New primitive value</param>
        /// <param name="setProperty">Property setter delegate</param>
        public static void SetUndoPropertyWithoutDirty<T>(string propertyName, string displayPropertyName, object target, T oldValue, T newValue, Action<T> setProperty)
        {
            if (object.Equals(oldValue, newValue))
                return;

            string description = string.Format(CultureInfo.CurrentCulture, Strings.UndoCommand_Primitive_Property, displayPropertyName);

            // Same as SetUndoProperty, except that no dirty flag is set.
            using (var trans = PropertyCommand<T>.CreateTransaction(UndoPolicy.Current, description, target, propertyName, oldValue))
            {
                setProperty(newValue);

                if (trans != null)
                    trans.Commit();
            }
        }

        /// <summary>
        /// Sets new primitive value with undo command usage
        /// </summary>
        /// <typeparam name="T">Element value type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <param name="displayPropertyName">Property display name</param>
        /// <param name="dirtyService">Object whose state is marked as changed</param>
        /// <param name="target">Element</param>
        /// <param name="oldValue">Old primitive value</param>
        /// <param name="newValue">New primitive value</param>
        /// <param name="setProperty">Property setter delegate</param>
        public static void SetUndoProperty<T>(string propertyName, string displayPropertyName, IDirtyState dirtyService, object target, T oldValue, T newValue, Action<T> setProperty)
        {
            // Unlike the other overloads, this one has no equality check. An undo step is recorded
            // and the object is marked dirty even when the value does not change.
            Constraints.CheckNotNull(dirtyService, "dirtyService");

            string description = string.Format(CultureInfo.CurrentCulture, Strings.UndoCommand_Primitive_Property, displayPropertyName);

            using (var trans = PropertyCommand<T>.CreateTransaction(UndoPolicy.Current, description, target, propertyName, oldValue))
            {
                setProperty(newValue);

                if (dirtyService != null)
                    dirtyService.IsDirty = true;

                if (trans != null)
                    trans.Commit();
            }
        }
    }
}
