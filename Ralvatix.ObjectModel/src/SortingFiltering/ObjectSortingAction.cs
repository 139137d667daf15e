/*
 * Sort configuration for tagged-object tree nodes. ObjectSortingAction maps each of the three
 * column keys to its own sort action, which callers look up through GetActionByPropertyName. The
 * "LibraryLink" key maps to ObjectLibraryLinkSortingAction, a chain of three steps. It compares
 * saved hint path text first, then whether a locator exists, then whether the locator is valid,
 * and each later step decides only when the earlier ones tie. The pager control shows the three
 * steps' controls together. Clones replace the sub-actions with copies, so a clone's settings
 * change apart from the original's.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;


namespace Ralvatix.ObjectModel.SortingFiltering
{
    [Serializable]
    public class ObjectSortingAction : SortingAction
    {
        /// <summary>
        /// Each field answers to one column key, and that key must match the key registered by
        /// ObjectDescriptor.
        /// </summary>
        private ObjectNameSortingAction _nameSorting;
        private ObjectFullNameSortingAction _fullNameSorting;
        private ObjectLibraryLinkSortingAction _libraryLinkSortingAction;

        /// <summary>
        /// Each sub-action is given the property name it answers to, which GetActionByPropertyName
        /// compares against.
        /// </summary>
        public ObjectSortingAction()
        {
           
            _nameSorting = new ObjectNameSortingAction();
            _nameSorting.PropertyName = "Name";

            _fullNameSorting = new ObjectFullNameSortingAction();
            _fullNameSorting.PropertyName = "FullName";

            _libraryLinkSortingAction = new ObjectLibraryLinkSortingAction();
            _libraryLinkSortingAction.PropertyName = "LibraryLink";
        }

        #region IComparerSelect Members


        /// <summary>
        /// Names are matched exactly and case-sensitively. An unknown name returns null, so that
        /// column gets no sort action.
        /// </summary>
        public override ActionBase GetActionByPropertyName(string name)
        {
            if (_nameSorting.PropertyName == name) return _nameSorting;
            if (_fullNameSorting.PropertyName == name) return _fullNameSorting;
            if (_libraryLinkSortingAction.PropertyName == name)  return _libraryLinkSortingAction;

            return null;
        }
        #endregion


        #region ICloneable Members

        public override object Clone()
        {
            // The clone is built by the constructor, so only the three sub-actions assigned here
            // carry state over from this instance.
            ObjectSortingAction clone = new ObjectSortingAction();
            clone._nameSorting = (ObjectNameSortingAction)_nameSorting.Clone();
            clone._fullNameSorting = (ObjectFullNameSortingAction)_fullNameSorting.Clone();
            clone._libraryLinkSortingAction = (ObjectLibraryLinkSortingAction)_libraryLinkSortingAction.Clone();
            return clone;
        }
        #endregion
    }

    [Serializable]
    public class ObjectLibraryLinkSortingAction : ActionBase
    {
        /// <summary>
        /// The three steps are created when the instance is created, and each keeps its own Enable
        /// flag and direction.
        /// </summary>
        private ObjectLibrarySortingAction _librarianSortingAction = new ObjectLibrarySortingAction();
        private ObjectLibraryLinkTextSortingAction _libraryLinkSortingAction = new ObjectLibraryLinkTextSortingAction();
        private ObjectLinkIsValidSortingAction _libraryLinkValiditySortingAction = new ObjectLinkIsValidSortingAction();

        public override string ActionName
        {
            get { return Strings.ObjectLinkLibrarySortingActionName; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Ralvatix.ObjectModel.Resources.LR.GetIcon("LibraryPart.ico"); }
        }


        public override void Configure(IServiceProvider serviceProvider)
        {
            // A null provider skips the base configuration.
            if (serviceProvider == null) return;

            base.Configure(serviceProvider);
        }


        public override System.Windows.Forms.Control CreateControl()
        {
            // The pages are added in the same order as the steps in Compare: path, locator
            // presence, validity.
            PagerControl tabControl = new PagerControl();
            tabControl.AddControl(_libraryLinkSortingAction.CreateControl());
            tabControl.AddControl(_librarianSortingAction.CreateControl());
            tabControl.AddControl(_libraryLinkValiditySortingAction.CreateControl());

            return tabControl;
        }

        /// <summary>
        /// Example: both nodes have locators with the same saved path, so the first step returns 0;
        /// the second step ties because both have locators; the validity step then decides.
        /// </summary>
        public override int Compare(object x, object y)
        {
            int result = 0;

            // A disabled step returns 0, which passes the decision on to the next step.
            result = _libraryLinkSortingAction.Compare(x, y);
            if (result != 0) return result;

            // When the path step is enabled, it already separates nodes with and without a
            // locator, so this step decides only when the path step is disabled or both paths are
            // equal.
            result = _librarianSortingAction.Compare(x, y);
            if (result != 0) return result;


            result = _libraryLinkValiditySortingAction.Compare(x, y);

            return result;
        }

        public override object Clone()
        {
            // Each sub-action field is replaced with its own clone, so the clone and the original
            // do not share steps.
            ObjectLibraryLinkSortingAction clone = (ObjectLibraryLinkSortingAction)base.Clone();
            clone._librarianSortingAction = (ObjectLibrarySortingAction)_librarianSortingAction.Clone();
            clone._libraryLinkSortingAction = (ObjectLibraryLinkTextSortingAction)_libraryLinkSortingAction.Clone();
            clone._libraryLinkValiditySortingAction = (ObjectLinkIsValidSortingAction)_libraryLinkValiditySortingAction.Clone();

            return clone;
        }
    }


    /// <summary>
    /// Sort step that groups tagged-object nodes by whether their library link is valid, with
    /// SortForIsValid (exposed as Checked) choosing the direction.
    /// </summary>
    [Serializable]
    public class ObjectLinkIsValidSortingAction : ActionBase, ICheckedWithActionState, ICloneable
    {
        #region Действия с обновлениями связей

        public override System.Windows.Forms.Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.LinkIsValidSortingName,
                Strings.BindIsValid, Strings.BinIsNotValid);
        }

        /// <summary>
        /// Сортировка регистра
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override int Compare(object x, object y)
        {
            // When disabled, every pair compares equal.
            if (Enable == false) return 0;

            TaggedObjectHolderTreeNode descriptorX = x as TaggedObjectHolderTreeNode;
            TaggedObjectHolderTreeNode descriptorY = y as TaggedObjectHolderTreeNode;

            // Both arguments must be TaggedObjectHolderTreeNode instances for these casts and
            // member accesses.
            TaggedObject objectX = (TaggedObject)descriptorX.StoredObject;
            TaggedObject objectY = (TaggedObject)descriptorY.StoredObject;


            bool isValidX = IsValidLink(objectX);
            bool isValidY = IsValidLink(objectY);

            int compareResult = 0;

            if (isValidX && isValidY) compareResult = 0;
            if (isValidX == false && isValidY == false) compareResult = 0;
            // Example: X is valid and Y is not, so the result is 1 and valid links sort after
            // invalid ones; with SortForIsValid false the result becomes -1.
            if (isValidX == true && isValidY == false) compareResult = 1;
            if (isValidX == false && isValidY == true) compareResult = -1;


            if (SortForIsValid == true) return compareResult;
            else return -compareResult;
        }

        /// <summary>
        /// A null object or a missing locator counts as invalid without calling CheckValid.
        /// </summary>
        public bool IsValidLink(TaggedObject objectDescriptor)
        {
            if (objectDescriptor == null) return false;
            if (objectDescriptor.LibraryPartLocator == null) return false;

            return objectDescriptor.LibraryPartLocator.CheckValid(null);
        }
        #endregion

        /// <summary>
        /// Сортировать, если указано true
        /// </summary>
        public bool SortForIsValid { get; set; }
        #region IChecked Members

        public bool Checked
        {
            get { return SortForIsValid; }
            set { SortForIsValid = value; }
        }
        #endregion



        #region ICloneable Members

        /// <summary>
        /// Функция для корректного копирования
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            ObjectLinkIsValidSortingAction clone = (ObjectLinkIsValidSortingAction)base.Clone();
            // After base.Clone, SortForIsValid is copied onto the clone.
            clone.SortForIsValid = SortForIsValid;
            
            return clone;
        }
        #endregion
    }


    /// <summary>
    /// Cортировка по ссылке на библиотечную часть.
    /// </summary>
    [Serializable]
    public class ObjectLibraryLinkTextSortingAction : TextSortingAction, ICheckedWithActionState
    {
        #region Действия с путями к информационной модели библиотеки

        public override System.Windows.Forms.Control CreateControl()
        {
            return new ActionEnabledCheckedControl(this, Strings.LinkPathSortingName,
                Strings.SortingFromAToZ, Strings.SortingFromZToA);
        }

        /// <summary>
        /// По указанному типу сортируется объект при "строковом" представлении
        /// сортировки
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public override int Compare(object x, object y)
        {
            TaggedObjectHolderTreeNode descriptorX = x as TaggedObjectHolderTreeNode;
            TaggedObjectHolderTreeNode descriptorY = y as TaggedObjectHolderTreeNode;

            int result;

            // A disabled step returns 0 for every pair.
            if (Enable == false) return 0;

            //Если обьекты null, то не имеют смысла сравнения.
            if (descriptorX == null && descriptorY == null) return 0;
            if (descriptorX == null) return -1;
            if (descriptorY == null) return 1;

            TaggedObject objectX = (TaggedObject)descriptorX.StoredObject;
            TaggedObject objectY = (TaggedObject)descriptorY.StoredObject;

            //Если не установлена библиотечная ссылка - у нас нет о ней информации.
            if (objectX.LibraryPartLocator == null && objectY.LibraryPartLocator == null) return 0;
            if (objectX.LibraryPartLocator == null) return -1;
            if (objectY.LibraryPartLocator == null) return 1;


           
            // The sort uses the locator's SavedHintPath property, while the grid cell shows the
            // result of GetHintPath.
            result = base.Compare(objectX.LibraryPartLocator.SavedHintPath, objectY.LibraryPartLocator.SavedHintPath);

            return result;
        }
        #endregion
    }
}
