/*
 * Collects objects from an object tree that starts at StartObject, keeping those whose type is in
 * a caller-given list. Each ScriptModule it finds is replaced by one ScriptPseudoObject per script
 * name. The constructor stores the start object and the find types, and FindObjects uses only the
 * start object plus the types passed to it. FindObjects returns null when it has nothing to
 * search.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.Trees
{
    public class CommonFindHelper: IFindHelper
    {
        #region Properties

        public List<FindTypeInfo> FindTypes { get; set; }

        public Object StartObject { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// A null findTypes leaves a fresh empty list, so FindTypes is not null after construction.
        /// A null startObject leaves StartObject null, and FindObjects then returns null.
        /// </summary>
        public CommonFindHelper (Object startObject, List<FindTypeInfo> findTypes)
        {
            this.FindTypes = new List<FindTypeInfo>();
            if (findTypes != null)
                this.FindTypes = findTypes;

            if (startObject != null)
                this.StartObject = startObject;
        }

        #endregion

        #region IFindHelper

        /// <summary>
        /// Returns null, not an empty list, when StartObject is null, when types is null or empty,
        /// or when StartObject is not IVisitable. Otherwise it returns a list, which may be empty,
        /// built from the visitor's TreeElements in the order they were gathered.
        /// </summary>
        public List<Object> FindObjects(IList<Type> types)
        {
            if ((this.StartObject != null) &&
                (types != null) &&
                types.Count > 0)
            {
                SimpleTreeWalkerVisitor visitor =
                    new SimpleTreeWalkerVisitor(
                    delegate(
                    Object visited)
                    {
                        // An object of exactly a listed type; the target types added below
                        // take in their subclasses too.
                        return types.Contains(visited.GetType());
                    });

                IVisitable visitable = this.StartObject as IVisitable;
                if (visitable == null)
                    return null;

                foreach (Type foundType in types)
                    visitor.TargetTypes.Add(foundType);

                visitable.AcceptVisitor(visitor);
                List<Object> findedObject = new List<Object>();
                foreach(Object obj in visitor.TreeElements)
                {
                    // A ScriptModule is never returned itself. It yields one ScriptPseudoObject
                    // per script name; for example, a module with two script names adds two
                    // entries. A module without scripts, or with a null or empty name list, adds
                    // nothing.
                    if (obj is ScriptModule)
                    {
                        ScriptModule foundedScriptModule = obj as ScriptModule;
                        bool isScript = foundedScriptModule.HaveScripts();
                        if (isScript)
                        {
                            List<ScriptName> scriptNames = foundedScriptModule.GetScriptsName();
                            if( (scriptNames != null) && (scriptNames.Count > 0))
                            {
                                foreach( ScriptName foundedScriptName in scriptNames )
                                {
                                    ScriptPseudoObject scriptPseudoObject = new ScriptPseudoObject(foundedScriptName, foundedScriptModule);
                                    findedObject.Add(scriptPseudoObject);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other object passes through unchanged.
                        findedObject.Add(obj);
                    }
                }

                return findedObject;
            }
            return null;
        }
        #endregion

    }
}
