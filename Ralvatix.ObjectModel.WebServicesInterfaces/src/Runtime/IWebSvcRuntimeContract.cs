namespace Ralvatix.ObjectModel.WebServicesInterfaces.Runtime
{
    using System;
    using System.Collections.Generic;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Base;

    /// <summary>
    /// WSDL runtime contract interface
    /// </summary>
    public interface IWebSvcRuntimeContract<T>:
        INamed,
        INativeNamed
    where
        T:IWebSvcRuntimeOperation
    {
        #region Properties

        /// <summary>
        /// Id
        /// </summary>
        Guid Id
        {
            // The generic T selects synchronous or asynchronous operations for this contract.
            get;
        }

        /// <summary>
        /// Operations
        /// </summary>
        IWebSvcRuntimeOperationCollection<T> Operations
        {
            // The runtime operation collection returns null for a missing name or id; it does not
            // throw.
            get;
        }

        #endregion

        #region Methods

        /// <summary>
        /// CheckConnectionOperation
        /// </summary>
        /// <param name="name">Name</param>
        void CheckConnectionOnOperation(string name);

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="operations">Operations</param>
        void Execute(IList<string> operations);

        /// <summary>
        /// ExecuteBackground
        /// </summary>
        /// <param name="operations">Operations</param>
        void ExecuteBackground(IList<string> operations);

        #endregion
    }
}
