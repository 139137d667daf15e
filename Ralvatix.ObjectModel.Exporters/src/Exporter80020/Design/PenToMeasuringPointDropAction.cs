using System.Linq;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Exporters.Exporter80020.Design
{
    /// <summary>
    /// A pen dropped onto a measuring point adds one channel per attribute binding it gives, as
    /// PenToConsumerDropAction does for a consumer; a channel already on the point is not added again.
    /// </summary>
    internal sealed class PenToMeasuringPointDropAction : CustomActionBase
    {
        public PenToMeasuringPointDropAction()
        {
            ChildType = typeof(IClipboardBoundObject);
        }

        public override void DoAction(object parent, object child, string newName)
        {
            base.DoAction(parent, child, newName);
            var pointNode = (Exporter80020Editor.MeasuringPointNode)parent;
            // Parent.Parent goes from the measuring point up to the exporter node, whose Tag is the model.
            var exporter = ((Exporter80020Model)pointNode.Parent.Parent.Tag).Owner;
            var collection = new ClipboardBoundObjectCollection(1) { child as IClipboardBoundObject };
            foreach (var binderFactory in ObjectBinderFactory.GetFactories(collection, exporter))
            {
                foreach (MeasuringChannel channel in binderFactory.CreateBinders(collection, exporter).
                    Select(binder => PenToConsumerDropAction.CreateChannel(binder, exporter.HistoricalManager)).Where(channel => channel != null))
                {
                    if (!pointNode.Channels.Any(c => Equals(c.Locator, channel.Locator) && c.HistoryGroupName == channel.HistoryGroupName))
                        pointNode.Channels.Add(channel);
                }
            }
        }
    }
}
