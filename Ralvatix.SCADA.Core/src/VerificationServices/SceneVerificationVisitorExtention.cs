/*
 * Supplies the objects to visit next for a Scene. Going down the tree, these are its items, only
 * when it is a container, followed by its script module; going up, only its parent. It always
 * returns false with isLibObjects false. For targets that are not a Scene, objectsToVisit is left
 * as it was.
 */
using System.Collections;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class SceneVerificationVisitorExtention : IVerificationVisitorExtention
    {
        #region IVerificationVisitorExtention Members

        public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
        {
            isLibObjects = false;
            var scene = target as Primitives.Scene;
            if (scene != null)
            {
                var list = new ArrayList();
                if (visitor.IsGoChild())
                {
                    // A scene that is not a container still adds its script module, so its scripts
                    // are visited even without child items.
                    if (scene.IsContainer)
                    {
                        list.AddRange(scene.Items);
                    }
                    list.Add(scene.ScriptModule);
                }
                else
                {
                    list.Add(scene.Parent);
                }
                objectsToVisit = list.ToArray();
            }
            return false;
        }

        #endregion
    }
}
