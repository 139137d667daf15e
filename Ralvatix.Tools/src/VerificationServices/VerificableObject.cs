/*
 * Wraps any object, null included, so that two wrappers are equal and hash alike exactly when
 * their targets are equal by object.Equals. The overload taking an object forwards to the typed
 * Equals, and GetHashCode uses the target's own hash.
 */
using System;

namespace Ralvatix.Tools.VerificationServices {
    /// <summary>
    /// Обертка над проверяемым объектом.
    /// </summary>
    public class VerificableObject {
        readonly object m_target;
        /// <summary>
        /// Обекрт, используемый в качестве проверяемого.
        /// </summary>
        public object Target {
            get {
                return m_target;
            }
        }
        /// <summary>
        /// Создает обертку над объектом.
        /// </summary>
        /// <param name="target">Собственно объект.</param>
        public VerificableObject(object target) {
            m_target = target;
        }

        public override bool Equals(object obj) {
            return Equals(obj as VerificableObject);
        }

        public bool Equals(VerificableObject obj) {
            if (obj == null) {
                return false;
            }
            if ( object.ReferenceEquals( this, obj ) ) {
                return true;
            }
            // object.Equals treats two null targets as equal and a null against a non-null target
            // as unequal.
            return object.Equals(obj.m_target, m_target);
        }

        public override int GetHashCode() {
            // Hashing a null target to 0 keeps it consistent with Equals, which counts two
            // null-target wrappers as equal.
            if ( m_target == null ) {
                return 0;
            }
            return m_target.GetHashCode();
        }
    }
}
