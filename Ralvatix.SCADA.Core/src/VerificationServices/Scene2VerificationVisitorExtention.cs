/*
 * Supplies the objects to visit next for a Scene2. Going down the tree, these are its reactions,
 * its transformations and its script module; going up, only its parent. It always returns false
 * with isLibObjects false. For targets that are not a Scene2, objectsToVisit is left as it was.
 */
using System.Collections;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal class Scene2VerificationVisitorExtention : IVerificationVisitorExtention
    {
        #region IVerificationVisitorExtention Members

        /// <summary>
        /// Not a library-part check despite the name; the method only fills objectsToVisit.
        /// </summary>
        public bool CheckIsLibraryPart(Tools.TreeWalking.Visitor visitor, object target, ref object[] objectsToVisit, out bool isLibObjects)
        {
            isLibObjects = false;
            var scene = target as Primitives.Scene2;
            if (scene != null)
            {
                var list = new ArrayList();
                // IsGoChild selects the direction: true lists the scene's contents, false lists
                // just its parent.
                if (visitor.IsGoChild())
                {
                    list.AddRange(scene.Reactions);
                    list.AddRange(scene.Transformations);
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
