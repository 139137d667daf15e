/*
 * An owner stub whose IsReadOnly is false in every case, overriding whatever ModelItemOwnerStub
 * returns.
 */
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Tools.Base
{
    public class ModelItemOwnerEditableStub : ModelItemOwnerStub
    {

        #region Constructor

        public ModelItemOwnerEditableStub(INamelessModelItem owner) : base(owner)
        {
        }
        #endregion Constructor

        public override bool IsReadOnly { get { return false; } }
    }
}
