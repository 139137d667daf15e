/*
 * Text matching filter used for tag names, full names and link paths. Match passes everything when
 * the filter is off or the pattern is empty. Otherwise PatternMode selects wildcard mask matching,
 * a regular expression, or an exact comparison against a semicolon-separated list.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.SortingFiltering.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	[Serializable]
	public class TextFilterAction : ActionBase, IStringPattern
	{
		public override Icon Icon
		{
			get { return LR.GetIcon("EditMask.ico"); }
		}

		public TextFilterAction()
		{
			Pattern = string.Empty;
			PatternMode = PatternMode.Mask;
			Enable = false;
			CreatePatternFromMask();
		}

		public TextFilterAction(string pattern, PatternMode mask, bool enable)
		{
			Pattern = pattern;
			PatternMode = mask;
			Enable = enable;

			if (PatternMode == PatternMode.Mask)
				CreatePatternFromMask();
		}

		private void CreatePatternFromMask()
		{
			Pattern = Pattern;
		}

		public bool Match(string text)
		{
			if (!Enable)
				return true;

			if (string.IsNullOrEmpty(Pattern))
				return true;

			bool res = false;
			switch (PatternMode)
			{
				case PatternMode.Mask:
					{
						res = RegexUtilities.IsMatchWildCard(Pattern, text, RegexOptions.None);
					}
					break;
				case PatternMode.Regex:
					{
						Match match;
						try
						{
							// The pattern is compiled on every call, and Singleline lets '.' match
							// newlines too.
							var r = new Regex(Pattern, RegexOptions.Singleline);
							match = r.Match(text);
							// Zero-length matches are skipped. For example, 'a*' against 'bbb'
							// finds only empty matches, runs out, and so counts as no match.
							while (match.Success && match.Length == 0)
								match = match.NextMatch();
						}
						catch (ArgumentException)
						{
							// An invalid regular expression lets the text through instead of
							// hiding it.
							return true;
						}
						res = !string.IsNullOrEmpty(match.Value);
					}
					break;
				case PatternMode.StringsCollection:
					{
						// Example: the pattern 'Tag1;Tag2' matches the text 'Tag2' but not 'tag2'
						// or 'Tag', because the comparison is exact and case-sensitive.
						var textList = Pattern.Split(';');
						if (textList.Any(stringPattern => text == stringPattern))
						{
							res = true;
						}
					}
					break;
			}

			// A PatternMode outside the three cases above matches nothing.
			return res;
		}

		public override Control CreateControl()
		{
			var mfc = new MaskExpressionSimpleFilterControl();
			mfc.PatternInterface = this;
			return mfc;
		}

		public override object Clone()
		{
			var filterStrategy = (TextFilterAction)MemberwiseClone();
			filterStrategy.Pattern = Pattern;
			filterStrategy.PatternMode = PatternMode;
			return filterStrategy;
		}


		public PatternMode PatternMode { get; set; }

		public string Pattern { get; set; }
	}
}
