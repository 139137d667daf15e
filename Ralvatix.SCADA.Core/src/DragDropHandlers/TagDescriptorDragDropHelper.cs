/*
 * Handles tags dropped onto a mnemoscheme in design mode. Dropped on empty space, each tag becomes
 * a rich-text primitive whose Text property is driven by a script argument bound to the tag and
 * formatted as a string. Dropped on an editable trend, attribute bindings from the tags become
 * trend pens. This happens either directly or, with Alt held, through a tag-to-trend template the
 * user picks in a dialog. CanDragDrop admits the drop only for non-library design-mode
 * mnemoschemes in a tree of the same type as the tag's.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
using Ralvatix.ObjectModel.TagBindingTemplates;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;
using TagDescriptor = Ralvatix.ObjectModel.TagManaging.TagDescriptor;

namespace Ralvatix.SCADA.Core.DragDropHandlers
{
    internal sealed class TagDescriptorDragDropHelper : IDragDropOnMnemoscheme
    {
        #region Implementation of IDragDropOnMnemoscheme

        public bool CanDragDrop(object dragDropObject, object targetObject)
        {
            if (dragDropObject != null && targetObject != null)
            {
                ObjectTreeNode sourceNode = null;
                ObjectTreeNode targetNode = null;

                // The tag's Owner.Owner is taken as its tree node; other dragged types leave
                // sourceNode null and the drop is refused.
                if (dragDropObject is TagDescriptor)
                    sourceNode = ((TagDescriptor)dragDropObject).Owner.Owner as ObjectTreeNode;

                if (targetObject is Mnemoscheme)
                {
                    MnemoSchemePresentation target = ((Mnemoscheme)targetObject).OwnerObject as MnemoSchemePresentation;
                    if (target != null)
                    {
                        if (!target.IsDesignMode)
                            return false;
                        // Library mnemoschemes are refused here, unlike in the presentation
                        // handler.
                        if (target.IsLibrary)
                            return false;
                        targetNode = ((ObjectModel.ProjectManaging.ProjectItemBoundObject)target).Owner.Owner as ObjectTreeNode;
                    }
                }

                if (sourceNode != null && targetNode != null && sourceNode.Tree.TypeId == targetNode.Tree.TypeId)
                    return true;
            }
            return false;
        }

        public IList<Ralvatix.GraphicEngine.Primitive> DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme)
        {
            var result = new List<GraphicEngine.Primitive>();

            // Each factory that can bind the dropped objects in this context yields its own
            // binders, and every binder becomes one text primitive.
            ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(objectCollection, mnemoscheme.Context);
            foreach (var f in factories)
            {
                ObjectBinderExtendedProperties[] binders = f.CreateBinders(objectCollection, mnemoscheme.Context);
                // The progress UI is sized to this factory's binder count and advanced once per
                // binder.
                using (new LongProcessUI(binders.Length))
                {

                    foreach (var b in binders)
                    {
                        RtfText text = new RtfText();
                        // The argument name is made a valid, unique script identifier before the
                        // argument is built.
                        var ad = new ArgumentBuilder(PrepareNameForScript(b.Name, mnemoscheme), b.TypeCode);

                        ad.ObjectBinder = b.Binder;
                        ad.DefaultValue = b.DefaultValue;
                        ad.NameAlias = b.NameAlias;

                        text.ScriptModule.IsDirty = true;
                        Argument arg = ad.ToArgument();
                        text.ArgumentEngine.Arguments.Add(arg);

                        // The algorithm reads the argument by its script name and Id and formats
                        // its value with the general string formatter; OnAlgorithmChanged is
                        // called after all three properties are set.
                        AlgorithmBasicTransformString Algorithm = new AlgorithmBasicTransformString
                        {
                            PropertyName = arg.NameForScript,
                            InputArgumentInfoGuid = arg.Id,
                            Formatter = new GraphicEngine.Algorithms.StringFormaters.GeneralFormater()
                        };
                        Algorithm.OnAlgorithmChanged();

                        // The transformation targets the text's Text property, so the bound value
                        // is what the primitive shows.
                        Transformation t = Transformation.Create(text, "Text");
                        t.Client = text;
                        t.Algorithm = Algorithm;
                        text.Transformations.Add(t);

                        result.Add(text);

                        LongProcessUI.DoStep();
                    }
                }
            }
            return result;
        }

        public bool DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme, Ralvatix.GraphicEngine.Primitive primitive)
        {
            // Exact equality means Alt alone selects the template path; Alt together with Ctrl or
            // Shift counts as a plain drop.
            bool useTemplate = Control.ModifierKeys == Keys.Alt;

            // Any trend claims the drop and returns true, even a read-only one that receives no
            // pens; other primitives return false.
            if (primitive is Trend)
            {
                var t = primitive as Trend;
                if (!t.IsReadOnly)
                {
                    ObjectBinderFactory[] factories = ObjectBinderFactory.GetFactories(objectCollection, mnemoscheme.Context);
                    foreach (var f in factories)
                    {
                        // Only attribute and history source binder factories contribute pens;
                        // other factories are ignored.
                        if (f is AttributeBinderFactory || f is HistorySourceBinderFactory)
                        {
                            if (!useTemplate)
                            {
                                // Without a template, one pen is added per attribute binder whose
                                // locator points at an attribute descriptor.
                                ObjectBinderExtendedProperties[] binders = f.CreateBinders(objectCollection, mnemoscheme.Context, new Type[] { typeof(AttributeBinder) });
                                foreach (var binder in binders)
                                    if (binder.Binder.Locator is AttributeDescriptorLocator)
                                        EditPensHelper.AddPenToTrend(t, binder.Binder);
                            }
                            else
                            {
                                TagToTrendBindingTemplate template = null;
                                // Выбираем шаблон
                                List<TagToTrendBindingTemplate> templateList = LoadSaveTagToTrendTemplatesHelper.LoadTemplates();
                                // Cancelling the dialog leaves template null, and the drop adds
                                // nothing.
                                using (SelectTagToTrendTemplateForm selecter = new SelectTagToTrendTemplateForm(templateList))
                                {
                                    if (selecter.ShowDialog() == DialogResult.OK)
                                        template = selecter.SelectedTemplate;
                                }

                                if (template != null)
                                {
                                    string propertyName = string.Empty;
                                    // Finds the template pair whose source is the display name of
                                    // the pen value property; its destination names the attribute to
                                    // bind.
                                    string searchString = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.Value, typeof(PenPropertyEnum));
                                    foreach (StringPairEx pair in template.SourceDestinyPairs)
                                    {
                                        if (pair.First == searchString)
                                        {
                                            propertyName = pair.Second;
                                            break;
                                        }
                                    }

                                    // If the template has no pair for the pen value property,
                                    // propertyName stays empty and nothing is added, with no
                                    // message.
                                    if (!string.IsNullOrEmpty(propertyName))
                                    {
                                        // Binders are created for the attribute named by the
                                        // template, and each pen is added using the template and
                                        // that attribute name.
                                        ObjectBinderExtendedProperties[] binders = f.CreateBindersByAttribute(objectCollection, mnemoscheme.Context,
                                                                                                               new Type[] { typeof(AttributeBinder) }, propertyName);
                                        if (binders.Length > 0)
                                        {
                                            foreach (var binder in binders)
                                                if (binder.Binder.Locator is AttributeDescriptorLocator)
                                                    EditPensHelper.AddPenToTrendByTemplate(t, binder.Binder, template, propertyName);
                                        }
                                        else
                                        {
                                            // Shown when the template's attribute matched no
                                            // binders for the dropped tags.
                                            MessageBox.Show(Strings.TemplatesNothingBindings,
                                                            "", MessageBoxButtons.OK,
                                                            MessageBoxIcon.Exclamation);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public void AfterDoDragdrop(IList<Ralvatix.GraphicEngine.Primitive> primitives)
        {

        }

        #endregion

        /// <summary>
        /// Converts a name that is not a valid identifier, then makes it unique among the script
        /// names of arguments already on the holder, here the target mnemoscheme.
        /// </summary>
        private static string PrepareNameForScript(string name, IArgumentHolder argumentHolder)
        {
            if (!StringUtilities.IsValidNameForIdentifier(name))
                name = StringUtilities.ConvertNameToIdentifier(name);
            name = ArrayUtilities.CreateUniqueName(argumentHolder.ArgumentEngine.Arguments.QueryNamesForScripts(), name);
            return name;
        }
    }
}
