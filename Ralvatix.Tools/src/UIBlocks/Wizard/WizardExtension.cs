using System;
using System.Collections;
using System.Linq;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks.Wizard
{
    /// <summary>
    /// Расширение для мастеров
    /// </summary>
    public class WizardExtension
    {
        public delegate WizardBase WizardCreateDelegate();
        /// <summary>
        /// Maps a model type to its wizard factory; the Hashtable is static, so registrations live
        /// for the whole process.
        /// </summary>
        private static readonly IDictionary s_interfaceToWizardMap = new Hashtable();
        
        /// <summary>
        /// Регистрация нового мастера
        /// </summary>
        /// <param name="modelItemType">The model item type.</param>
        /// <param name="createDelegate">The factoryMethod.</param>
        public static void Register(Type modelItemType,
                                    WizardCreateDelegate createDelegate)
        {
            if (modelItemType == null)
                throw new ArgumentNullException("modelItemType", Strings.ArgumentNull);
            if (createDelegate == null)
                throw new ArgumentNullException("createDelegate", Strings.ArgumentNull);
            // The first registration for a type wins; later calls for the same type are silently
            // ignored.
            if (!s_interfaceToWizardMap.Keys.Cast<Type>().Contains(modelItemType))
                s_interfaceToWizardMap[modelItemType] = createDelegate;
        }
        /// <summary>
        /// Gets the wizard of type.
        /// </summary>
        /// <param name="modelItemType">Type of the model item.</param>
        /// <returns>Указанный мастер</returns>
        public static WizardBase GetWizard(Type modelItemType)
        {
            // Hashtable returns null for an unknown key, so an unregistered type yields null
            // instead of an exception, while a null type still throws ArgumentNullException.
            var wizard = s_interfaceToWizardMap[modelItemType] as WizardCreateDelegate;
            return wizard != null ? wizard() : null;
        }
    }
}
