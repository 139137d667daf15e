/*
 * Base for wizards that describe themselves through an icon, category, description, default flag,
 * default name and help topic, and that can reject a future parent node. A static registry groups
 * wizard instances under category strings: Register adds an instance, and GetWizards returns a
 * copy of one category's list. The icon set through either LoadIcon overload belongs to the wizard
 * and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Wizards
{
    public abstract class WizardBase : IDisposable
    {
        #region Member Data

        private Icon m_icon;
        /// <summary>
        /// Shared by every subclass; each category gets one list, created on the first Register
        /// call for that category.
        /// </summary>
        private static readonly Dictionary<string, List<WizardBase>> s_wizards =
            new Dictionary<string, List<WizardBase>> ();
        #endregion

        #region Methods

        public static void Register(string category, WizardBase wizard)
        {
            List<WizardBase> wizardList;
            // A null category makes the dictionary lookup throw ArgumentNullException.
            if (!s_wizards.TryGetValue (category, out wizardList))
            {
                wizardList = new List<WizardBase>();

                s_wizards [category] = wizardList;
            }

            // Duplicates are found with IndexOf, i.e. by Equals, so one instance can't be
            // registered twice in a category but can appear in several categories.
            if (wizardList.IndexOf (wizard) == -1)
            {
                wizardList.Add (wizard);
            }
            else
            {
                throw new ArgumentReusingException ("wizard", Strings.Wizard_already_registered);
            }
        }

        public static WizardBase[] GetWizards(string category)
        {
            List<WizardBase> wizardList;

            if (s_wizards.TryGetValue (category, out wizardList))
            {
                // ToArray returns a new array, so callers can't change the registry through it,
                // and later registrations don't appear in an array already returned.
                return wizardList.ToArray();
            }

            // An unknown category gives an empty array, never null.
            return new WizardBase[0];
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Устанавливает иконку.
        /// </summary>
        /// <param name="icon">иконка.</param>
        //------------------------------------------------------------------------------
        protected void LoadIcon (Icon icon)
        {
            // Replaces the stored icon reference; the icon passed in is the one Dispose releases
            // later.
            m_icon = icon;
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Загружает иконку из выполняющейся сборки.
        /// </summary>
        /// <param name="executingAssembly">выполняющаяся сборка.</param>
        /// <param name="iconName">имя иконки.</param>
        //------------------------------------------------------------------------------
        protected void LoadIcon (Assembly executingAssembly, string iconName)
        {
            // Arguments are checked in order (null assembly, null name, then empty name), each
            // with its own exception.
            if (executingAssembly == null)
            {
                throw new ArgumentNullException ("executingAssembly", Strings.ArgumentNull);
            }

            if (iconName == null)
            {
                throw new ArgumentNullException ("iconName", Strings.ArgumentNull);
            }

            if (iconName.Length == 0)
            {
                throw new ArgumentEmptyException ("iconName", Strings.NameEmpty);
            }

            // iconName must be the manifest resource name exactly as stored in the assembly.
            m_icon = new Icon (executingAssembly.GetManifestResourceStream (iconName));
        }

        #endregion
        #region Public methods

        //------------------------------------------------------------------------------
        /// <summary>
        /// Dispose
        /// </summary>
        //------------------------------------------------------------------------------
        public void Dispose()
        {
            // Only the icon is released; the wizard stays in any registry category it was added
            // to.
            if (m_icon != null)
            {
                m_icon.Dispose();
            }
        }

        #endregion
        #region Properties

        //------------------------------------------------------------------------------
        /// <summary>
        /// Объект, иконка.
        /// </summary>
        //------------------------------------------------------------------------------
        public Icon Icon
        {
            get { return m_icon; }
        }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Имя категории, к которой относится данный объект.
        /// </summary>
        //------------------------------------------------------------------------------
        public abstract string Category
        {
            get; }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Описание объекта.
        /// </summary>
        //------------------------------------------------------------------------------
        public abstract string Description
        {
            get; }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Признак того, что данный объект является объектом по-умолчанию.
        /// </summary>
        //------------------------------------------------------------------------------
        public abstract bool IsDefault
        {
            get; }

        //------------------------------------------------------------------------------
        /// <summary>
        /// Имя объекта по-умолчанию. Пустая строка если нет имени по-умолчанию
        /// </summary>
        //------------------------------------------------------------------------------
        public virtual string DefaultName
        {
            // Virtual, so a subclass may return a real name instead of this empty string.
            get { return string.Empty; }
        }

        public abstract string HelpTopic
        {
            get;
        }

        #endregion
        public virtual bool IsValidParentAndChild(ObjectTreeNode futureParent)
        {
            // Accepts every parent unless a subclass overrides this check.
            return true;
        }
    }
}
