using System;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    ///    Reprezintă valorile și atribtele modificate intrvin valoarea datei prin "OPCHDAItem".
    /// </summary>
    public struct OPCHDAModifiedItem : IEquatable<OPCHDAModifiedItem>
    {
        /// <summary>
        ///     Itemid-ul solicitatului, nu al valorii citite.
        ///     <para>ID-ul solicitat și primit.</para>
        /// </summary>
        public int ClientId;

        /// <summary>
        ///     Numărul de valori returnate.
        /// </summary>
        public int Count;

        /// <summary>
        ///    Momentele de timp ale valorilor.
        /// </summary>
       public DateTime[] Times;

        /// <summary>
        ///     Calitățile valorilor.
        /// </summary>
       public int[] Qualities;

        /// <summary>
        ///     Valorile pentru TAG.
        /// </summary>
        public object[] DataValues;



        /// <summary>
        ///    Momentul modificărilor.
        /// </summary>
        public DateTime[] ModificationTimes;

        /// <summary>
        ///     Tipul modificărilor.
        /// </summary>
        public OPCHDAEditType[] EditTypes;

        /// <summary>
        ///     Valoarea username din server ala care i-a modificat.
        /// </summary>
        public string[] Users;

        /// <summary>
        ///     Citește elementul din buffer-ul nativ.
        /// </summary>
        internal OPCHDAModifiedItem(IntPtr pointer, ref int position, out IntPtr[] variantsToClear)
        {
            // Reads an inline record in order: ClientId (4 bytes), Count (4), then Count FILETIMEs
            // (8 each), Count qualities (4), Count VARIANTs (16), Count modification FILETIMEs
            // (8), Count edit types (4), then Count strings. With Count 2 the fixed part is 8 + 16
            // + 8 + 32 + 16 + 8 = 88 bytes before the user strings.
            this.ClientId = System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
            position += 4;
            this.Count = System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
            position += 4;

            // A negative Count makes these allocations throw OverflowException. A Count of zero
            // yields empty arrays and moves position by only 8 bytes.
            this.Times = new DateTime[this.Count];
            for (var i = 0; i < this.Count; i++)
            {
               // The FILETIME is read as UTC, and FromFileTimeUtc throws for negative values.
               this.Times[i] = DateTime.FromFileTimeUtc(System.Runtime.InteropServices.Marshal.ReadInt64(pointer, position));
                position += 8;
            }

            this.Qualities = new int[this.Count];
            for (var i = 0; i < this.Count; i++)
            {
                this.Qualities[i] = System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
                position += 4;
            }

            this.DataValues = new object[this.Count];
            variantsToClear = new IntPtr[this.Count];
            for (var i = 0; i < this.Count; i++)
            {
                // The variant addresses are returned so the caller can clear the native variants
                // after this read.
                variantsToClear[i] = new IntPtr(pointer.ToInt64() + position);
                this.DataValues[i] = System.Runtime.InteropServices.Marshal.GetObjectForNativeVariant(variantsToClear[i]);
                position += 16;
            }

           this.ModificationTimes = new DateTime[this.Count];
            for (var i = 0; i < this.Count; i++)
            {
               this.ModificationTimes[i] = DateTime.FromFileTimeUtc(System.Runtime.InteropServices.Marshal.ReadInt64(pointer, position));
                position += 8;
            }


            this.EditTypes = new OPCHDAEditType[this.Count];
            for (var i = 0; i < this.Count; i++)
            {
                // Cast without a range check, so an unknown code appears as an unnamed numeric
                // OPCHDAEditType.
                this.EditTypes[i] = (OPCHDAEditType)System.Runtime.InteropServices.Marshal.ReadInt32(pointer, position);
                position += 4;
            }

            this.Users = new string[this.Count];
            for (var i = 0; i < this.Count; i++)
            {
                // ReadString advances position itself, which is why the strings have to come last.
                this.Users[i] = MemoryUtilities.ReadString(pointer, ref position);
            }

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
            return obj is OPCHDAModifiedItem && this.Equals((OPCHDAModifiedItem) obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as ==, so equal items hash equally.
            return this.ClientId.GetHashCode() ^ this.Count.GetHashCode();
        }

        /// <summary>
        ///     Permite testarea "egalității".
        /// </summary>
        /// <param name="left">Membrul drept.</param>
        /// <param name="right">Membrul stâng.</param>
        public static bool operator ==(OPCHDAModifiedItem left, OPCHDAModifiedItem right)
        {
            // Only ClientId and Count are compared. Items with different times, values, edit types
            // or users are equal if these two fields match.
            return left.ClientId == right.ClientId && left.Count == right.Count;
        }

        /// <summary>
        ///     Permite testarea "neegalității".
        /// </summary>
        /// <param name="left">Membrul drept.</param>
        /// <param name="right">Membrul stâng.</param>
        public static bool operator !=(OPCHDAModifiedItem left, OPCHDAModifiedItem right)
        {
            return !(left == right);
        }

        /// <summary>
        ///     Permite testarea "egalității".
        /// </summary>
        /// <param name="other">Cu cine se compară.</param>
        public bool Equals(OPCHDAModifiedItem other)
        {
            return this == other;
        }
    }
}
