/*
 * Routes property-grid edits to a single transaction manager shared by the whole process. Commit
 * and cancel do nothing until a provider is set.
 */
namespace Ralvatix.Tools.PropertyGridCustomize
{
    public static class PropertyGridTransactionManager
    {
        private static ITransactionManager _transactionManager;

        public static void TransactionManager(ITransactionManager provider)
        {
            // Replaces any earlier provider; passing null turns transaction reporting off.
            _transactionManager = provider;
        }

        public static void Transaction(string propertyName)
        {
            if (_transactionManager != null)
            {
                // Called from PropertyDescriptorWrapper.SetValue with the property's display name.
                _transactionManager.DoCommit(propertyName);
            }
        }

        public static void CancelTransaction()
        {
            if (_transactionManager != null)
            {
                _transactionManager.DoCancel();
            }
        }
    }
}
