/*
 * Serializable trimming mode for rich text: none, by character or by word, each with a localized
 * display name.
 */
using System;
using Ralvatix.GraphicEngine.Primitives.Resources;

namespace Ralvatix.GraphicEngine.Primitives
{
    [Serializable]
    public enum RtfTextTrimming
    {
        [LDisplayName("RtfTextTrimming_none")]
        None = 0,
        [LDisplayName("RtfTextTrimming_character")]
        Character,
        [LDisplayName("RtfTextTrimming_word")]
        Word,
    }
}
