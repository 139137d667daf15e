/*
 * Turns notifications taken from a clipboard or drag payload into binders, one for each browsable
 * property. GetNotificationsList unpacks a ClipboardBoundObjectCollection or IDataObject and keeps
 * Notification items whose preferred path type is supported in the context. Those items must also
 * be IProjectItemBoundObject, and the context must adjust to an object tree node. CreateBinders
 * builds a NotificationPropertyLocator and NotificationPropertyBinder per property and maps bool,
 * Int32 and string to their type codes, with every other type mapped to Object. IsValidBindTarget
 * accepts a target when at least one notification is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Binding
{
    internal sealed class NotificationBinderFactory:ObjectBinderFactory
    {
        public static List<PropertyDescriptor> GetNotificationProperties(Notification notification)
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            // Only properties marked browsable are returned, and Name and IsLibrary are dropped,
            // so neither can be bound.
            PropertyDescriptorCollection allProperties = TypeDescriptor.GetProperties(notification, new Attribute[] { new BrowsableAttribute(true) });
            if (allProperties.Count != 0)
            {
                foreach (PropertyDescriptor descriptor in allProperties)
                {
                    if (descriptor.Name == "Name"||
                        descriptor.Name == "IsLibrary")
                        continue;
                    properties.Add(descriptor);
                }
            }
            return properties;
        }
        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context, string valueAttibute)
        {
            // These binders carry no value attribute: the binders are the same.
            return CreateBinders(bindTarget, context);
        }

        public override ObjectBinderExtendedProperties[] CreateBinders(object bindTarget, object context)
        {
            IList<Notification> notificationsContainers = GetNotificationsList(bindTarget, context);
            // Capacity is the notification count, not the binder count; the list grows as
            // properties are added.
            List<ObjectBinderExtendedProperties> binders = new List<ObjectBinderExtendedProperties>(notificationsContainers.Count);

            foreach (Notification notification in notificationsContainers)
            {
                List<PropertyDescriptor> properties = GetNotificationProperties(notification);
                foreach (PropertyDescriptor property in properties)
                {
                    NotificationPropertyLocator locator = NotificationPropertyLocator.Load(notification,property.Name);
                    // Example: an int property maps to Int32, while a DateTime or enum property
                    // stays Object.
                    AttributeValue.TypeCode propertyType = AttributeValue.TypeCode.Object;
                    if (property.PropertyType == typeof(bool))
                    {
                        propertyType = AttributeValue.TypeCode.Boolean;
                    }
                    if (property.PropertyType == typeof(Int32))
                    {
                        propertyType = AttributeValue.TypeCode.Int32;
                    }
                    if (property.PropertyType == typeof(string))
                    {
                        propertyType = AttributeValue.TypeCode.String;
                    }
                    // Each binder gets its own ExchangeStrategy; the property's Type is stored as
                    // the value, and the property name is passed for both name arguments.
                    binders.Add(new ObjectBinderExtendedProperties(new NotificationPropertyBinder(locator, new ExchangeStrategy(), property.Name), propertyType, new AttributeValue(property.PropertyType), property.Name, property.Name));
                }
            }
            return binders.ToArray();
        }

        protected override bool IsValidBindTarget(object bindTarget, object context)
        {
            IList<Notification> notificationList = GetNotificationsList(bindTarget, context);
            // The list is never null here because GetNotificationsList always returns a new list,
            // so the result depends only on the count.
            return notificationList != null && notificationList.Count > 0;
        }
        private static IList<Notification> GetNotificationsList(object bindTarget, object context)
        {
            List<Notification> notificationList = new List<Notification>();
            // A ready collection is used directly; otherwise an IDataObject payload is unpacked,
            // and any other target yields an empty list.
            IList collection = bindTarget as ClipboardBoundObjectCollection;
            if (collection == null)
            {
                IDataObject dataObject = bindTarget as IDataObject;
                if (dataObject != null)
                {
                    collection = ClipboardBoundObjectFactory.Unpack(dataObject);
                }
            }
            if (collection != null)
            {
                // If the context cannot be adjusted to an object tree node, no notifications are
                // returned.
                ObjectTreeNode objTreeRoot = (ObjectTreeNode)Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, context);
                if (objTreeRoot != null)
                {
                    foreach (object item in collection)
                    {
                        // An item is kept only if it is both an IProjectItemBoundObject and a
                        // Notification.
                        if (item is IProjectItemBoundObject)
                        {
                            Notification propertyNotification = item as Notification;
                            // Notifications whose preferred path type is not supported in this
                            // context are skipped.
                            if (propertyNotification != null && NotificationLocator.IsPathTypeSupported(propertyNotification, context, NotificationLocator.GetPreferredPathType(propertyNotification, context)))
                            {
                                notificationList.Add(propertyNotification);
                            }
                        }
                    }
                }
            }
            return notificationList;
        }
    }
}
