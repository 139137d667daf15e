/*
 * Provides the property-grid editors and helpers that let a tabular trend's columns be bound and
 * edited. The two modal editors find the PenColumn behind the grid property, either directly or
 * through a CustomTypeDescriptorWrapper. They hand it to the static wizard, which opens the
 * binding dialog and writes the result back to the column only when the dialog succeeds. The
 * coefficient editor also returns the value untouched when the owning tabular trend is not in
 * design mode. The column collection editor registers the two column kinds, pen and time, that can
 * be added, each with a factory that creates it for the current table.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.GraphicEngine.UndoCommands;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.Design
{
    #region PenColumnCoefficientBindingEditor class

    internal class PenColumnCoefficientBindingEditor : UITypeEditor
    {
        /// <summary>
        /// Gets the editor style.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button whose click calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// This method is called when the user clicks on the ellipses button in the property grid.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context,
                                         IServiceProvider provider,
                                         object value)
        {
            if (context == null) throw new ArgumentNullException("context");

            #region original

            // Only wrapped descriptors are handled; for any other descriptor the value passes
            // straight through the base editor.
            PropertyDescriptorWrapper descriptorWrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;
            if (descriptorWrapper != null)
            {
                PenColumn penColumn = null;

                // The owner may be the column itself or a wrapper around it, in which case Unwrap
                // is cast to PenColumn.
                if (descriptorWrapper.Owner is PenColumn)
                {
                    penColumn = (PenColumn)descriptorWrapper.Owner;
                }
                else if (descriptorWrapper.Owner is CustomTypeDescriptorWrapper)
                {
                    penColumn = (PenColumn)((CustomTypeDescriptorWrapper)descriptorWrapper.Owner).Unwrap;
                }

                // The trend is reached through the column's owner's owner; if that is not a
                // TabularTrend, nothing is edited.
                TabularTrend tabularTrend = penColumn.Owner.Owner as TabularTrend;

                if (tabularTrend != null)
                {
                    // Outside design mode the value is returned as-is, so the wizard never opens
                    // at run time.
                    if (!tabularTrend.DesignMode)
                    {
                        return value;
                    }

                    // The wizard writes the new binding onto the column itself, so its result is
                    // ignored and the base editor returns the original value object.
                    PenBindingWizard.ChangeCoefficientBinding(penColumn);
                }                
            } 
            #endregion original

            return base.EditValue(context, provider, value);
        }
    }

    #endregion PenColumnCoefficientBindingEditor class

    #region PenBindingEditor class

    internal class PenBindingEditor : UITypeEditor
    {
        /// <summary>
        /// Gets the editor style.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// This method is called when the user clicks on the ellipses button in the property grid.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context,
                                         IServiceProvider provider,
                                         object value)
        {
            if (context == null) throw new ArgumentNullException("context");

            PropertyDescriptorWrapper descriptorWrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;
            if (descriptorWrapper != null)
            {
                PenColumn penColumn = null;

                if (descriptorWrapper.Owner is PenColumn)
                {
                    penColumn = (PenColumn)descriptorWrapper.Owner;
                }
                else if (descriptorWrapper.Owner is CustomTypeDescriptorWrapper)
                {
                    penColumn = (PenColumn)((CustomTypeDescriptorWrapper)descriptorWrapper.Owner).Unwrap;
                }

                // Unlike the coefficient editor, no design-mode check is made before this wizard
                // opens.
                PenBindingWizard.ChangeAttributeAndHistorySettingsGroup(penColumn);
            }

            return base.EditValue(context, provider, value);
        }
    }

    #endregion PenBindingEditor class

    #region PenBindingWizard class

    internal static class PenBindingWizard
    {
        #region public static methods

        /// <summary>
        /// Returns true only when the dialog succeeded; the binding goes in by ref so the helper
        /// can hand back an edited or replaced instance.
        /// </summary>
        public static bool ChangeAttributeAndHistorySettingsGroup(PenColumn penColumn)
        {
            Tools.Utilities.Constraints.CheckNotNull(penColumn, "penColumn");
            
            // The column's current binding seeds the dialog; this path passes the trend's
            // HistoricalManager, while the coefficient path passes the mnemoscheme context.
            ITrendSourceBinding binding = penColumn.PenBinding.Binding;
            // Here penColumn.Table is cast directly to TabularTrend, whereas
            // ChangeCoefficientBinding reaches the trend through Owner.Owner.
            TabularTrend trend = (TabularTrend)penColumn.Table;
            bool succeeded =
                PenBindingWizardHelper.ChangeBinding(
                    trend.Mnemoscheme.OwnerObject, trend.HistoricalManager, ref binding);

            if (succeeded)
            {
                // On cancel the column's binding is left as it was.
                penColumn.PenBinding.Binding = binding;
            }

            return succeeded;
        }

        /// <summary>
        /// Returns false when the dialog was cancelled, so nothing changed.
        /// </summary>
        public static bool ChangeCoefficientBinding(PenColumn penProps)
        {
            Tools.Utilities.Constraints.CheckNotNull(penProps, "penProps");

            ITrendSourceBinding binding = penProps.CoefficientBinding.Binding;
            // A missing coefficient binding is replaced by a new BindingToDataSource so the dialog
            // always has an object to edit; it is stored only if the dialog succeeds.
            if (binding == null)
            {
                binding = new BindingToDataSource();
            }

            TabularTrend tabularTrend = penProps.Owner.Owner as TabularTrend;

            bool succeeded =
                PenBindingWizardHelper.ChangeBinding(
                    tabularTrend.Mnemoscheme.OwnerObject, tabularTrend.Mnemoscheme.Context, ref binding);
            if (succeeded)
            {
                // The mnemoscheme is filled in only when absent, so an existing one is kept, and
                // it is set before Binding is assigned.
                if (penProps.CoefficientBinding.Mnemoscheme == null)
                {
                    penProps.CoefficientBinding.Mnemoscheme = tabularTrend.Mnemoscheme;
                }

                penProps.CoefficientBinding.Binding = binding;
            }
            return succeeded;
        }

        #endregion public static methods
    }

    #endregion PenBindingWizard class

    #region TabularTrendColumnCollectionEditor class

    internal class TabularTrendColumnCollectionEditor : TableColumnCollectionEditor
    {
        #region public methods

        /// <summary>
        /// Registers one TableItemInfo per column type, pairing the table, the type, its localized
        /// display name and a factory method.
        /// </summary>
        public override void InitializeInfo()
        {
            ItemTypes.Add(new TableItemCollectionEditor.TableItemInfo(Table,
                typeof(PenColumn), Strings.TabularTrend_PenColumn, CreatePenColumn));
            ItemTypes.Add(new TableItemCollectionEditor.TableItemInfo(Table,
                typeof(TimeColumn), Strings.TabularTrend_TimeColumn, CreateTimeColumn));
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Each factory binds the new column to this editor's Table when it is created.
        /// </summary>
        private TableItem CreatePenColumn()
        {
            return new PenColumn(Table);
        }

        private TableItem CreateTimeColumn()
        {
            return new TimeColumn(Table);
        }
        #endregion private methods
    }

    #endregion TabularTrendColumnCollectionEditor class
}
