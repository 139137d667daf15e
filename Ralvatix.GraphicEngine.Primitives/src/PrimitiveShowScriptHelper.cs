/*
 * Opens the script behind a dynamic primitive's transformation or reaction. The dot-separated path
 * names the item by its last three segments. The second-to-last segment is compared with the
 * localized Transformation and Reaction captions to choose which collection to search. When an
 * item's full name matches and its algorithm is a user script, AlgorithmControllersManager creates
 * a controller for it.
 */
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.BrowseScripts;

namespace Ralvatix.GraphicEngine.Primitives
{
    public class PrimitiveShowScriptHelper : IShowScriptHelper
    {
        public void ShowScript(IScriptModuleClient client, object addParam)
        {
            DynamicPrimitive dynPrim = client as DynamicPrimitive;
            string path = addParam as string;

            // Nothing happens unless the client is a DynamicPrimitive and the path is a non-empty
            // string.
            if (!string.IsNullOrEmpty(path)
                && dynPrim != null)
            {
                string[] splited = path.Split(new[] {'.'});
                string script = splited[splited.Length - 1];

                // A single-segment path makes this index -1 and throws; a two-segment path throws
                // later if its category matches.
                string category = splited[splited.Length - 2];
                if (category == Strings.Transformation)
                {
                    TransformationCollection transformations = dynPrim.Transformations;
                    // Only the last three segments are rejoined, so for
                    // "Screen1.Pump.<caption>.Rotate" the lookup key is "Pump.<caption>.Rotate".
                    string fullname = string.Join(@".",
                        new[] {splited[splited.Length - 3], splited[splited.Length - 2], splited[splited.Length - 1]});

                    Transformation transform = null;
                    // The first transformation whose FullName equals the key is used.
                    foreach (Transformation trans in transformations)
                    {
                        if (trans.FullName == fullname)
                        {
                            transform = trans;
                            break;
                        }
                    }

                    if (transform != null)
                    {
                        Algorithm algorithm = transform.Algorithm;
                        AlgorithmUserScript uss = algorithm as AlgorithmUserScript;
                        if (uss != null)
                        {
                            // Only user-script algorithms get a controller; other algorithm kinds,
                            // or no match, leave the call without effect.
                            AlgorithmControllersManager.Instance.CreateController(uss);
                        }
                    }
                }

                if (category == Strings.Reaction)
                {
                    ReactionCollection reactions = dynPrim.Reactions;
                    string fullname = string.Join(@".",
                        new[] {splited[splited.Length - 3], splited[splited.Length - 2], splited[splited.Length - 1]});

                    Reaction reaction = null;
                    // Same lookup as for transformations, over the reaction collection.
                    foreach (Reaction react in reactions)
                    {
                        if (react.FullName == fullname)
                        {
                            reaction = react;
                            break;
                        }
                    }

                    if (reaction != null)
                    {
                        Algorithm algorithm = reaction.Algorithm;
                        AlgorithmUserScript uss = algorithm as AlgorithmUserScript;
                        if (uss != null)
                        {
                            // As above, only user-script algorithms are opened.
                            AlgorithmControllersManager.Instance.CreateController(uss);
                        }
                    }
                }
            }
        }
    }
}
