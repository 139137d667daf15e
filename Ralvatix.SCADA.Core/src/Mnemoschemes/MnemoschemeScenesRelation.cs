using System;
using System.Collections;
using System.Collections.Generic;

using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.SCADA.Core.Mnemoschemes {

    /// <summary>
    /// Подуровень главной мнемосхемы <see cref="MnemoSchemePresentation"/>,
    /// содержащий набор вложенных мнемосхем представления <see cref="MnemoschemePresentationCollection"/>.
    /// </summary>
    /// <remarks><para>Может содержать несколько полос (<see cref="CountBands"/>).</para></remarks>
    public class MnemoschemeScenesRelation : IEnumerable<MnemoschemePresentationCollection> {
        #region Ctor

        /// <summary>Создает экземпляр класса <see cref="MnemoschemeScenesRelation"/>.</summary>
        /// <param name="hostMnemoscheme">Мнемосхема-хозяин.</param>
        /// <exception cref="ArgumentNullException"><paramref name="hostMnemoscheme"/> равен <b>null</b>.</exception>
        public MnemoschemeScenesRelation(MnemoSchemePresentation hostMnemoscheme)
            : this(hostMnemoscheme, new CreatePrimitivesOptions()) {
        }

        /// <summary>Создает экземпляр класса <see cref="MnemoschemeScenesRelation"/>.</summary>
        /// <param name="hostMnemoscheme">Мнемосхема-хозяин.</param>
        /// <param name="options">Параметры рендеринга примитива.</param>
        /// <exception cref="ArgumentNullException"><paramref name="hostMnemoscheme"/> или <paramref name="options"/> равны <b>null</b>.</exception>
        public MnemoschemeScenesRelation(MnemoSchemePresentation hostMnemoscheme, CreatePrimitivesOptions options) {
            // Both arguments are checked before any field is assigned, so a failed check leaves no
            // partly built instance.
            Constraints.CheckNotNull(hostMnemoscheme, "hostMnemoscheme");
            // This check covers only construction; the Options setter does not repeat it.
            Constraints.CheckNotNull(options, "options");

            // The host is fixed for the object's lifetime, while Options can be replaced later
            // through its setter.
            m_hostMnemoscheme = hostMnemoscheme;
            Options = options;
        }

        #endregion


        #region Public methods

            /// <summary>
            /// Добавляет новую полосу с вложенными мнемосхемами представления.
            /// </summary>
            /// <param name="sourceMnemoschemes">Мнемосхемы представления. Пустые коллекции и <b>null</b> не добавляются.</param>
            public void AddBand(MnemoschemePresentationCollection sourceMnemoschemes) {
                // Null and empty collections are dropped here, so every stored band held at least
                // one presentation when it was added, and the band count covers only such bands.
                if(sourceMnemoschemes != null && sourceMnemoschemes.Count > 0) {
                    // The caller's collection is stored by reference, so bands keep their order of
                    // addition.
                    m_sourceMnemoschemes.Add(sourceMnemoschemes);
                }
            }

        #endregion


        #region Public Properties

            /// <summary>
            /// Количество полос с мнемосхемами представления.
            /// </summary>
            public int CountBands {
                get { return m_sourceMnemoschemes.Count; }
            }


            /// <summary>
            /// Мнемосхема-хозяин.
            /// </summary>
            public MnemoSchemePresentation HostMnemoscheme {
                get { return m_hostMnemoscheme; }
            }


            /// <summary>
            /// Параметры рендеринга примитива.
            /// </summary>
            /// <value>Параметры рендеринга. По умолчанию - новый экземпляр <see cref="CreatePrimitivesOptions"/>.</value>
            public CreatePrimitivesOptions Options { get; set; }

        #endregion


        #region Private members

            /// <summary>Мнемосхема-хозяин.</summary>
            private readonly MnemoSchemePresentation m_hostMnemoscheme;
            /// <summary>Полосы с мнемосхемами представления.</summary>
            private readonly IList<MnemoschemePresentationCollection> m_sourceMnemoschemes = new List<MnemoschemePresentationCollection>();

        #endregion


        #region Interface implementations

            /// <summary>
            /// Возвращает перечислитель, выполняющий итерацию по полосам.
            /// </summary>
            /// <returns>Перечислитель, выполняющий итерацию по полосам.</returns>
            IEnumerator IEnumerable.GetEnumerator() {
                return m_sourceMnemoschemes.GetEnumerator();
            }

            /// <summary>
            /// Возвращает перечислитель, выполняющий итерацию по полосам.
            /// </summary>
            /// <returns>Перечислитель, выполняющий итерацию по полосам.</returns>
            IEnumerator<MnemoschemePresentationCollection> IEnumerable<MnemoschemePresentationCollection>.GetEnumerator() {
                // Bands come out in the order they were added; calling AddBand during enumeration
                // makes the list enumerator throw InvalidOperationException.
                return m_sourceMnemoschemes.GetEnumerator();
            }

        #endregion
    }
}
