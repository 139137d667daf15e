/*
 * Tree-walking visitor that gathers objects with verification rules into VerificationManager's
 * list and treats objects belonging to a library specially. Extensions registered per type decide
 * whether an object is a library part or root. The children of library parts and roots are tracked
 * in a map, so a tracked object that was already walked is not walked again. Extensions are shared
 * by all visitors through a static map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.VerificationServices
{
    public class VerificationVisitor:TreeWalking.Visitor
    {
        static Dictionary<Type, IVerificationVisitorExtention> m_extentions = new Dictionary<Type, IVerificationVisitorExtention>();

        /// <summary>
        /// Library objects mapped to whether they have already been walked; entries start false and
        /// become true after their first visit.
        /// </summary>
        private readonly IDictionary<object, bool> m_LibraryObjects = new Dictionary<object, bool>();
        public VerificationVisitor()
        {}

        public VerificationVisitor(VisitorWalkDirection walkDirection)
            : base(walkDirection, -1)
        {
        }

        public VerificationVisitor(VisitorWalkDirection walkDirection, int walkLevel)
            : base(walkDirection, walkLevel)
        { 
        }

        public override void Visit(object visitObject, object[] objectsToVisit)
        {

            bool isLibraryPart = false;
            bool isLibraryRoot = false;
            // The extension comes from the type map via TypeUtilities.FindAppropriateTypeInMap,
            // and it may change the children passed on by reference.
            var extention = (IVerificationVisitorExtention)TypeUtilities.FindAppropriateTypeInMap(visitObject.GetType(), m_extentions).Value;
            if (extention != null)
            {
                isLibraryPart = extention.CheckIsLibraryPart(this, visitObject, ref objectsToVisit,out isLibraryRoot);
                
            }
            bool isVisited;
            bool isAddedToLibraryObjects = m_LibraryObjects.TryGetValue(visitObject, out isVisited);
            if (!isLibraryPart)
            {
                // Only objects outside libraries that have not been walked and whose type has
                // rules are queued.
                if (!isVisited && (VerificationManager.HasRules(visitObject.GetType())))
                {
                    VerificationManager.Instance.VerificableObjects.Add(new VerificableObject(visitObject));
                }
            }
            else
            {
                // Any library part counts as a root, so its children are tracked too.
                isLibraryRoot = true;
            }
            if (isLibraryRoot)
            {
                // Example: visiting library root R with children A and B adds both as false. A is
                // walked the first time, marked true, and skipped when met again.
                foreach (var libobj in objectsToVisit.Where(libobj => !m_LibraryObjects.Keys.Contains(libobj)))
                {
                    m_LibraryObjects.Add(libobj, false);
                }
            }

            // Lets the UI process messages during a long walk.
            Application.DoEvents();
            if (isVisited)
            {
                return;
            }
            base.Visit(visitObject, objectsToVisit);
            if (isAddedToLibraryObjects)
            {
                // Marking after base.Visit means the object counts as walked only once its subtree
                // has been walked.
                m_LibraryObjects[visitObject] = true;
            }
        }

        public static void RegisterExtention(Type type, IVerificationVisitorExtention extention)
        {
            // Registering a type again replaces its extension.
            if (m_extentions.ContainsKey(type))
            {
                m_extentions[type] = extention;
            }
            else
            {
                m_extentions.Add(type, extention);
            }
        }
    }
}
