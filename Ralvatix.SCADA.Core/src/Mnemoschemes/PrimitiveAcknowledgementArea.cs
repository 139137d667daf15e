/*
 * Acknowledgement area bound to one named primitive of a mnemoscheme. An instance keeps the
 * primitive's name, which must be neither null nor empty, and Create obtains that name from an
 * algorithm whose client implements INamed. GetConditionLocators casts the owner to
 * MnemoSchemePresentation and builds an absolute PresentationLocator for it. It then loads a
 * PrimitiveCombinedConditionLocator for that presentation and primitive name and returns its
 * condition locators. Equality and hashing use only the shared identifier, not PrimitiveName.
 */
using System;
using System.Collections.Generic;
using Ralvatix.SCADA.Core.Binding;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Mnemoschemes
{
    /// <summary>
    /// Квитируемая область привязанная к примитиву.
    /// </summary>
    [Serializable]
    internal sealed class PrimitiveAcknowledgementArea : IAcknowledgementArea
    {
        /// <summary>
        /// Идентификатор области квитирования.
        /// </summary>
        public static readonly Guid Id = new Guid("{62387E20-1CB6-4e16-824F-B1A0ECA02025}");

        /// <summary>
        /// Создает экземпляр класса <see cref="PrimitiveAcknowledgementArea"/>.
        /// </summary>
        public PrimitiveAcknowledgementArea(string primitiveName)
        {
            // Null and empty names are rejected before storing. The setter is private and set only
            // here, so PrimitiveName holds a non-empty value for loading locators.
            Constraints.ParameterNotNullOrEmpty(primitiveName, "primitiveName");

            this.PrimitiveName = primitiveName;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="PrimitiveAcknowledgementArea"/>.
        /// </summary>
        /// <param name="algoritm">Алгоритм, клиентом которого является примитив.</param>
        /// <returns>Область квитирования примитива.</returns>
        public static PrimitiveAcknowledgementArea Create(Algorithm algoritm)
        {
            Constraints.ParameterNotNull(algoritm, "algoritm");
            // The algorithm's client supplies the primitive name, so the client must be present.
            Constraints.ParameterNotNull(algoritm.Client, "Client");

            // A client without a name cannot identify a primitive, so such an algorithm is
            // rejected with an ArgumentException that names the algorithm's type.
            INamed namedClient = algoritm.Client as INamed;
            if (namedClient == null)
                throw new ArgumentException(string.Format(Strings.AlgorithmNotSupported, algoritm.GetType()));

            return new PrimitiveAcknowledgementArea(namedClient.Name);
        }

        #region IAcknowledgementArea Members

        /// <inheritdoc />
        public Guid ID
        {
            get { return Id; }
        }

        /// <summary>
        /// Возвращает имя примитива.
        /// </summary>
        public string PrimitiveName { get; private set; }

        /// <inheritdoc />
        public string DisplayName
        {
            get { return Strings.Primitive; }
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
            // An owner that is not a mnemoscheme presentation, including null, yields null.
            if (presentationOwner == null) return null; 
            PresentationLocator presentationLocator = PresentationLocator.Create(presentationOwner, ownerPresentation, Ralvatix.Tools.Binding.PathType.Absolute);
            // The stored primitive name is passed alongside the presentation locator, which is
            // what sets this area apart from the mnemoscheme-wide one.
            PrimitiveCombinedConditionLocator combinedConditionLocator = PrimitiveCombinedConditionLocator.Load(presentationLocator, PrimitiveName, Ralvatix.Tools.Binding.PathType.Absolute);
            return combinedConditionLocator.GetConditionLocators(presentationOwner, null);
        }
        #endregion

        /// <inheritdoc />
        public override string ToString()
        {
            return DisplayName;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            IAcknowledgementArea areaObj = obj as IAcknowledgementArea;
            // Only the ID is compared. Two areas for different primitives, for example named A and
            // B, are therefore equal, and PrimitiveName plays no part.
            return areaObj != null ? ID.Equals(areaObj.ID) : false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash ignores PrimitiveName, consistent with Equals.
            return ID.GetHashCode();
        }
    }
}
