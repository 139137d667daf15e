/*
 * Base for a registry of compound types keyed by Guid. The static GetComplexType and
 * RegisterComplexType forward to the single instance in _LocalInstance, which a subclass has to
 * assign before either is called. m_nTypesHash is storage that subclasses can use for lookups.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.DataTypes;

namespace Ralvatix.PPD.PointManager
{
    public abstract class CTypeRegistrator
    {
        /// <summary>
        /// Both static methods dereference this, so they throw while it is unassigned.
        /// </summary>
        protected static CTypeRegistrator _LocalInstance;
        protected abstract CComplexType GetComplexTypeIn(Guid nID);
        protected abstract void RegisterComplexTypeIn(SCompoundTypeInfo vType, SAttributeInfo[] vAttrInfo);

        protected Dictionary<Guid, CComplexType> m_nTypesHash = new Dictionary<Guid, CComplexType>();

        protected CTypeRegistrator()
        {
        }

        protected static CTypeRegistrator LocalInstance { get { return _LocalInstance; } }

        protected static CComplexType GetComplexType(Guid nID)
        {
            return LocalInstance.GetComplexTypeIn(nID);
        }
        protected static void RegisterComplexType(SCompoundTypeInfo vType, SAttributeInfo[] vAttrInfo)
        {
            LocalInstance.RegisterComplexTypeIn(vType, vAttrInfo);
        }
    }
}
