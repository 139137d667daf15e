/*
 * Supplies property-grid support shared by trend primitives: a converter that shows a pen binding
 * as its title text, and a helper that applies one property change to a primitive inside an undo
 * transaction. The helper skips equal values and calls the changing callback. When the primitive
 * can undo, it opens a transaction holding the old value. It brackets the setter with the
 * primitive's before and after change notifications. On failure it rolls back and rethrows, it
 * runs the changed callback on success and on failure, and it commits only after success.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.UndoCommands;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
    /// <summary>
    /// Acts as a type converter for the <see cref="PenBindingProperties"/> class.
    /// </summary>
    internal class PenBindingPropertiesConverter : TypeConverter
    {
        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="destinationType">The <see cref="System.Type" /> to convert the value parameter to.</param>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) throw new ArgumentNullException("destinationType");

            if (destinationType == typeof(string))
            {
                PenBindingProperties penBindingProps = value as PenBindingProperties;
                if (penBindingProps != null)
                {
                    return penBindingProps.Title;
                }

                // Any value that is not a PenBindingProperties, including null, shows as an empty
                // string rather than going to the base converter.
                return String.Empty;
            }

            // Destination types other than string are left to the base TypeConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    #region UndoTransactor internal class

    internal static class UndoTransactor
    {
        #region public delegates

        public delegate void OnPrimitiveChangedCallback();

        public delegate void OnPrimitiveChangingCallback();

        #endregion public delegates

        #region public methods

        /// <summary>
        /// The setter delegate does the actual assignment, so the caller decides what is written;
        /// oldValue is only kept for the undo command.
        /// </summary>
        public static void SetUndoHoldProperty<TProperty>(
            Primitive primitive, string propertyName, string propertyDisplayName,
            TProperty oldValue, TProperty newValue,
            OnPrimitiveChangingCallback onPrimitiveChanging, OnPrimitiveChangedCallback onPrimitiveChanged,
            Action<TProperty> setProperty)
        {
            // Object.Equals copes with null on either side, so setting null over null returns here
            // too, and neither callback runs.
            if (Object.Equals(oldValue, newValue))
            {
                return;
            }

            onPrimitiveChanging();

            object undoCookie = null;
            // The undo command records the property name and old value; with undo disabled
            // undoCookie stays null and no transaction is opened.
            if (primitive.CanUndo())
            {
                var undoCommand =
                    new SimplePrimitiveUndoCommand(
                        String.Format(CultureInfo.CurrentCulture, Strings.UndoCommand_Primitive_Property, propertyDisplayName),
                        primitive, propertyName, oldValue);
                undoCookie = primitive.UndoPolicy.BeginTransaction(undoCommand);
            }
            try
            {
                primitive.PropertyBeforeChange(propertyName);
                setProperty(newValue);
                primitive.PropertyAfterChange(propertyName);
            }
            catch
            {
                // Rollback is guarded by the same CanUndo check that opened the transaction; the
                // exception is then rethrown unchanged.
                if (primitive.CanUndo())
                {
                    primitive.UndoPolicy.RollbackTransaction(undoCookie);
                }
                throw;
            }
            finally
            {
                // Once the values differ, every changing callback is matched by this changed
                // callback, whether the setter succeeded or threw.
                onPrimitiveChanged();
            }

            // Commit is reached only when the try block completed, and after the changed callback
            // has run.
            if (primitive.CanUndo())
            {
                primitive.UndoPolicy.CommitTransaction(undoCookie);
            }
        }

        #endregion public methods
    }

    #endregion UndoTransactor internal class
}
