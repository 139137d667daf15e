/*
 * Does the same owner walk as the Scene strategy, but for Scene2. It goes from the scene's base
 * owner object to its project-bound owner, then to that owner's owner. It returns null when the
 * scene, the base owner or the intermediate owner is missing.
 */
using Ralvatix.Tools;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.SCADA.Core.Binding
{
    internal class FindValidContexFromSceneToObjectTreeNodeStrategy2 : IObjectProvider
    {
        public object GetObject(object locatorOwner)
        {
            Scene2 owner = (Scene2)locatorOwner;
            if (owner != null)
            {
                object baseOwner = owner.BaseOwnerObject;
                if (baseOwner != null)
                {
                    ObjectModel.ProjectManaging.IProjectItemBoundObject owning = ((ObjectModel.ProjectManaging.IProjectItemBoundObject)baseOwner).Owner;
                    if (owning != null)
                        return owning.Owner;
                }
            }

            return null;
        }
    }
}
