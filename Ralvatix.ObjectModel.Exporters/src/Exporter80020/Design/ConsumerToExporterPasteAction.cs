/*
 * Paste and drop actions for the 80020 exporter's editor tree: each one casts the target node,
 * climbs to the node that owns the right collection, and appends a new item there. Consumers
 * pasted on an exporter, a consumer or a measuring point all end up in the exporter node's
 * Consumers list by way of ConsumerToExporterPasteAction. Measuring points pasted on a point go to
 * that point's consumer. Pasted items are clones, renamed through NameGenerator against the names
 * of their future siblings. Dropping bound objects on a consumer turns each usable binder into a
 * measuring channel, and wraps each channel in a new measuring point.
 */
#region Using

using System;
using System.Linq;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

#endregion

namespace Ralvatix.ObjectModel.Exporters.Exporter80020.Design
{
    internal class ConsumerToExporterPasteAction : CustomActionBase
    {
        public ConsumerToExporterPasteAction()
        {
            // ChildType is set only here; the two subclasses inherit it through this constructor,
            // so they also accept Consumer children.
            ChildType = typeof(Consumer);
        }

        public override void DoAction(object parent, object child, string newName)
        {
            // The base action runs before any cast; if the parent is not an Exporter80020Node, the
            // cast below then throws an InvalidCastException.
            base.DoAction(parent, child, newName);
            var exporter80020Node = (Exporter80020Editor.Exporter80020Node)parent;
            var consumer = (Consumer)((ICloneable)child).Clone();
            // The clone's own name, the fallback Strings.ExporterNewConsumerName and the names
            // already in the exporter's Consumers list all go to NameGenerator.GetUniqueName, so
            // the pasted copy is checked only against its future siblings.
            consumer.Name = NameGenerator.GetUniqueName(consumer.Name, Strings.ExporterNewConsumerName,
                                                        exporter80020Node.Consumers.Select(cons => cons.Name).ToList());
            exporter80020Node.Consumers.Add(consumer);
        }
    }

    internal sealed class ConsumerToConsumerPasteAction : ConsumerToExporterPasteAction
    {
        public override void DoAction(object parent, object child, string newName)
        {
            // Pasting on a consumer is redirected to that consumer's parent exporter node, so the
            // copy becomes a sibling of the target, not a child of it.
            base.DoAction(((Exporter80020Editor.ConsumerNode) parent).Parent, child, newName);
        }
    }

    internal sealed class ConsumerToMeasuringPointPasteAction : ConsumerToExporterPasteAction
    {
        public override void DoAction(object parent, object child, string newName)
        {
            // Parent.Parent climbs from the measuring point to its consumer and then to the
            // exporter node.
            base.DoAction(((Exporter80020Editor.MeasuringPointNode)parent).Parent.Parent, child, newName);
        }
    }

    internal sealed class MeasuringPointToMeasuringPointPasteAction : CustomActionBase
    {
        public MeasuringPointToMeasuringPointPasteAction()
        {
            ChildType = typeof(MeasuringPoint);
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);
            // The target point is used only to find its consumer; the copy is added beside it in
            // that consumer's MeasuringPoints.
            var consumer = (Exporter80020Editor.ConsumerNode)((Exporter80020Editor.MeasuringPointNode)parent).Parent;
            var point = (MeasuringPoint)((ICloneable)child).Clone();
            point.Name = NameGenerator.GetUniqueName(point.Name, Strings.ExporterNewMeasuringPoint,
                                                     consumer.MeasuringPoints.Select(point_ => point_.Name).ToList());
            consumer.MeasuringPoints.Add(point);
        }
    }
    
    internal sealed class PenToConsumerDropAction : CustomActionBase
    {
        public PenToConsumerDropAction()
        {
            ChildType = typeof(IClipboardBoundObject);
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);
            var consumerNode = (Exporter80020Editor.ConsumerNode)parent;
            var exporter = ((Exporter80020Model) consumerNode.Parent.Tag).Owner;
            var collection =
                new ClipboardBoundObjectCollection(1) { child as IClipboardBoundObject };
            foreach (var binderFactory in ObjectBinderFactory.GetFactories(collection, exporter))
            {
                // A binder whose locator is not an AttributeDescriptorLocator yields null from
                // CreateChannel and is dropped here; each channel that remains gets its own new
                // point.
                foreach (MeasuringChannel channel in binderFactory.CreateBinders(collection, exporter).
                    Select(binder => CreateChannel(binder, exporter.HistoricalManager)).Where(channel => channel != null))
                    // Создаем канал
                {
                    // The name list is rebuilt on each pass, so points added earlier in the same
                    // drop are counted when the next unique name is chosen.
                    var point = new MeasuringPoint
                    {
                        Name =
                            NameGenerator.GetUniqueName(
                                Strings.ExporterNewMeasuringPoint,
                                consumerNode.MeasuringPoints.Select(p => p.Name).ToList())
                    };
                    point.MeasuringChannels.Add(channel);
                    consumerNode.MeasuringPoints.Add(point);
                }
            }
        }

        /// <summary>
        /// Only attribute-descriptor locators make a channel. For a HistorySourceLocator, the group
        /// name is looked up in the groups collection by its HistoryGroupId; any other locator gets
        /// the default group name.
        /// </summary>
        internal static MeasuringChannel CreateChannel(ObjectBinderExtendedProperties binder,
                                                      IHistoricalManager historicalManager)
        {
            var locator = binder.Binder.Locator as AttributeDescriptorLocator;
            if (locator == null) return null;
            var sourceLocator = locator;
            IHistorySettingsGroupCollection groups = historicalManager.HistorySettingsGroups;
            string groupName = sourceLocator is HistorySourceLocator
                                                        ? groups[((HistorySourceLocator) sourceLocator).
                                                                     HistoryGroupId].Name
                                                        : historicalManager.HistorySettingsGroups.
                                                              DefaultHistorySettingsGroupName;
            return new MeasuringChannel {Locator = sourceLocator, HistoryGroupName = groupName};
        }
    }
}
