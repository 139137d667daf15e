/*
 * Declares two settable string lists, one holding source values and one holding result values.
 */
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    public interface ITextListPattern
    {
        List<string> SourceValues { get; set; }

        List<string> ResultValues { get; set; }    
    }
}
