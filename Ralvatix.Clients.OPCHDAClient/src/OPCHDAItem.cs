using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    ///     Reprezintă valoarea citită pentru o anumită dată (tag) în funcție de parametrii specificați.
    /// </summary>
    public struct OPCHDAItem : IEquatable<OPCHDAItem>
    {
        /// <summary>
        /// ClientId-ul solicitatului
        /// </summary>
        public readonly int ClientId;

        /// <summary>
        ///     "Agregat-ul" (modul, format de interpretare) prin care s-a solicitat această valoare
        ///     <para>
        ///         Se aplică formatului "procesat" al citirii.
        ///         <para>
        ///             Pentru unele solicitări este opțional și poate costa o variabilă nedefinită ca valoare.
        ///         </para>
        ///     </para>
        /// </summary>
        public readonly int Aggregate;

        /// <summary>
        /// Numărul de valori (timestamp, valoare și calitate) returnate.
        /// </summary>
        public readonly int Count;

        /// <summary>
        /// Momentele de timp (timestamp) la care au fost înregistrate valorile.
        /// </summary>
        public readonly DateTime[] Times;

        /// <summary>
        ///     "Calitatea" (menționată ca <i>OPCQuality</i>) fiecărei valori.
        /// </summary>
        public readonly int[] Qualities;

        /// <summary>
        /// Valoarea înregistrată pentru fiecare moment de timp.
        /// </summary>
        public readonly object[] DataValues;

        /// <summary>
        /// Cod specific de eroare per valoare.
        /// </summary>
        public int Error;

        /// <summary>
        /// The record holds ClientId, Aggregate and Count (4 bytes each), then three pointers to
        /// separate native arrays of times (8 bytes each), qualities (4) and variants (16). It
        /// always spans 12 + 3 × IntPtr.Size bytes, which is 36 in a 64-bit process.
        /// </summary>
        internal OPCHDAItem(IntPtr pointer, ref int position, out IntPtr timesToClear, out IntPtr qualitiesToClear, out IntPtr valuesToClear, out IntPtr[] variantsToClear, bool skip)
        {
            this.ClientId = System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
            position += 4;
            this.Aggregate = System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
            position += 4;
            this.Count = System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
            position += 4;

            // With skip set, the pointers are not read and the arrays are empty, but Count keeps
            // the native value. Count can then differ from the array lengths.
            if (!skip)
            {
                this.Times = new DateTime[this.Count];
                timesToClear = System.Runtime.InteropServices.Marshal.ReadIntPtr(pointer, position);

                for (var i = 0; i < this.Count; i++)
                {
                    // These offsets index the separate times array, not the record, so position
                    // does not move inside the loop.
                    this.Times[i] = DateTime.FromFileTimeUtc(System.Runtime.InteropServices.Marshal.ReadInt64(timesToClear, i * 8));
                }
            }
            else
            {
                timesToClear = new IntPtr(0);
                this.Times = new DateTime[0];
            }

            // Position advances whether or not skip is set, so the next record is found in both
            // cases.
            position += IntPtr.Size;

            if (!skip)
            {
                this.Qualities = new int[this.Count];
                qualitiesToClear = System.Runtime.InteropServices.Marshal.ReadIntPtr(pointer, position);

                for (var i = 0; i < this.Count; i++)
                {
                    this.Qualities[i] = System.Runtime.InteropServices.Marshal.ReadInt32(qualitiesToClear, i * 4);
                }
            }
            else
            {
                qualitiesToClear = new IntPtr(0);
                this.Qualities = new int[0];
            }

            position += IntPtr.Size;


            if (!skip)
            {
                this.DataValues = new object[this.Count];
                variantsToClear = new IntPtr[this.Count];
                valuesToClear = System.Runtime.InteropServices.Marshal.ReadIntPtr(pointer, position);

                for (var i = 0; i < this.Count; i++)
                {
                    // The variant addresses and array pointers are returned so the caller can
                    // clear and free the native arrays once this item is built.
                    variantsToClear[i] = new IntPtr(valuesToClear.ToInt64() + (i * 16));
                    this.DataValues[i] = System.Runtime.InteropServices.Marshal.GetObjectForNativeVariant(variantsToClear[i]);
                }
            }
            else
            {
                variantsToClear = new IntPtr[0];
                valuesToClear = new IntPtr(0);
                this.DataValues = new object[0];
            }

            position += IntPtr.Size;

            // Error starts at 0 and is the only field that can change after construction.
            this.Error = 0;
        }

        /// <summary>
        /// Evaluează dacă instanța curentă este echivalentă cu <paramref name="obj"/>
        /// </summary>
        /// <param name="obj">Cu cine se face comparația</param>
        /// <returns>
        ///     <c>true</c> dacă instanța curentă este echivalentă cu <paramref name="obj"/>;
        ///     <c>false</c> în caz contrar.
        /// </returns>
        public override bool Equals(object obj)
        {
            return obj is OPCHDAItem && this.Equals((OPCHDAItem)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash uses the same three fields as ==, so equal items hash equally.
            return this.ClientId.GetHashCode() ^ this.Aggregate.GetHashCode() ^ this.Count.GetHashCode();
        }

        /// <summary>
        ///     Permite testarea "egalității".
        /// </summary>
        /// <param name="left">Membrul drept.</param>
        /// <param name="right">Membrul stâng.</param>
        public static bool operator ==(OPCHDAItem left, OPCHDAItem right)
        {
            // Equality ignores Times, Qualities, DataValues and Error, so items with the same id,
            // aggregate and count are equal regardless of their data.
            return left.ClientId == right.ClientId && left.Aggregate == right.Aggregate && left.Count == right.Count;
        }

        /// <summary>
        ///     Permite testarea "neegalității".
        /// </summary>
        /// <param name="left">Membrul drept.</param>
        /// <param name="right">Membrul stâng.</param>
        public static bool operator !=(OPCHDAItem left, OPCHDAItem right)
        {
            return !(left == right);
        }

        /// <summary>
        ///     Permite testarea "egalității".
        /// </summary>
        /// <param name="other">Cu cine se compară.</param>
        public bool Equals(OPCHDAItem other)
        {
            return this == other;
        }
    }
}
