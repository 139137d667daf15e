namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    /// Clase de bază pentru primirea datelor "via callback", răspuns la un apel asincron.
    /// </summary>
    public class OPCHDADataCallback
    {
        /// <summary>
        ///     Se va apela de către OPC-ul HDA loader daca operatia a fost întreruptă.
        /// </summary>
        /// <param name="cancelId">
        ///     Primit din interpretarea răspunsului funcției <see cref="OPCHDAAsyncRead"/>.
        /// </param>
        /// <returns>0 dacă nu a fost nici o eroare</returns>
        public virtual int OnCancelComplete(int cancelId)
        {
            // The base implementations do nothing and report success. Subclasses override only the
            // notifications they handle, and returning 0 means no error.
            return 0;
        }

        /// <summary>
        ///     Se va apela de către OPC-ul HDA loader când s-au citit toți itemii cereți de la un "filtru".
        /// </summary>
        /// <param name="transactionId">
        ///     id-ul transaciei primit la crearea operatiei
        /// </param>
        /// <param name="status">
        ///     Eroarea prin care s-a terminat solicitarea de citire.
        /// </param>
        /// <param name="itemValues">
        ///     Mulțimea valorilor citite per itemid.
        /// </param>
        /// <returns>0 dacă nu a fost nici o eroare</returns>
        public virtual int OnReadComplete(int transactionId, int status, OPCHDAItem[] itemValues)
        {
            // The default ignores itemValues and returns 0, so an instance that doesn't override
            // this drops read results silently.
            return 0;
        }

        /// <summary>
        ///     Se va apela de către OPC-ul HDA loader când s-au citit atributele cerute pentru un item.
        /// </summary>
        /// <param name="transactionId">
        ///     id-ul transaciei primit la crearea operatiei
        /// </param>
        /// <param name="status">
        ///     Eroarea prin care s-a terminat solicitarea de citire.
        /// </param>
        /// <param name="clientId">
        ///     Clientid-ul oriduit de apelant.
        /// </param>
        /// <param name="attributeValues">
        ///     Valorile atributelor citite.
        /// </param>
        /// <param name="errors">
        ///     Mulțimea valorilor de eroare, per itemid.
        /// </param>
        /// <returns>0 dacă nu a fost nici o eroare</returns>
        public virtual int OnReadAttributeComplete(int transactionId, int status, int clientId, OPCHDATagAttribute[] attributeValues, int[] errors)
        {
            // The default returns 0 without looking at the attribute values or errors.
            return 0;
        }

        /// <summary>
        ///     Întreabă dacă se cunoaște ID-ul unei tranzacții.
        /// </summary>
        /// <param name="transactionId">
        ///     ID-ul tranzacției interogate.
        /// </param>
        /// <returns>
        ///     <c>true</c> dacă id-ul <paramref name="transactionId"/> transmis este cunoscut; <c>false</c> în caz contrar.
        /// </returns>
        public virtual bool FindTransactionOnId(int transactionId)
        {
            // Returns false by default, so a base instance recognises no transaction id at all.
            return false;
        }

        /// <summary>
        ///     Anulează orice solicitare care e atașată acestei instanțe.
        /// </summary>
        public virtual void CancelAllTransactions()
        {
        }
    }
}
