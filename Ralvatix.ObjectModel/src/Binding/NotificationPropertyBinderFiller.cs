/*
 * Supports choosing a notification property for a binding at design time. GetListAttributes lists
 * a notification's properties by display name. CreateWrapper turns the chosen display name back
 * into the real property name, loads a locator into a binder builder and wraps that builder for
 * property editing. CreateBinder then builds the binder from the wrapper. The wrapper is kept in
 * SelectedObject between calls, so CreateWrapper must run before CreateBinder, and each
 * CreateWrapper call replaces the previous selection.
 */
namespace Ralvatix.ObjectModel.Binding
{
    using Ralvatix.ObjectModel.Binding.Design;
    using Ralvatix.ObjectModel.NotificationManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Collections.Generic;
    using Ralvatix.ObjectModel.Trees.Design;
    using System.Windows.Forms;
    using Ralvatix.ObjectModel.Resources;
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// Заполнялка .
    /// </summary>
    internal class NotificationPropertyBinderFiller : IProjectItemBinderFiller
    {
        #region Constructors

        /// <summary>
        /// Starts with no selection, so CreateBinder returns null until CreateWrapper has produced
        /// a wrapper.
        /// </summary>
        public NotificationPropertyBinderFiller()
        {
            HintPath = string.Empty;
            AdditionalProperty = false;
            ProjectItemBoundObjectName = string.Empty;
            SelectedObject = null;
        }

        #endregion

        #region Свойства

        public Type ObjectBinderType
        {
            get { return typeof(Notification); }
        }

        /// <summary>
        /// Путь до выбранного атрибута.
        /// </summary>
        public string HintPath { get; private set; }

        /// <summary>
        /// Only the constructor assigns this, so in this class it stays false.
        /// </summary>
        public bool AdditionalProperty { get; private set; }

        public string ProjectItemBoundObjectName { get; private set; }

        private object SelectedObject { get; set; }

        #endregion

        #region Методы

        #region Открытые методы

        /// <summary>
        /// The is test also accepts types derived from Notification.
        /// </summary>
        public bool CheckType(object node)
        {
            return node is Notification;
        }

        /// <summary>
        /// The attribute argument is a display name as listed by GetListAttributes; an item that is
        /// not a Notification yields null.
        /// </summary>
        public object CreateWrapper(object item, ObjectBinder binder,
            object context, string attribute, bool readOnly)
        {
            object returnValue = null;

            Notification notification = item as Notification;
            if (notification != null)
            {
                // The hint path is built before the locator, so there is text to show even when
                // loading the locator fails.
                HintPath = NotificationPropertyLocator.GetHintPathFromItem(notification, notification.Owner.Owner, attribute);
                NotificationPropertyBinderBuilder builder = new NotificationPropertyBinderBuilder(binder, GetRealName(notification.GetType(),attribute));
                try
                {
                    // Errors while resolving the preferred path type or loading the locator are
                    // caught, and their message replaces the hint path, so the selection shows why
                    // no binding is possible.
                    builder.Locator = NotificationPropertyLocator.Load(notification as INotification, GetRealName(notification.GetType(), attribute), context,
                        NotificationLocator.GetPreferredPathType(notification, context));
                }
                catch (Exception ex)
                {
                    HintPath = ex.Message;
                }

                // Without a locator no wrapper is made and null is returned.
                returnValue = builder.Locator == null ?
                    null : ObjectBinderBuilderCustomTypeDescriptorWrapper.Create(builder);
            }

            // Stored even when null, which clears an earlier selection so CreateBinder cannot
            // reuse it.
            SelectedObject = returnValue;
            return returnValue;
        }

        public string GetAttributeName(Locator binderLocator)
        {
            string attribute = string.Empty;

            var locator = binderLocator as NotificationPropertyLocator;
            if (locator != null)
            {
                attribute = GetDisplayName(locator.NotificationType, locator.PropertyName);
            }
            return attribute;
        }

