/*
 * Builds one binder per schedule node found for a bind target and judges a target bindable only
 * when it yields at least one node. GetScheduleDescriptorList supplies the node list to both
 * CreateBinders and IsValidBindTarget. Each binder pairs a ScheduleLocator for its node with a new
 * ExchangeStrategy. It declares a DateTime value type and uses the node's name.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.ScheduleService.Trees;
using Ralvatix.ObjectModel.ScheduleServiceInterfaces.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using System.Collections;

namespace Ralvatix.ObjectModel.ScheduleService.Binding {

    internal sealed partial class ScheduleBinderFactory : ObjectBinderFactory {
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context) {
            IList nodeList = GetScheduleDescriptorList(bindTarget);
            var extProps = new List<ObjectBinderExtendedProperties>(nodeList.Count);
            // Every element is cast to ScheduleTreeNode by the foreach, so any other element type
            // throws InvalidCastException.
            foreach (ScheduleTreeNode node in nodeList) {
                var scheduleLocator = new ScheduleLocator(node);
				extProps.Add(new ObjectBinderExtendedProperties(
					new ScheduleBinder(scheduleLocator, new ExchangeStrategy()),
                    AttributeValue.TypeCode.DateTime,
					new AttributeValue(DateTime.UtcNow),
					node.Name,
					node.Name,
					true));
            }
            return extProps.ToArray();
        }

        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute) {
            throw new NotImplementedException();
        }

        protected override bool IsValidBindTarget(object bindTarget, object context) {
            IList scheduleDescriptorList = GetScheduleDescriptorList(bindTarget);
            // A null or empty list makes the target invalid.
            return scheduleDescriptorList != null && scheduleDescriptorList.Count > 0;
        }
    }
}
