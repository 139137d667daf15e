/*
 * Builds hot spots for dynamic primitives. Build asks the subclass's Create for a hot spot and,
 * when one is returned, Initialize picks the primitive's click reaction. The reaction is chosen by
 * event priority: DoubleClick, then MouseLeftButtonDown, then MouseLeftButtonUp. Only reactions
 * that have an algorithm count. When a handled reaction is found, a click action is built from its
 * algorithm and the primitive's full name is stored on the hot spot. Outcomes that produce no
 * action are written to the trace log.
 */
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    public abstract class HotSpotBuilderBase
    {
        public abstract HotSpotBase Create(DynamicPrimitive primitive);

        /// <summary>
        /// Returns null, and skips initialization, whenever Create returns null.
        /// </summary>
        public HotSpotBase Build(DynamicPrimitive primitive)
        {
            var hotSpot = this.Create(primitive);
            if (hotSpot != null)
                this.Initialize(hotSpot, primitive);
            return hotSpot;
        }

        protected virtual void Initialize(HotSpotBase hotSpot, DynamicPrimitive primitive)
        {
			// The reaction returned here always has a non-null Algorithm, so the else branch below
			// is reached when the reaction does not handle the mouse button.
			var reaction = GetReactionByPriorityAndAcceptance(primitive.Reactions);

			if (reaction == null)
		    {
			    return;
		    }

			if (reaction.IsMouseButtonHandled && reaction.Algorithm != null)
		    {
				var builder = new ClickActionBulder();
				var action = builder.Build(reaction.Algorithm, primitive);
				hotSpot.PrimitiveFullName = primitive.FullName;
				if (action == null)
				    WebControlProcessLog.Trace.TraceInformation(Strings.ReactionCouldNotPerformed, reaction.ToolTipName, primitive);
		    }
			else
			{
			    WebControlProcessLog.Trace.TraceInformation(Strings.AlgorithmNotSet, reaction.ToolTipName);
			}
        }

		/// <summary>
		/// Returns null for an empty collection or when no reaction with an algorithm listens to
		/// any of the three events.
		/// </summary>
		static Reaction GetReactionByPriorityAndAcceptance(ReactionCollection reactions)
		{
			if (reactions.Count == 0)
				return null;

			// События расставлены в порядке приоритета.

			var reaction = GetReactionByEventName(reactions, "DoubleClick");
			if (reaction != null)
				return reaction;

			reaction = GetReactionByEventName(reactions, "MouseLeftButtonDown");
			if (reaction != null)
				return reaction;

			reaction = GetReactionByEventName(reactions, "MouseLeftButtonUp");
			return reaction;
		}

        /// <summary>
        /// Accepts the same three event names as the priority search, and rejects any reaction
        /// without an algorithm.
        /// </summary>
        public static bool IsAcceptableReaction(Reaction reaction)
        {
            Constraints.ParameterNotNull(reaction, "reaction");
            if (reaction.Algorithm == null)
                return false;
            return reaction.Events.Cast<Event>().Any(@event => @event.OwnerEventName == "MouseLeftButtonDown" || @event.OwnerEventName == "MouseLeftButtonUp" || @event.OwnerEventName == "DoubleClick");
        }

		/// <summary>
		/// Pairs each reaction with each of its events, so a reaction matches if any one of its
		/// events has the name. Among several matches, the earliest in collection order wins.
		/// </summary>
		static Reaction GetReactionByEventName(System.Collections.IEnumerable collection, string eventName)
		{
			return collection
				.Cast<Reaction>()
				.SelectMany(reaction => reaction.Events.Cast<Event>(), (reaction, eventOne) => new { reaction, eventOne })
				.Where(e => e.eventOne.OwnerEventName == eventName && e.reaction.Algorithm != null)
				.Select(e => e.reaction).FirstOrDefault();
		}
    }
}
