using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.TreeWalking
{
    /// <summary>
    /// Walks a tree and collects the visited objects of the target types (all objects when no
    /// type is given), each once.
    /// </summary>
    public class SimpleTreeWalkerVisitor : Visitor
    {
        private readonly List<object> m_treeElements = new List<object>();
        private readonly List<Type> m_targetTypes = new List<Type>();
        private readonly HashSet<object> m_visited = new HashSet<object>();
        private readonly Predicate<object> m_filter;

        public SimpleTreeWalkerVisitor(VisitorWalkDirection walkDirection)
            : base(walkDirection)
        {
        }

        /// <summary>
        /// Collects also the visited objects that <paramref name="filter"/> accepts, besides those
        /// of the target types.
        /// </summary>
        public SimpleTreeWalkerVisitor(Predicate<object> filter)
        {
            m_filter = filter;
        }

        /// <summary>
        /// Raised on each visited object, before it is collected.
        /// </summary>
        public event EventHandler OnVisit;

        public List<object> TreeElements
        {
            get { return m_treeElements; }
        }

        public List<Type> TargetTypes
        {
            get { return m_targetTypes; }
        }

        public override void Visit(object visitObject, object[] objectsToVisit)
        {
            // An object met again (the tree holds links back to owners) is not walked twice.
            if (visitObject == null || !m_visited.Add(visitObject))
                return;

            EventHandler handler = OnVisit;
            if (handler != null)
                handler(this, EventArgs.Empty);

            if ((m_targetTypes.Count == 0 && m_filter == null) || m_targetTypes.Exists(type => type.IsInstanceOfType(visitObject))
                || (m_filter != null && m_filter(visitObject)))
                m_treeElements.Add(visitObject);

            base.Visit(visitObject, objectsToVisit);
        }
    }
}
