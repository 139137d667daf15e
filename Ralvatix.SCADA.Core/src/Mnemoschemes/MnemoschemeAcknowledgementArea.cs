/*
 * Acknowledgement area covering a whole mnemoscheme. It reports a fixed identifier, a display name
 * taken from resources, availability in imitation mode, and the alarm condition locators of a
 * mnemoscheme presentation. Both GetConditionLocators overloads follow the same path: the owner is
 * cast to MnemoSchemePresentation, and a PresentationLocator with an absolute path is built for
 * it. A MnemoschemeCombinedConditionLocator is then loaded from that locator, and its list is
 * returned. Equality and hashing rest on the identifier alone.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.Tools.Scripting;
using Ralvatix.SCADA.Core.Binding;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.SCADA.Core.Mnemoschemes
{
    /// <summary>
    /// Область квитирования - Мнемосхема
    /// </summary>
    [Serializable]
    internal sealed class MnemoschemeAcknowledgementArea : IAcknowledgementArea
    {
        /// <summary>
        /// One identifier is shared by every instance. ID returns it, and Equals and GetHashCode
        /// use it, so instances of this class are never distinguished from one another.
        /// </summary>
        public static readonly Guid Id = new Guid("{2725CD9B-919E-4682-B7CE-D761ED0CA999}");

        #region IAcknowledgementArea Members

        /// <inheritdoc />
        public Guid ID
        {
            get { return Id; }
        }

        /// <inheritdoc />
        public string DisplayName
        {
            get { return Strings.Mnemoscheme; }
        }

        /// <inheritdoc />
        public bool AvailableInImitation
        {
            get { return true; }
        }

        /// <inheritdoc />
        public IList<AlarmConditionLocator> GetConditionLocators(IPresentation ownerPresentation)
        {
            MnemoSchemePresentation presentationOwner = ownerPresentation as MnemoSchemePresentation;
            // An owner that is not a mnemoscheme presentation, including null, yields null rather
            // than an empty list.
            if (presentationOwner == null) return null;
            PresentationLocator presentationLocator = PresentationLocator.Create(presentationOwner, ownerPresentation, Ralvatix.Tools.Binding.PathType.Absolute);
            MnemoschemeCombinedConditionLocator combinedConditionLocator = MnemoschemeCombinedConditionLocator.Load(presentationLocator, Ralvatix.Tools.Binding.PathType.Absolute);
            return combinedConditionLocator.GetConditionLocators(presentationOwner, null);
        }

        /// <summary>
        /// Возвращает список локаторов условий.
        /// </summary>
        /// <param name="client">Клиент модуля сценариев.</param>
        public IList<AlarmConditionLocator> GetConditionLocators(IScriptModuleClient client)
        {
            MnemoSchemePresentation presentationOwner = client.OwnerObject as MnemoSchemePresentation;
            if (presentationOwner == null) return null;
            // Unlike the interface overload, this one passes the script client, not the
            // presentation, as the locator's second argument.
            PresentationLocator presentationLocator = PresentationLocator.Create(presentationOwner, client, Ralvatix.Tools.Binding.PathType.Absolute);
            MnemoschemeCombinedConditionLocator combinedConditionLocator = MnemoschemeCombinedConditionLocator.Load(presentationLocator, Ralvatix.Tools.Binding.PathType.Absolute);
            return combinedConditionLocator.GetConditionLocators(presentationOwner, null);
        }

        #endregion

        /// <inheritdoc />
        public override string ToString()
        {
            return DisplayName;
        }

        public override bool Equals(object obj)
        {
            IAcknowledgementArea areaObj = obj as IAcknowledgementArea;
            // Null or an object that is not an acknowledgement area gives false; otherwise only
            // the IDs are compared.
            return areaObj != null ? ID.Equals(areaObj.ID) : false;
        }

        public override int GetHashCode()
        {
            // The hash uses only the ID, matching Equals.
            return ID.GetHashCode();
        }
    }
}
