/*
 * Copies or moves a measuring channel onto a measuring point node in the 80020 exporter editor,
 * and pastes a measuring point straight onto a consumer node. The copy action appends a clone of
 * the channel unless the point already holds a channel with an equal Locator and the same
 * HistoryGroupName. The move action reuses the copy and deletes the source only when the copy was
 * actually added.
 */
using System;
using System.Linq;
using Ralvatix.ObjectModel.Exporters.Resources;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020.Design
{
    internal class MeasuringChannelCopyCustomAction: CustomActionBase
    {
        public MeasuringChannelCopyCustomAction()
        {
            ChildType = typeof(MeasuringChannel);
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);
            var point = (Exporter80020Editor.MeasuringPointNode)parent;
            var channel = (MeasuringChannel)child;
            // Locators are compared with object.Equals, which also counts two null locators as
            // equal.
            if (point.Channels.Any(chnl => Equals(chnl.Locator, channel.Locator) &&
                                chnl.HistoryGroupName == channel.HistoryGroupName)) return;
            point.Channels.Add((MeasuringChannel)channel.Clone());
        }
    }

    internal sealed class MeasuringChannelMoveCustomAction: MeasuringChannelCopyCustomAction
    {
        public override void DoAction(object parent, object child, string newName)
        {
            // A move is a copy followed by deleting the source; the source is kept when
            // the copy was skipped as a duplicate.
            var point = (Exporter80020Editor.MeasuringPointNode)parent;
            // Channels is counted with LINQ before and after the copy; an unchanged count is the
            // only sign that the duplicate check skipped it.
            var countBefore = point.Channels.Count();
            base.DoAction(parent, child, newName);
            if (point.Channels.Count() == countBefore) return;
            ((MeasuringChannel) child).Delete();
        }
    }
    
    internal sealed class MeasuringPointToConsumerPasteAction : CustomActionBase
    {
        public MeasuringPointToConsumerPasteAction()
        {
            ChildType = typeof(MeasuringPoint);
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);
            var consumer = (Exporter80020Editor.ConsumerNode)parent;
            // Unlike MeasuringPointToMeasuringPointPasteAction, the target here is the consumer
            // node itself, so no climb through Parent is needed.
            var point = (MeasuringPoint)((ICloneable)child).Clone();
            point.Name = NameGenerator.GetUniqueName(point.Name, Strings.ExporterNewMeasuringPoint,
                                                     consumer.MeasuringPoints.Select(p => p.Name).ToList());
            consumer.MeasuringPoints.Add(point);
        }
    }
}
