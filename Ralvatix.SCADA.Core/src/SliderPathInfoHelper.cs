/*
 * Rewrites the IDs of the slider path records reached through a dynamic primitive's reactions,
 * using a map from old GUID to new GUID. RefreshSliderPathInfoId gets the primitive's reactions,
 * keeps those whose algorithm is an AlgorithmSlider, collects the path info of each slider, and
 * then replaces an ID wherever the map has a key for it. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Primitives.Algorithms;

namespace Ralvatix.SCADA.Core
{
    public static class SliderPathInfoHelper
    {
        public static void RefreshSliderPathInfoId(DynamicPrimitive dynamicPrimitive, Dictionary<Guid, Guid> guids)
        {
            if (dynamicPrimitive == null)
            {
                throw new ArgumentNullException(nameof(dynamicPrimitive));
            }

            if (guids == null)
            {
                throw new ArgumentNullException(nameof(guids));
            }

            // An empty map can match no ID, so the walk over the reactions is skipped.
            if (guids.Count == 0)
            {
                return;
            }

            List<AlgorithmSlider> algorithmSliders  = GetAlgorithmSliders(dynamicPrimitive);
            IEnumerable<SliderPathInfo> sliderPathInfos = GetSliderPathInfos(algorithmSliders);
            foreach (SliderPathInfo sliderPathInfo in sliderPathInfos)
            {
                Guid id = sliderPathInfo.ID;
                // IDs not in the map stay as they are. For example, with the map {A→B}, a path
                // whose ID is A becomes B and a path whose ID is C stays C.
                if (guids.ContainsKey(id))
                {
                    Guid guid = guids[id];
                    sliderPathInfo.ID = guid;
                }
            }
        }

        public static List<AlgorithmSlider> GetAlgorithmSliders(DynamicPrimitive dynamicPrimitive)
        {
            if (dynamicPrimitive == null)
            {
                throw new ArgumentNullException(nameof(dynamicPrimitive));
            }

            ReactionCollection reactions = GetReactions(dynamicPrimitive);
            List<AlgorithmSlider>  result    = new List<AlgorithmSlider>();
            // Reactions with any other algorithm type are dropped, and the sliders keep the order
            // of the reaction collection.
            result.AddRange(reactions.Cast<Reaction>().Where(reaction => reaction.Algorithm is AlgorithmSlider).Select(reaction => reaction.Algorithm as AlgorithmSlider));
            return result;
        }

        public static ReactionCollection GetReactions(DynamicPrimitive dynamicPrimitive)
        {
            if (dynamicPrimitive == null)
            {
                throw new ArgumentNullException(nameof(dynamicPrimitive));
            }

            return dynamicPrimitive.Reactions;
        }

        public static IEnumerable<SliderPathInfo> GetSliderPathInfos(List<AlgorithmSlider> algorithmSliders)
        {
            // Both a null list and an empty list give a new empty list, not null, so the caller's
            // loop runs zero times.
            if (algorithmSliders == null)
            {
                return new List<SliderPathInfo>();
            }

            if (algorithmSliders.Count == 0)
            {
                return new List<SliderPathInfo>();
            }

            List<SliderPathInfo> result = new List<SliderPathInfo>();
            foreach (AlgorithmSlider algorithmSlider in algorithmSliders)
            {
                SliderInfo sliderInfo = algorithmSlider.SliderInfo;
                // A slider with no slider info, or with slider info that has no path info, adds
                // nothing to the result.
                if(sliderInfo == null)
                {
                    continue;
                }

                SliderPathInfo sliderPathInfo = sliderInfo.PathInfo;
                if (sliderPathInfo != null)
                {
                    result.Add(sliderPathInfo);
                }
            }

            return result;
        }
    }
}
