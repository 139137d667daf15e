/*
 * Walks up from a scene to the tree node context. It takes the scene's base owner object and reads
 * that object's project-bound owner. It then returns that owner's own owner, two levels up. A null
 * scene, base owner or intermediate owner yields null. A base owner that is not an
 * IProjectItemBoundObject fails the cast.
 */
using Ralvatix.Tools;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Primitives;

namespace Ralvatix.SCADA.Core.Binding
{
    internal class FindValidContexFromSceneToObjectTreeNodeStrategy : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            Scene owner = (Scene)locatorOwner;
            if (owner != null)
            {
                object baseOwner = owner.BaseOwnerObject;
                if (baseOwner != null)
                {
                    IProjectItemBoundObject owning = ((IProjectItemBoundObject)baseOwner).Owner;
                    if (owning != null)
                        return owning.Owner;
                }
            }
            
            return null;
        }
    }
}
