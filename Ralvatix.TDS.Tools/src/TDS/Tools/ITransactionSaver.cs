/*
 * Disposable object that exposes Commit. The interface itself fixes no order between Commit and
 * Dispose.
 */
using System;

namespace Ralvatix.TDS.Tools
{
    public interface ITransactionSaver : IDisposable
    {

        void Commit();

    }
}
