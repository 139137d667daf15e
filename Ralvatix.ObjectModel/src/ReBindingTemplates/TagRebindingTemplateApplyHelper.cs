/*
 * Rebinds tags to their exchange partners according to a TagRebindingTemplate. The first
 * ApplyTemplate overload works on tags that are already bound. Its first pass rebuilds each tag's
 * binder with the template's path type and exchange settings. An optional second pass merges the
 * template's attribute pairs into that binder and shows any collected errors in a
 * RebindingErrorForm dialog. The second overload takes explicit source/destination pairs whose
 * names match the template's wildcard masks and sets a new binder on each source without showing a
 * dialog. Both report problems through the shared static ErrorsInfo list, which each call replaces
 * with a new list at its start.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.BindingTemplates;
using System.Text.RegularExpressions;
using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
    public static class TagRebindingTemplateApplyHelper
    {
        /// <summary>
        /// Errors gathered by the latest ApplyTemplate call, each keyed by the source/destination
        /// pair involved; the destination is null for an unbound source. The field is reassigned
        /// rather than cleared, so a reference taken before a call keeps the older results.
        /// </summary>
        public static List<KeyValuePair<RebindingTagPair, string>> ErrorsInfo = new List<KeyValuePair<RebindingTagPair, string>>();

        /// <summary>
        /// Works in two passes over the same array so that the attribute pass sees the locator,
        /// direction, strategy and aperture set by the binder pass. Tags without a binder or
        /// locator are reported once, in the first pass, and skipped in both.
        /// </summary>
        public static void ApplyTemplate(TagDescriptor[] tagDescriptors, TagRebindingTemplate template)
        {
            ErrorsInfo = new List<KeyValuePair<RebindingTagPair, string>>();
            foreach (TagDescriptor tagDescriptor in tagDescriptors)
            {
                // An unbound tag has no partner to rebind to, so it is recorded with a null
                // destination.
                if (tagDescriptor.TagBinder == null || tagDescriptor.TagBinder.Locator == null)
                {
                    ErrorsInfo.Add(new KeyValuePair<RebindingTagPair, string>(new RebindingTagPair(tagDescriptor, null),
                        Strings.TagSourceHaveNotBinding));
                    continue;
                }

                // The tag's current locator resolves its present partner; when nothing is found
                // the tag is skipped without an error entry.
                TagDescriptor destinyTag = (TagDescriptor)tagDescriptor.TagBinder.Locator.Find(tagDescriptor);
                if (destinyTag == null)
                {
                    continue;
                }

                // A new locator between the same two tags is built with the template's path type.
                // The binder is replaced, keeping its existing attribute pairs but taking
                // direction, exchange strategy, aperture and the regex settings from the template.
                TagDescriptorLocator locator = TagDescriptorLocator.Load(destinyTag, tagDescriptor, PathTypeExConverter.ConvertToPathType(template.DataExchangeProperties.PathType));
                tagDescriptor.TagBinder = new TagBinder(locator,
                    tagDescriptor.TagBinder.GetAttributePairs(), template.DataExchangeProperties.Direction,
                    template.DataExchangeProperties.ExchangeStrategy, template.DataExchangeProperties.Aperture,
                    template.DataExchangeProperties.UseRegex, template.DataExchangeProperties.DestinationTagRegex, template.DataExchangeProperties.SourceTagRegex);

            }
            // Without ApplyToAttributes only the binder settings change, and no dialog is shown
            // even if the first pass recorded unbound tags.
            if (template.ApplyToAttributes == false)
            {
                return;
            }
            foreach (TagDescriptor tagDescriptor in tagDescriptors)
            {
                if (tagDescriptor.TagBinder == null || tagDescriptor.TagBinder.Locator == null)
                {
                    continue;
                }
                // Resolves the partner again, through the binder installed in the first pass.
                TagDescriptor destinyTag = (TagDescriptor)tagDescriptor.TagBinderInternal.Locator.Find(tagDescriptor);
                if (destinyTag == null)
                {
                    continue;
                }
                // Existing attribute pairs are merged with the template's pairs by the
                // five-argument GetExistingAttributePairs.
                StringPair[] attributePairs = GetExistingAttributePairs(tagDescriptor, tagDescriptor.TagBinder.GetAttributePairs(), destinyTag, template, ErrorsInfo);
                try
                {
                    // Locator, direction, exchange strategy and aperture are carried over from the
                    // first-pass binder; only the attribute pairs and regex settings are set here.
                    // A failure in the TagBinder constructor is recorded for this pair and the
                    // loop goes on.
                    tagDescriptor.TagBinder = new TagBinder(tagDescriptor.TagBinder.Locator,
                        attributePairs, tagDescriptor.TagBinder.Direction, tagDescriptor.TagBinder.ExchangeStrategy, tagDescriptor.TagBinder.Aperture,
                        template.DataExchangeProperties.UseRegex, template.DataExchangeProperties.DestinationTagRegex, template.DataExchangeProperties.SourceTagRegex);
                }
                catch (Exception exc)
                {
                    ErrorsInfo.Add(new KeyValuePair<RebindingTagPair, string>(new RebindingTagPair(tagDescriptor, destinyTag),
                        exc.Message));
                }
            }
            // The dialog is shown only after both passes, and only when at least one error was
            // recorded.
            if (ErrorsInfo.Count > 0)
            {
                using (var form = new RebindingErrorForm(ErrorsInfo))
                {
                    form.ShowDialog();
                }
            }
        }
            
        /// <summary>
        /// A pair is bound only when the source name matches the template's source mask and the
        /// destination name matches the destination mask; pairs failing either mask are skipped
        /// without an error. Errors stay in ErrorsInfo for the caller, and no dialog is shown.
        /// </summary>
        public static void ApplyTemplate(List<RebindingTagPair> pairs, TagRebindingTemplate template)
        {
            ErrorsInfo = new List<KeyValuePair<RebindingTagPair, string>>();

            foreach (RebindingTagPair pair in pairs)
            {
                TagDescriptor tagFrom = pair.Source;
                TagDescriptor tagTo = pair.Destination;
                // In a mask, '*' stands for any run of characters and '?' for one character. '.'
                // is escaped before '*' becomes ".*", so the inserted dot stays a wildcard.
                // Example: "Pump**.L?" collapses to "Pump*.L?", then becomes "^Pump.*[.]L.$",
                // which matches "Pump12.L1" but not "Pump12xL1". These lines are outside the try,
                // so an exception here leaves the method instead of going to ErrorsInfo.
                string pattern = GetFormattedMask(template.DataExchangeProperties.SourceTagRegex);
                Regex regexFrom = new Regex("^" + pattern.Replace(".", "[.]").Replace("*", ".*").Replace("?", ".") + "$");
                if (!regexFrom.IsMatch(tagFrom.Name))
                {
                    continue;
                }
                string pattern2 = GetFormattedMask(template.DataExchangeProperties.DestinationTagRegex);
                Regex regexTo = new Regex("^" + pattern2.Replace(".", "[.]").Replace("*", ".*").Replace("?", ".") + "$");
                if (!regexTo.IsMatch(tagTo.Name))
                {
                    continue;
                }
                try
                {
                    PathType pathType = PathTypeExConverter.ConvertToPathType(template.DataExchangeProperties.PathType);
                    TagDescriptorLocator locator = TagDescriptorLocator.Load(tagTo, tagFrom, pathType);
                    StringPair[] attributePairs;
                    // Attribute pairs are chosen one of three ways. Without ApplyToAttributes, an
                    // unbound source gets every same-named attribute of matching type, and a bound
                    // source keeps those of its current pairs that fit the new destination. With
                    // ApplyToAttributes, only the template's pairs are used.
                    if (!template.ApplyToAttributes && tagFrom.TagBinder == null)
                    {
                        attributePairs = GetAvailablePairs(tagFrom, tagTo, ErrorsInfo);
                    }
                    else
                    {
                        if (!template.ApplyToAttributes && tagFrom.TagBinder != null)
                        {
                            attributePairs = GetExistingAttributePairs(tagFrom, tagFrom.TagBinder.GetAttributePairs(), tagTo, ErrorsInfo);
                        }
                        else
                        {
                            attributePairs = GetExistingAttributePairs(tagFrom, tagTo, template, ErrorsInfo);
                        }
                    }
                    // A missing exchange strategy is replaced by a default one stored on the
                    // template itself, so later pairs and later uses of the template see it.
                    if (template.DataExchangeProperties.ExchangeStrategy == null)
                    {
                        template.DataExchangeProperties.ExchangeStrategy = new ExchangeStrategy();
                    }
                    // pair.Source is tagFrom; the binder is set on the source tag and reaches
                    // tagTo through the new locator.
                    pair.Source.TagBinder = new TagBinder(locator,
                        attributePairs, template.DataExchangeProperties.Direction,
                        template.DataExchangeProperties.ExchangeStrategy, template.DataExchangeProperties.Aperture,
                        template.DataExchangeProperties.UseRegex,
                        template.DataExchangeProperties.DestinationTagRegex, template.DataExchangeProperties.SourceTagRegex);
                }
                catch (Exception exc)
                {
                    // Failures from locator loading, pair selection or binder construction are
                    // recorded against the whole pair, and the next pair is tried.
                    string message = exc.Message;
                    ErrorsInfo.Add(new KeyValuePair<RebindingTagPair, string>(
                        pair, message));
                }
            }
        }

        /// <summary>
        /// Starts from the tag's existing pairs and lets each template pair replace the existing
        /// pair that has the same source attribute name. The template pair is added only when both
        /// attributes exist (IndexByName gives -1 otherwise) and their value types are equal. If
        /// not, the matched existing pair stays removed and no error is recorded. Example: existing
        /// (A,A),(B,B) and template (A,X), with A and X of one type, give (B,B),(A,X).
        /// </summary>
        private static StringPair[] GetExistingAttributePairs(TagDescriptor sourceTag, StringPair[] stringPairs, TagDescriptor destinyTag, TagRebindingTemplate template, List<KeyValuePair<RebindingTagPair, string>> errors)
        {
            List<StringPair> list = new List<StringPair>(stringPairs);
            foreach (StringPairEx stringPair in template.SourceDestinyPairs)
            {
                StringPairEx firstPair = stringPair;
                // List.Find returns only the first match, so when several existing pairs share
                // this source name, just one is removed.
                StringPair findPair = list.Find((pair) =>
                {
                    return pair.First == firstPair.First;
                });
                list.Remove(findPair);

                int indexOfAttr1 = sourceTag.AttributeDescriptors.IndexByName(firstPair.First);
                int indexOfAttr2 = destinyTag.AttributeDescriptors.IndexByName(firstPair.Second);
                if (indexOfAttr1 != -1 && indexOfAttr2 != -1)
                {
                    if (sourceTag.AttributeDescriptors[indexOfAttr1].ValueType == destinyTag.AttributeDescriptors[indexOfAttr2].ValueType)
                    {
                        list.Add(new StringPair(stringPair.First, stringPair.Second));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Collapses each run of two or more '*' into one, so "A***B" becomes "A*B"; runs of '?'
        /// are left as they are.
        /// </summary>
        private static string GetFormattedMask(string mask)
        {
            Regex rrr = new Regex("[*]{2,}");
            return rrr.Replace(mask, "*");
        }

        /// <summary>
        /// Keeps the given pairs whose source and destination attributes both exist and share a
        /// value type, in their original order. A pair with a missing attribute is dropped without
        /// an error; a type mismatch is dropped and reported with the source attribute's name.
        /// </summary>
        private static StringPair[] GetExistingAttributePairs(TagDescriptor sourceTag, StringPair[] stringPairs, TagDescriptor destinyTag, List<KeyValuePair<RebindingTagPair, string>> errors)
        {
            List<StringPair> list = new List<StringPair>();
            foreach (StringPair stringPair in stringPairs)
            {
                int indexOfAttr1 = sourceTag.AttributeDescriptors.IndexByName(stringPair.First);
                int indexOfAttr2 = destinyTag.AttributeDescriptors.IndexByName(stringPair.Second);
                if (indexOfAttr2 != -1 && indexOfAttr1 != -1)
                {
                    if (sourceTag.AttributeDescriptors[indexOfAttr1].ValueType == destinyTag.AttributeDescriptors[indexOfAttr2].ValueType)
                    {
                        list.Add(stringPair);
                    }
                    else
                    {
                        errors.Add(new KeyValuePair<RebindingTagPair, string>(new RebindingTagPair(sourceTag, destinyTag),
                            String.Format(Strings.TagValueTypeNotMatch, sourceTag.AttributeDescriptors[indexOfAttr1].Name)));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Builds pairs only from the template's SourceDestinyPairs, ignoring any binder the source
        /// already has. Missing attributes are dropped without an error and type mismatches are
        /// reported, as in the overload above.
        /// </summary>
        private static StringPair[] GetExistingAttributePairs(TagDescriptor sourceTag, TagDescriptor destinyTag, TagRebindingTemplate template, List<KeyValuePair<RebindingTagPair, string>> errors)
        {
            List<StringPair> list = new List<StringPair>();
            foreach (StringPairEx stringPair in template.SourceDestinyPairs)
            {
                int indexOfAttr1 = sourceTag.AttributeDescriptors.IndexByName(stringPair.First);
                int indexOfAttr2 = destinyTag.AttributeDescriptors.IndexByName(stringPair.Second);
                if (indexOfAttr1 != -1 && indexOfAttr2 != -1)
                {
                    if (sourceTag.AttributeDescriptors[indexOfAttr1].ValueType == destinyTag.AttributeDescriptors[indexOfAttr2].ValueType)
                    {
                        list.Add(new StringPair(stringPair.First, stringPair.Second));
                    }
                    else
                    {
                        errors.Add(new KeyValuePair<RebindingTagPair, string>(new RebindingTagPair(sourceTag, destinyTag),
                            String.Format(Strings.TagValueTypeNotMatch, sourceTag.AttributeDescriptors[indexOfAttr1].Name)));
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Pairs each destination attribute with the source attribute of the same name, giving
        /// (name, name) pairs in the destination's attribute order. Names present on only one side
        /// are skipped; a same-named attribute with a different value type is reported.
        /// </summary>
        private static StringPair[] GetAvailablePairs(TagDescriptor sourceTag, TagDescriptor destinyTag, List<KeyValuePair<RebindingTagPair, string>> errors)
        {
            List<StringPair> list = new List<StringPair>();
            foreach (AttributeDescriptor desAttribute in destinyTag.AttributeDescriptors)
            {
                int indexOfAttr = sourceTag.AttributeDescriptors.IndexByName(desAttribute.Name);
                if (indexOfAttr != -1)
                {
                    if (sourceTag.AttributeDescriptors[indexOfAttr].ValueType == desAttribute.ValueType)
                    {
                        list.Add(new StringPair(desAttribute.Name, desAttribute.Name));
                    }
                    else
                    {
                        errors.Add(new KeyValuePair<RebindingTagPair, string>(new RebindingTagPair(sourceTag, destinyTag),
                            String.Format(Strings.TagValueTypeNotMatch, desAttribute.Name)));
                    }
                }
            }
            return list.ToArray();
        }
    }
}
