using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Tools.ViewControllers
{
    /// <summary>
    /// Defines the basic unit for UI representation of a model item.
    /// </summary>
    public class ViewController : IDisposable, ICloneable, INamed
    {
        /// <summary>
        /// Predefined <see cref="Verb" /> identifier.
        /// </summary>
        public static readonly Guid DeleteVerbId = new Guid("{D9AE7431-E218-49E3-8608-AEBF791B00A3}");

        /// <summary>
        /// Predefined <see cref="Verb" /> identifier.
        /// </summary>
        public static readonly Guid RefreshVerbId = new Guid("{482301CE-C0BC-4972-96EC-F61D1AAEEF78}");

        /// <summary>
        /// Predefined <see cref="Verb" /> identifier.
        /// </summary>
        public static readonly Guid HelpVerbId = new Guid("{AF862754-D418-4b1a-879D-6BE2CC36DC5C}");
        /// <summary>
        /// Predefined <see cref="Verb" /> identifier.
        /// </summary>
        public static readonly Guid CopyToBufferVerbId = new Guid("{49D33388-8AE6-4be9-9061-EC893C4008DE}");

        /// <summary>
        /// Predefined <see cref="Verb" /> identifier.
        /// </summary>
        public static readonly Guid VerifyVerbId = new Guid("{B1203FCE-C4A1-4aaf-8F52-E3E73BE08EE6}");

        /// <summary>
        /// Clones made by MemberwiseClone keep these references. Every controller cloned from one
        /// prototype therefore shares the same three lists.
        /// </summary>
        private readonly ArrayList m_newCommandVerbs = new ArrayList();
        private readonly ArrayList m_tasksCommandVerbs = new ArrayList();
        private readonly ArrayList m_viewCommandVerbs = new ArrayList();
        private object m_modelItem;
        /// <summary>
        /// This is assigned only in GetViewController, which fills it from every extension group
        /// matching the model item type.
        /// </summary>
        private List<ViewControllerExtension> m_extensions;
        private object m_context;
        /// <summary>
        /// Index into SmallImageList. The default 0 is the icon added by the static constructor.
        /// </summary>
        private int m_defaultSmallIconIndex;

        /// <summary>
        /// Keys are model item types. A lookup resolves a model item's type to the closest
        /// registered key through TypeUtilities.
        /// </summary>
        private static readonly IDictionary s_modelItemTypeToViewControllerPrototypeMap = new Hashtable();
        private static readonly IDictionary s_modelItemTypeToViewControllerExtensionMap = new Hashtable();
        private static readonly IDictionary s_modelItemTypeToObjectProvider = new Hashtable();
        /// <summary>
        /// This field initializer runs before the static constructor body. GetViewController falls
        /// back to this plain instance when no prototype matches.
        /// </summary>
        private static readonly ViewController s_baseViewControllerPrototype = new ViewController();
        private static readonly ImageList s_smallImageList = new ImageList();

        private static readonly Verb s_deleteVerb;
        private static readonly Verb s_refreshVerb;
        private static readonly Verb s_helpVerb;
        private static readonly Verb s_verifyVerb;
        private static readonly Verb s_copyToBufferVerb;

        static ViewController()
        {
            s_deleteVerb = new Verb(DeleteVerbId, Strings.Delete, Strings.Delete_description,
              LR.GetIcon("Delete.ico"));
            s_refreshVerb = new Verb(RefreshVerbId, Strings.Refresh, Strings.Refresh_description,
              LR.GetIcon("Refresh.ico"));
			s_helpVerb = new Verb(HelpVerbId, Strings.Help , Strings.Help_description, LR.GetIcon("Help.ico"));
            s_verifyVerb = new Verb(VerifyVerbId, Strings.Verify , Strings.Verify_desc, LR.GetIcon("Verify.ico"));
            // The copy-to-buffer verb has no text and no icon.
            s_copyToBufferVerb = new Verb(CopyToBufferVerbId , "", "", null);

            // These three settings come before the first icon is added because changing ImageSize
            // or ColorDepth on a populated ImageList clears its images.
            s_smallImageList.ColorDepth = ColorDepth.Depth32Bit;
            s_smallImageList.ImageSize = new Size(16, 16);
            s_smallImageList.TransparentColor = Color.Transparent;
            // This is the first icon added to the list, so it gets index 0, which is also the
            // default of m_defaultSmallIconIndex. Controllers that never set DefaultSmallIconIndex
            // show it. If the resource is absent, nothing is added and -1 is ignored.
            RegisterSmallIcon(Assembly.GetExecutingAssembly(), "Ralvatix.Tools.Resources.Icons.Paper.ico");
        }

        /// <summary>
        /// Determines whether two specified view controllers have the same source.
        /// </summary>
        /// <param name="left">The first item for comparison.</param>
        /// <param name="right">The second item for comparison.</param>
        /// <returns>True if the items are the same; otherwise false.</returns>
        public static bool operator ==(ViewController left, ViewController right)
        {
            // This is the two-argument object.Equals, so a null operand is detected without
            // calling back into this operator or the virtual Equals.
            if (Equals(left, null))
            {
                return Equals(right, null);
            }
            return left.Equals(right);
        }

        /// <summary>
        /// Determines whether two specified view controllers have different sources.
        /// </summary>
        /// <param name="left">The first item for comparison.</param>
        /// <param name="right">The second item for comparison.</param>
        /// <returns>True if the items are different; otherwise false.</returns>
        public static bool operator !=(ViewController left, ViewController right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Gets or sets the localized name of the item.
        /// </summary>
        public virtual string Name
        {
            // The base class has no name and refuses renaming. Derived classes override both
            // accessors to support it.
            get { return string.Empty; }
            set { throw new InvalidOperationException(Strings.NotSupportedReadOnly); }
        }

        /// <summary>
        /// Gets the full name of the item.
        /// </summary>
        public virtual string FullName
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets a value indicating whether the name should be visible.
        /// </summary>
        public bool IsVisibleName
        {
            // Unlike the neighbouring members this is not virtual, so every controller reports a
            // visible name.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the name is editable.
        /// </summary>
        public virtual bool IsNameEditable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the model item.
        /// </summary>
        public object ModelItem
        {
            get { return m_modelItem; }
        }

        /// <summary>
        /// Gets the model item's owner.
        /// </summary>
        public virtual object ModelItemOwner
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets a viewcontroller's context object.
        /// Please, don't check the type of the Context object you want to display. This type
        /// can be the innerclass. Always rely to TypeCatalog in such cases.
        /// </summary>
        public virtual object Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        /// <summary>
        /// Gets the small icon index.
        /// </summary>
        public virtual int SmallIconIndex
        {
            get { return m_defaultSmallIconIndex; }
        }

        /// <summary>
        /// Gets the view controller's default verb.
        /// </summary>
        public virtual Guid DefaultVerb
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Gets the Delete verb.
        /// </summary>
        public static Verb DeleteVerb
        {
            get { return s_deleteVerb; }
        }

        /// <summary>
        /// Gets the Refresh verb.
        /// </summary>
        public static Verb RefreshVerb
        {
            get { return s_refreshVerb; }
        }

        /// <summary>
        /// Gets the Help verb.
        /// </summary>
        public static Verb HelpVerb
        {
            get { return s_helpVerb; }
        }

        /// <summary>
        /// Gets the CopyToBuffer verb.
        /// </summary>
        public static Verb CopyToBufferVerb
        {
            get { return s_copyToBufferVerb; }
        }

        /// <summary>
        /// Gets the Verify verb.
        /// </summary>
        public static Verb VerifyVerb
        {
            get { return s_verifyVerb; }
        }

        /// <summary>
        /// Gets an <see cref="ImageList" /> that contains small icons.
        /// </summary>
        public static ImageList SmallImageList
        {
            get { return s_smallImageList; }
        }

        /// <summary>
        /// Gets or sets a small icon index to the default one.
        /// </summary>
        protected int DefaultSmallIconIndex
        {
            get { return m_defaultSmallIconIndex; }
            set { m_defaultSmallIconIndex = value; }
        }

        /// <summary>
        /// Gets the original new verbs.
        /// </summary>
        protected ArrayList OriginalNewCommandVerbs
        {
            get { return m_newCommandVerbs; }
        }

        /// <summary>
        /// Gets the original task verbs.
        /// </summary>
        protected ArrayList OriginalTasksCommandVerbs
        {
            get { return m_tasksCommandVerbs; }
        }

        /// <summary>
        /// Gets the original view verbs.
        /// </summary>
        protected ArrayList OriginalViewCommandVerbs
        {
            get { return m_viewCommandVerbs; }
        }

        /// <summary>
        /// Gets a value indicating whether the model item is read only.
        /// </summary>
        protected virtual bool IsModelItemReadOnly
        {
            get
            {
                // A model item counts as read-only only when it implements IReadOnlyState and
                // reports true. Any other item is writable.
                IReadOnlyState readonlyState = ModelItem as IReadOnlyState;
                if ((readonlyState != null) && readonlyState.IsReadOnly)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Defaults to the system log. Derived classes may route their tracing elsewhere.
        /// </summary>
        protected virtual TraceSource TraceSource { get { return Log.System; } }

        protected virtual string SaveQuestion { get { return string.Empty; } }

        /// <summary>
        /// Occurs when a small icon index is changed.
        /// </summary>
        public event EventHandler SmallIconIndexChanged;

        /// <summary>
        /// Determines whether a view controller's model item is the same as obtained from passed view controller's one.
        /// </summary>
        /// <param name="right">An object to compare.</param>
        /// <returns>True if a view controller's model item is the same as passed view controller's one; otherwise
        /// false.</returns>
        public bool Equals(ViewController right)
        {
            // Equality needs the exact same runtime class. The model item is then compared by
            // reference, since both fields are typed object, so distinct but equal model objects
            // give unequal controllers.
            if ((right == null) || (GetType() != right.GetType()))
            {
                return false;
            }
            return m_modelItem == right.m_modelItem;
        }

        /// <summary>
        /// Determines whether an object is the same as a view controller's model item.
        /// </summary>
        /// <param name="obj">An object to compare.</param>
        /// <returns>True if the objects are the same; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ViewController);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Controllers with the same model item instance return the same hash as that item.
            if (m_modelItem != null)
            {
                return m_modelItem.GetHashCode();
            }
            return base.GetHashCode();
        }

        /// <summary>
        /// Get child names for the given child view controller.
        /// </summary>
        /// <param name="childViewController">Child view controller.</param>
        /// <returns>A collection of child names</returns>
        public virtual StringCollection GetExistingChildNames(ViewController childViewController)
        {
            return new StringCollection();
        }

        /// <summary>
        /// Gets the objects for properties like SelectedObjects in management studio.
        /// </summary>
        /// <returns>objects for properties view</returns>
        public virtual object[] GetObjectsForProperties()
        {
            // Capacity 1 because the base update adds at most the model item.
            ArrayList updatedList = new ArrayList(1);

            UpdateObjectsForPropertiesList(updatedList);

            // Extensions run after the controller's own update, so they see and may change what it
            // added.
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                viewControllerExtension.UpdateObjectsForPropertiesList(this, updatedList);
            }

            return updatedList.ToArray();
        }

        /// <summary>
        /// Updates list of objects for properties
        /// </summary>
        /// <param name="objects">List of objects</param>
        protected virtual void UpdateObjectsForPropertiesList(IList objects)
        {
            if (ModelItem != null)
            {
                objects.Add(ModelItem);
            }
        }

        /// <summary>
        /// Determines whether the specified verb is enabled.
        /// </summary>
        /// <param name="verb">
        /// A <see cref="Verb" /> instance that represents a verb to check.
        /// </param>
        /// <returns>
        /// True if the verb is enabled; otherwise, false.
        /// </returns>
        public bool IsVerbEnabled(Verb verb)
        {
            if (verb == null)
            {
                throw new ArgumentNullException("verb", Strings.ArgumentNull);
            }
            // Any single extension can veto a verb, and it does so before the controller's own
            // rule is consulted.
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                if (!viewControllerExtension.IsVerbEnabled(this, verb))
                {
                    return false;
                }
            }
            return IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Determines whether the specified verb is enabled.
        /// </summary>
        /// <param name="verb">
        /// A <see cref="Verb" /> instance that represents a verb to check.
        /// </param>
        /// <returns>
        /// True if the verb is enabled; otherwise, false.
        /// </returns>
        protected virtual bool IsVerbEnabledImpl(Verb verb)
        {
            // The base class disables the four standard verbs, so a derived class must override
            // this to offer them. Copy-to-buffer and any other verb stay enabled.
            if ((verb.Id == DeleteVerbId) || (verb.Id == RefreshVerbId) || (verb.Id == HelpVerbId) ||
                (verb.Id == VerifyVerbId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Executes the specified verb.
        /// </summary>
        /// <param name="verbId">A verb's identifier.</param>
        public void DoVerb(Guid verbId)
        {
            // The first extension that returns true has handled the verb. Later extensions and
            // DoVerbImpl are then skipped. DoVerb does not check IsVerbEnabled.
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                if (viewControllerExtension.DoVerb(this, verbId))
                {
                    return;
                }
            }
            DoVerbImpl(verbId);
        }

        /// <summary>
        /// Executes the specified verb.
        /// </summary>
        /// <param name="verbId">A verb's identifier.</param>
        protected virtual void DoVerbImpl(Guid verbId)
        {
            // Any other id, CopyToBufferVerbId included, is ignored here.
            if (verbId == RefreshVerbId)
            {
                DoRefreshVerb();
            }
            else if (verbId == DeleteVerbId)
            {
                DoDeleteVerb();
            }
            else if (verbId == HelpVerbId)
            {
                DoHelpVerb();
            }
            else if (verbId == VerifyVerbId)
            {
                DoVerifyVerb();
            }
        }

        /// <summary>
        /// Gets the collection of new verbs.
        /// </summary>
        /// <returns>An array of the new verbs.</returns>
        public virtual Verb[] GetNewCommandVerbs()
        {
            List<Verb> result = new List<Verb>(m_newCommandVerbs.Count);
            // Only the controller's own verbs are filtered through IsVerbEnabled. Verbs the
            // extensions add afterwards are not.
            foreach (Verb verb in m_newCommandVerbs)
            {
                if (IsVerbEnabled(verb))
                {
                    result.Add(verb);
                }
            }
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                viewControllerExtension.UpdateNewCommandVerbs(this, result);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Gets the collection of task verbs.
        /// </summary>
        /// <returns>An array of the task verbs.</returns>
        public virtual Verb[] GetTasksCommandVerbs()
        {
            List<Verb> result = new List<Verb>(m_tasksCommandVerbs.Count);
            foreach (Verb verb in m_tasksCommandVerbs)
            {
                if (IsVerbEnabled(verb))
                {
                    result.Add(verb);
                }
            }
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                viewControllerExtension.UpdateTasksCommandVerbs(this, result);
            }
            return result.ToArray();
        }

        public virtual Verb[] GetExtentionsCommandVerbs()
        {
            // Only extensions contribute here. The controller's own task verbs are not included.
            var result = new List<Verb>(m_extensions.Count);
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                viewControllerExtension.UpdateTasksCommandVerbs(this, result, true);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the collection of view verbs.
        /// </summary>
        /// <returns>An array of the view verbs.</returns>
        public virtual Verb[] GetViewCommandVerbs()
        {
            List<Verb> result = new List<Verb>(m_viewCommandVerbs.Count);
            foreach (Verb verb in m_viewCommandVerbs)
            {
                if (IsVerbEnabled(verb))
                {
                    result.Add(verb);
                }
            }
            foreach (ViewControllerExtension viewControllerExtension in m_extensions)
            {
                viewControllerExtension.UpdateViewCommandVerbs(this, result);
            }
            return result.ToArray();
        }

        [Obsolete("Нужно использовать классы, производные от CustomActionBase")]
        public virtual void AddAsChild(ViewController item, string newName, DragDropEffects effects)
        {
        }

        /// <summary>
        /// Выполняет действие, регистрированное переданным на вход объектом item.
        /// </summary>
        /// <param name="item">Объект с зарегистрированным действием.</param>
        /// <param name="effects">Тип DragDrop.</param>
        /// <returns>True, если действие выполнено; false, если не было зарегистрированного действия, или оно не выполнено.</returns>
        public virtual bool DoRegisteredAction(object item, DragDropEffects effects)
        {
            // Passes a null new name through to the action.
            return DoRegisteredAction(item, effects, null);
        }

        /// <summary>
        /// Выполняет действие, регистрированное переданным на вход объектом item.
        /// </summary>
        /// <param name="item">Объект с зарегистрированным действием.</param>
        /// <param name="effects">Тип DragDrop.</param>
        /// <param name="newItemName">Новое (оригинальное) имя объекта.</param>
        /// <returns>True, если действие выполнено; false, если не было зарегистрированного действия, или оно не выполнено.</returns>
        public virtual bool DoRegisteredAction(object item, DragDropEffects effects, string newItemName)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item", Strings.ArgumentNull);
            }
            // Types are resolved through TypeProvider rather than GetType, so registrations are
            // matched against the provider's model types.
            CustomActionBase action = DragDropActions.GetRegisteredDragDropAction(
              TypeProvider.GetType(ModelItem),
              TypeProvider.GetType(item), effects);
            // All requested effect flags must be registered. For example, with Move (2) registered
            // and Copy|Move (3) requested, 2 & 3 = 2, which is not 3, so nothing runs and false is
            // returned.
            if ((action != null) &&
                (action.CheckAction(ModelItem, item)) &&
                ((DragDropActions.GetRegisteredDragDropEffects(
                      TypeProvider.GetType(ModelItem),
                      TypeProvider.GetType(item)) & effects) == effects))
            {
                action.DoAction(ModelItem, item, newItemName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the set of available drag and drop actions.
        /// Внимание! Не рекомендуется пользоваться этим методом для получения доступных действий.
        /// Для этого необходимо пользоваться свойством AvailableActions класса UiController.
        /// </summary>
        /// <param name="modelItem">A model item to check.</param>
        /// <returns>The drag and drop actions set.</returns>
        public virtual DragDropEffects GetAllowedDragDropEffectsTemplate(object modelItem)
        {
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
            }
            // A read-only target refuses every drop before the derived class is asked. This reads
            // IReadOnlyState directly, so an override of IsModelItemReadOnly does not change it.
            IReadOnlyState readonlyState = ModelItem as IReadOnlyState;
            if ((readonlyState != null) && readonlyState.IsReadOnly)
            {
                return DragDropEffects.None;
            }

            return GetAllowedDragDropEffects(modelItem);
        }

        protected virtual DragDropEffects GetAllowedDragDropEffects(object modelItem)
        {
            // By default no drop is allowed. Derived classes opt in.
            return DragDropEffects.None;
        }

        /// <summary>
        /// Creates a copy of the view controller.
        /// </summary>
        /// <returns>A copy of the view controller.</returns>
        protected virtual object CloneImpl()
        {
            // The copy is shallow. The model item, context, verb lists and extension list are the
            // same objects as in the source.
            ViewController result = (ViewController)MemberwiseClone();

            // Очистить SmallIconIndexChanged, а также NameChanged
            result.SmallIconIndexChanged = null;
            // Without this, handlers attached to the prototype would also be raised by every
            // clone.
            result.NameChanged = null;
            return result;
        }

        /// <summary>
        /// Initializes view controller.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Initializes viewcontroller's prototype.
        /// </summary>
        protected virtual void InitializePrototype()
        {
            // This runs once when a prototype is registered. The verify verb lands in the list
            // that all its clones share, and the base IsVerbEnabledImpl still filters it out.
            OriginalTasksCommandVerbs.Add(VerifyVerb);
        }

        /// <summary>
        /// Executes a delete verb.
        /// </summary>
        protected virtual void DoDeleteVerb()
        {
            // Because DoVerb does not check enablement, a delete sent to a controller that does
            // not override this throws.
            throw new InvalidOperationException(Strings.Item_cannot_remove);
        }

        /// <summary>
        /// Executes a refresh verb.
        /// </summary>
        protected virtual void DoRefreshVerb()
        {
        }

        /// <summary>
        /// Executes a help verb.
        /// </summary>
        protected virtual void DoHelpVerb()
        {
        }

        /// <summary>
        /// Executes a verify verb.
        /// </summary>
        protected virtual void DoVerifyVerb()
        {
        }

        /// <summary>
        /// Gets registered drag and drop effects.
        /// </summary>
        /// <param name="modelItem">A model item.</param>
        /// <returns>Drag and drop effects.</returns>
        public DragDropEffects GetRegisteredDragDropEffects(object modelItem)
        {
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
            }
            DragDropEffects result = DragDropEffects.None;
            // Unlike DoRegisteredAction, the lookup takes no requested effects. The result is
            // every registered effect, or None when there is no action or CheckAction fails.
            CustomActionBase action = DragDropActions.GetRegisteredDragDropAction(TypeProvider.GetType(ModelItem),
              TypeProvider.GetType(modelItem));
            if ((action != null) && (action.CheckAction(ModelItem, modelItem)))
            {
                result |= DragDropActions.GetRegisteredDragDropEffects(
                  TypeProvider.GetType(ModelItem), TypeProvider.GetType(modelItem));
            }
            return result;
        }

        /// <summary>
        /// Registers view controller's prototype.
        /// </summary>
        /// <param name="modelItemType">Model type item.</param>
        /// <param name="prototype">A prototype.</param>        
        public static void RegisterPrototype(Type modelItemType, ViewController prototype)
        {
            if (modelItemType == null)
            {
                throw new ArgumentNullException("modelItemType", Strings.ArgumentNull);
            }
            if (prototype == null)
            {
                throw new ArgumentNullException("prototype", Strings.ArgumentNull);
            }
            // A prototype is skipped when one of the same runtime class is already mapped under
            // any model item type. InitializePrototype therefore runs at most once per prototype
            // class through this method.
            bool isRegistred = false;
            foreach (ViewController vc in s_modelItemTypeToViewControllerPrototypeMap.Values)
            {
                if (vc.GetType() == prototype.GetType())
                {
                    isRegistred = true;
                    break;
                }
            }
            if (!isRegistred)
            {
                s_modelItemTypeToViewControllerPrototypeMap[modelItemType] = prototype;
                prototype.InitializePrototype();
            }
        }

        /// <summary>
        /// Registers view controller's extension.
        /// </summary>
        /// <param name="modelItemType">Model type item.</param>
        /// <param name="extension">Extension.</param>        
        public static void RegisterExtension(Type modelItemType, ViewControllerExtension extension)
        {
            // Repeated calls append to the type's list. The same extension registered twice is
            // added, and later run, twice.
            IList extentions = (IList)s_modelItemTypeToViewControllerExtensionMap[modelItemType];
            if (extentions == null)
            {
                extentions = new ArrayList(1);
            }
            extentions.Add(extension);
            s_modelItemTypeToViewControllerExtensionMap[modelItemType] = extentions;
        }

        /// <summary>
        /// Registers a type provider.
        /// </summary>
        /// <param name="modelItemType">A model item type.</param>
        /// <param name="provider">A type provider.</param>
        public static void RegisterTypeProvider(Type modelItemType, TypeProvider provider)
        {
            TypeProvider.RegisterTypeProvider(modelItemType, provider);
        }

        /// <summary>
        /// Registers a model item provider.
        /// </summary>
        /// <param name="modelItemType">A model item type.</param>
        /// <param name="provider">A provider.</param>
        public static void RegisterModelItemProvider(Type modelItemType, IObjectProvider provider)
        {
            if (modelItemType == null)
            {
                throw new ArgumentNullException("modelItemType", Strings.ArgumentNull);
            }
            if (provider == null)
            {
                throw new ArgumentNullException("provider", Strings.ArgumentNull);
            }
            s_modelItemTypeToObjectProvider[modelItemType] = provider;
        }

        /// <summary>
        /// Gets the model item's provider.
        /// </summary>
        /// <param name="modelItem">A model item.</param>
        /// <returns>The model item's provider</returns>
        public static IObjectProvider GetModelItemProvider(object modelItem)
        {
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
            }
            // This lookup uses the raw runtime type, not the TypeProvider-resolved type that
            // GetViewController uses for prototypes.
            DictionaryEntry entry = TypeUtilities.FindAppropriateTypeInMap(modelItem.GetType(),
              s_modelItemTypeToObjectProvider);
            IObjectProvider provider = (IObjectProvider)entry.Value;
            // A provider found under a different key is also stored under the exact runtime type.
            if (entry.Key != modelItem.GetType())
            {
                RegisterModelItemProvider(modelItem.GetType(), provider);
            }
            return provider;
        }

        /// <summary>
        /// Returns a view controller for the specified model item.
        /// </summary>
        /// <param name="modelItem">A model item.</param>
        /// <returns>The view controller.</returns>        
        public static ViewController GetViewController(object modelItem)
        {
            if (modelItem == null)
            {
                throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
            }
            // A type provider can substitute the type used to find the prototype and extensions.
            TypeProvider typeProvider = TypeProvider.GetTypeProvider(modelItem);
            Type modelItemType = modelItem.GetType();
            if (typeProvider != null)
            {
                modelItemType = typeProvider.GetModelItemType(modelItem);
            }
            DictionaryEntry entry = TypeUtilities.FindAppropriateTypeInMap(
              modelItemType,
              s_modelItemTypeToViewControllerPrototypeMap);
            ViewController prototype = (ViewController)entry.Value;
            // Model types with no matching prototype get the base controller.
            if (prototype == null)
            {
                prototype = s_baseViewControllerPrototype;
                RegisterPrototype(modelItemType, prototype);
            }
            // Records the prototype under the resolved type as well, subject to
            // RegisterPrototype's one-per-class rule.
            if (entry.Key != modelItemType)
            {
                RegisterPrototype(modelItemType, prototype);
            }
            // Every call returns a new clone, never the registered prototype.
            ViewController result = (ViewController)prototype.Clone();
            IObjectProvider provider = GetModelItemProvider(modelItem);
            if (provider != null)
            {
                // The provider can substitute the object the controller wraps. Equality and
                // hashing then use the substituted object.
                result.m_modelItem = provider.GetObject(modelItem);
            }
            else
            {
                result.m_modelItem = modelItem;
            }
            IDictionary extentions = TypeUtilities.FindAppropriateTypesInMap(
              modelItemType,
              s_modelItemTypeToViewControllerExtensionMap);
            result.m_extensions = new List<ViewControllerExtension>();
            foreach (IList extentionGroup in extentions.Values)
            {
                foreach (ViewControllerExtension extention in extentionGroup)
                {
                    result.m_extensions.Add(extention);
                }
            }
            // Initialize runs last, after the model item and extensions are set, so overrides can
            // rely on both.
            result.Initialize();
            return result;
        }

        /// <summary>
        /// Registers a small icon for the specified item.
        /// </summary>
        /// <param name="itemToRegister">An icon instance.</param>
        /// <returns>The item's small icon index.</returns>
        protected static int RegisterSmallIcon(Icon itemToRegister)
        {
            // Each call appends, so the same icon registered twice takes two indices.
            s_smallImageList.Images.Add(itemToRegister);
            // The new icon's index is its position in the list.
            return s_smallImageList.Images.Count - 1;
        }

        /// <summary>
        /// Registers a small icon for the specified item.
        /// </summary>
        /// <param name="executingAssembly">An executing assembly.</param>
        /// <param name="itemToRegister">An item to register.</param>
        /// <returns>The item's small icon index.</returns>
        protected static int RegisterSmallIcon(Assembly executingAssembly, string itemToRegister)
        {
            if (executingAssembly == null)
            {
                throw new ArgumentNullException("executingAssembly", Strings.ArgumentNull);
            }
            // The name is the full manifest resource name. When it is not found, -1 is returned
            // and nothing is added.
            using (Stream stream = executingAssembly.GetManifestResourceStream(itemToRegister))
            {
                if (stream != null)
                {
                    using (Icon icon = new Icon(stream))
                    {
                        return RegisterSmallIcon(icon);
                    }
                }
            }
            return -1;
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Creates a copy of the view controller.
        /// </summary>
        /// <returns>A copy of the view controller.</returns>
        public object Clone()
        {
            return CloneImpl();
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Frees, releases, or resets unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion

        #region Raisers

        protected virtual void OnSmallIconIndexChanged()
        {
            if (SmallIconIndexChanged != null)
            {
                SmallIconIndexChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when a name is changed
        /// </summary>
        public event PropertyChangedEventHandler NameChanged;

        /// <summary>
        /// Raises NameChanged event
        /// </summary>   
        /// <param name="oldName">Old name</param>
        protected virtual void OnNameChanged(string oldName)
        {
            if (NameChanged != null)
            {
                NameChanged(this, new NameChangedEventArgs("Name", oldName));
            }
        }

        #endregion
    }
}
