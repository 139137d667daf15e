/*
 * Resolves a binding context from a primitive by walking up two owner links past its owner object,
 * returning null at any missing link.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.GraphicEngine;


namespace Ralvatix.SCADA.Core.Binding
{
    class FindValidContexFromPrimitiveToObjectTreeNodeStrategy : IObjectProvider
    {
        #region IObjectProvider Members

        public Object GetObject(Object locatorOwner)
        {
            // A non-Primitive argument throws InvalidCastException; null passes the cast and leads
            // to a null result.
            Primitive primitive = (Primitive)locatorOwner;
            if (primitive == null)
                return null;

            object ownerObject = primitive.OwnerObject;
            if (ownerObject == null)
                return null;

            // This cast throws unless the owner object implements IProjectItemBoundObject.
            ObjectModel.ProjectManaging.IProjectItemBoundObject owner = ((ObjectModel.ProjectManaging.IProjectItemBoundObject)ownerObject).Owner;
            if (owner == null)
                return null;

            return owner.Owner;
        }

        #endregion
    }
}