        public ObjectBinder CreateBinder()
        {
            ObjectBinderBuilderCustomTypeDescriptorWrapper wrapper = SelectedObject as ObjectBinderBuilderCustomTypeDescriptorWrapper;
            if (wrapper != null)
            {
                ObjectBinderBuilder builder = wrapper.Unwrap as ObjectBinderBuilder;
                if (builder != null)
                {
                    // A binder is built only if the wrapper's currently chosen path type is
                    // supported; in every other case the method falls through to null.
                    if (wrapper.IsPathTypeSupported(wrapper.PathType))
                    {
                        return builder.Create();
                    }
                }
            }

            return null;
        }

        public List<object> GetListAttributes(object item)
        {
            List<object> returnValue = new List<object>();

            // Reset first, so an item that is not a Notification leaves an empty name and an empty
            // list.
            ProjectItemBoundObjectName = string.Empty;

            Notification notification = item as Notification;

            if (notification != null)
            {
                ProjectItemBoundObjectName = notification.Name;

                List<PropertyDescriptor> notificationProperties = NotificationBinderFactory.GetNotificationProperties(notification);

                foreach (PropertyDescriptor property in notificationProperties)
                {
                    // The display name serves as both the key and the shown text, which is why
                    // CreateWrapper converts it back with GetRealName.
                    string name = GetDisplayName(notification.GetType(), property.Name);
                    returnValue.Add(new AttributeSelectorControl.AttributeInfo(name, name, property.PropertyType.Name));
                }
            }
            return returnValue;
        }
        #endregion

        #region Закрытые вспомогательные методы

        /// <summary>
        /// Получает имя для отображения свойства.
        /// </summary>
        /// <param name="notificationType">Тип обрабатываемого оповещения.</param>
        /// <param name="name">Имя свойства.</param>
        /// <returns>Имя для отображения свойства.</returns>
        private static string GetDisplayName(Type notificationType, string name)
        {
            // Falls back to the given name when the type is null or has no public property by that
            // name. Only an LDisplayNameAttribute declared directly on the property is used, and
            // only the first one.
            var displayName = name;

            if (notificationType != null)
            {
                PropertyInfo propertyInfo = notificationType.GetProperty(name);
                if (propertyInfo != null)
                {
                    displayName = propertyInfo.Name;
                    object[] attributes = propertyInfo.GetCustomAttributes(typeof(Ralvatix.ObjectModel.Resources.LDisplayNameAttribute), false);
                    if (attributes.Length > 0)
                    {
                        Ralvatix.ObjectModel.Resources.LDisplayNameAttribute attribut = attributes[0] as Ralvatix.ObjectModel.Resources.LDisplayNameAttribute;
                        if (attribut != null)
                        {
                            displayName = attribut.DisplayName;
                        }
                    }
                }
            }

            return displayName;
        }

        /// <summary>
        /// Получает имя свойства по его имени для отображения.
        /// </summary>
        /// <param name="notificationType">Тип обрабатываемого оповещения.</param>
        /// <param name="displayName">Имя для отображения свойства.</param>
        /// <returns>Имя свойства.</returns>
        private static string GetRealName(Type notificationType, string displayName)
        {
            // Reverses GetDisplayName by a linear search over public properties, and the first
            // property whose display attribute equals the input wins. With no match the input is
            // returned unchanged, so a real property name without such an attribute maps to
            // itself. For example, for a property P whose display name is D, input D gives P, and
            // input P also gives P.
            var realName = displayName;

            if (notificationType != null)
            {
                PropertyInfo[] properties = notificationType.GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    object[] attributes = property.GetCustomAttributes(typeof(Ralvatix.ObjectModel.Resources.LDisplayNameAttribute), false);
                    if (attributes.Length > 0)
                    {
                        Ralvatix.ObjectModel.Resources.LDisplayNameAttribute attribut = attributes[0] as Ralvatix.ObjectModel.Resources.LDisplayNameAttribute;
                        if (attribut != null)
                        {
                            if (attribut.DisplayName == displayName)
                            {
                                realName = property.Name;
                                break;
                            }
                        }
                    }
                }
            }

            return realName;
        }

        #endregion

        #endregion
    }
}
