/*
 * Holds one boolean flag, set by the constructor and later read or changed through ChildProtected,
 * with no other logic.
 */
namespace Ralvatix.Tools.Security.Design {
    public class ChildProtectedObserver {
        private bool m_isChildProtected;

        public ChildProtectedObserver(bool chaildProtected) {
            m_isChildProtected = chaildProtected;
        }

        public bool ChildProtected {
            get { return m_isChildProtected; }
            set { m_isChildProtected = value; }
        }
    }
}
