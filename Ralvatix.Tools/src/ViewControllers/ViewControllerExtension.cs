namespace Ralvatix.Tools.ViewControllers
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The base block (can't be a structure) for all <b>view controller extenders</b>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Default implementations of methods do nothing.
    /// </para>
    /// </remarks>
    public class ViewControllerExtension
    {
        /// <summary>
        /// Updates the objects for properties list.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="objects">The objects.</param>
        public virtual void UpdateObjectsForPropertiesList(ViewController controllerToExtend, IList objects)
        {
        }

        /// <summary>
        /// Does the requested verb.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="id">The id.</param>
        /// <returns>
        /// Returns true, if the verb was executed. 
        /// </returns>
        public virtual bool DoVerb(ViewController controllerToExtend, System.Guid id)
        {
            // Returning false reports that this extension did not execute the verb, so an
            // extension that does not override this never claims one.
            return false;
        }
		
        /// <summary>
        /// Determines whether a verb is enabled.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="verb">The id.</param>
        /// <returns>
        /// <c>true</c> if [is verb enabled]. The default implementation always returns <c>true</c>.
        /// </returns>
        public virtual bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
        {
            // Returning true means an extension that does not override this never disables a verb;
            // an override returns false to disable one.
            return true;
        }

        /// <summary>
        /// Updates the new command verbs.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="verbs">The verbs.</param>
        public virtual void UpdateNewCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
        {
        }
		
        /// <summary>
        /// Updates the tasks command verbs.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="verbs">The verbs.</param>
        public virtual void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
        {
        }

        /// <summary>
        /// Updates the tasks command verbs.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="verbs">The verbs.</param>
        /// <param name="isChecked">Boolean "is checked" value.</param>
        public virtual void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs, bool isChecked)
        {
        }
		
        /// <summary>
        /// Updates the view command verbs.
        /// </summary>
        /// <param name="controllerToExtend">The controller.</param>
        /// <param name="verbs">The verbs.</param>
        public virtual void UpdateViewCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
        {
        }
    }
}
