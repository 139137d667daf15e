/*
 * Exposes each string resource of the Strings resource set as a read-only static property. Every
 * getter passes its own key literal and the shared resourceCulture to one ResourceManager, which
 * the ResourceManager property creates on first use and then reuses. The Culture property is the
 * only shared state callers can change. Setting it switches the language of every later lookup
 * through this class, and leaving it null lets each lookup follow the calling thread's UI culture.
 * Nothing here caches the returned strings, so every read repeats the lookup and reflects the
 * culture in effect at that moment.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Resources
{
	using System.Reflection;
	
	
	/// <summary>
	/// Resource wrapper. Each property looks up its key in the current resourceCulture.
	/// </summary>
	internal class Strings
	{
		
		/// <summary>
		/// Stays null until the ResourceManager getter first runs. The string properties reach it
		/// only through that getter, never directly, so the lazy creation always happens before any
		/// lookup uses it.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		/// <summary>
		/// Starts as null, which makes lookups use the calling thread's UI culture. The field is
		/// static, so one assignment through Culture changes the language for every caller and
		/// every thread that reads a property afterwards.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		/// <summary>
		/// Silences, for the constructor below, the code-analysis rule on uncalled private code; it
		/// has no effect at run time. The class has no instance members, so an instance made
		/// through this internal constructor exposes nothing the static members do not.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings()
		{
		}

		/// <summary>
		/// Public, so a caller can read keys that have no property here or pass a culture of its
		/// own to GetString. It hands out the same manager the string properties use once creation
		/// has settled.
		/// </summary>
		public static global::System.Resources.ResourceManager ResourceManager
		{
            get
			{
				// Created lazily with no lock. A race only creates an extra manager that holds the
				// same resources.
				if ((resourceMan == null))
				{
					// The base name is a literal, so it keeps matching the embedded Strings
					// resources even if this class moves to another namespace.
					// LR.StringsResourceManager builds the same base name from its namespace and
					// reads the same entries, but through a separate ResourceManager instance of
					// its own.
					resourceMan = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.HistoricalService.Resources.Strings", typeof(global::Ralvatix.ObjectModel.HistoricalService.Resources.Strings).Assembly);
				}
				// After the first call this returns the stored instance without building a new
				// one, so the manager's internal cache of loaded resource sets is shared by every
				// property.
				return resourceMan;
			}
		}
		
		/// <summary>
		/// The same code-analysis suppression as on the constructor; it affects only static
		/// analysis, not behavior.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public static global::System.Globalization.CultureInfo Culture
		{
			// Returns only what was assigned, null by default. It does not report the culture that
			// lookups actually use; with null that is the calling thread's CurrentUICulture, which
			// can differ from one thread to the next.
			get
			{
				return resourceCulture;
			}
			// Setting this changes the culture used by every later lookup through this class. null
			// means the UI culture.
			set
			{
				// Stored as is, with no check and no lock, so a thread reading a property while
				// another sets Culture may see either value. LR.GetString passes no culture, so
				// this setting does not change text read through LR.
				resourceCulture = value;
			}
		}

        /// <summary>
        /// Like every property below, this getter passes a literal key and resourceCulture to
        /// ResourceManager.GetString. When no resource set in the fallback chain holds the key, the
        /// result is null rather than an exception, so a caller that formats or displays the text
        /// must handle null.
        /// </summary>
        public static string HistorySettingsGroupNotFound
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// The literal key, not the property name, decides which entry is read. Renaming this
        /// property leaves the lookup unchanged, while editing the literal without editing the
        /// matching resource entry makes the getter return null.
        /// </summary>
        public static string CannotOpenOrCreateFiles
        {
            get
            {
                return ResourceManager.GetString("CannotOpenOrCreateFiles", resourceCulture);
            }
        }

        /// <summary>
        /// Key matching is case-sensitive, because ignore-case is never switched on for this
        /// ResourceManager. The literal must match the resource entry's casing exactly; a key that
        /// differs only in case counts as missing.
        /// </summary>
        public static string TrendItemNotFound
        {
            get
            {
                return ResourceManager.GetString("TrendItemNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// If the entry under this key held a non-string value, GetString would throw
        /// InvalidOperationException instead of converting it, so this key must stay a string
        /// entry.
        /// </summary>
        public static string CompilationException
        {
            get
            {
                return ResourceManager.GetString("CompilationException", resourceCulture);
            }
        }

        /// <summary>
        /// If no usable resource set can be found at all, neither for the requested culture nor as
        /// neutral resources, the lookup throws MissingManifestResourceException rather than
        /// returning null.
        /// </summary>
        public static string ParameterCountMismatch
        {
            get
            {
                return ResourceManager.GetString("ParameterCountMismatch", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup runs again on every read. With Culture left null, two threads whose UI
        /// cultures differ can receive different text from this same property at the same moment.
        /// </summary>
        public static string ExecutionException
        {
            get
            {
                return ResourceManager.GetString("ExecutionException", resourceCulture);
            }
        }

        /// <summary>
        /// The key keeps the exact casing shown, a capital IO followed by a lower-case c. The
        /// resource entry must be spelled the same way, since the match is case-sensitive.
        /// </summary>
        public static string IOconnectionNotReady
        {
            get
            {
                return ResourceManager.GetString("IOconnectionNotReady", resourceCulture);
            }
        }

        /// <summary>
        /// Fallback runs from the specific culture to its parent and then to the neutral resources.
        /// With a UI culture of de-AT and Culture null, for example, the manager tries de-AT, then
        /// de, then the neutral entry, and returns the first match.
        /// </summary>
        public static string ObjectBindingEmpty
        {
            get
            {
                return ResourceManager.GetString("ObjectBindingEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// A caller that stores this value keeps the text of the culture in effect when it read it.
        /// Changing Culture afterwards does not update the stored copy; only a new read does.
        /// </summary>
        public static string ClassAttributeNameIsEmpty
        {
            get
            {
                return ResourceManager.GetString("ClassAttributeNameIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Has no setter: the text can change only through the resources themselves or through the
        /// culture the lookup uses.
        /// </summary>
        public static string ObjectClassNotRegistered
        {
            get
            {
                return ResourceManager.GetString("ObjectClassNotRegistered", resourceCulture);
            }
        }

        /// <summary>
        /// A separate entry from TagObjectIsDestroyed below. Each key is looked up on its own, so
        /// each needs its own translation, and a missing one returns null independently of the
        /// other.
        /// </summary>
        public static string TagObjectIsNull
        {
            get
            {
                return ResourceManager.GetString("TagObjectIsNull", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup depends only on this key and resourceCulture. Nothing about the object the
        /// message may describe reaches this getter.
        /// </summary>
        public static string TagObjectIsDestroyed
        {
            get
            {
                return ResourceManager.GetString("TagObjectIsDestroyed", resourceCulture);
            }
        }

        /// <summary>
        /// Shares the IOconnection casing with IOconnectionNotReady but is a separate key with its
        /// own entry. Mixing the two up returns the other message, with no error.
        /// </summary>
        public static string IOconnectionError
        {
            get
            {
                return ResourceManager.GetString("IOconnectionError", resourceCulture);
            }
        }

        /// <summary>
        /// AttributeException and AttributeExceptions, further below, differ only by a final s yet
        /// are two separate keys. Using the wrong property yields the other message, or null if
        /// that entry is absent.
        /// </summary>
        public static string AttributeException
        {
            get
            {
                return ResourceManager.GetString("AttributeException", resourceCulture);
            }
        }

        /// <summary>
        /// Name used for the group created on demand by GetDefaultSettingsGroup.
        /// </summary>
        public static string DefaultSettingsGroup
        {
            // Because this text names something rather than only describing it, reads under two
            // cultures can give two different names. Code that compares a stored name with a fresh
            // read must make both reads under the same culture.
            get
            {
                return ResourceManager.GetString("DefaultSettingsGroup", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved by exact key match; a translation added under a culture-specific resource file
        /// is used only when that culture or one of its children is the one in effect.
        /// </summary>
        public static string AspectWithLayoutException
        {
            get
            {
                return ResourceManager.GetString("AspectWithLayoutException", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the neutral-resources text when no satellite resources exist for the effective
        /// culture, provided the neutral resources hold the key.
        /// </summary>
        public static string HistoryObjectException
        {
            get
            {
                return ResourceManager.GetString("HistoryObjectException", resourceCulture);
            }
        }

        /// <summary>
        /// Not the same entry as ArgumentNullOrEmpty further down. The two are resolved separately,
        /// and neither falls back to the other when one is missing.
        /// </summary>
        public static string ArgumentNull
        {
            get
            {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }

        /// <summary>
        /// Plural counterpart of AttributeException; a distinct key that must exist on its own in
        /// the resources for this getter to return text.
        /// </summary>
        public static string AttributeExceptions
        {
            get
            {
                return ResourceManager.GetString("AttributeExceptions", resourceCulture);
            }
        }

        /// <summary>
        /// Each call goes through the ResourceManager property, so the first string read anywhere
        /// in the class is the one that creates the manager.
        /// </summary>
        public static string AttributeNameIsNull
        {
            get
            {
                return ResourceManager.GetString("AttributeNameIsNull", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other getters, this passes resourceCulture even when it is null; a null culture
        /// tells GetString to use the current UI culture.
        /// </summary>
        public static string ObjectCustomSyncReaderNotFound
        {
            get
            {
                return ResourceManager.GetString("ObjectCustomSyncReaderNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// The key is matched character for character, including every capital in the middle of the
        /// name.
        /// </summary>
        public static string LongBooleanConversionError
        {
            get
            {
                return ResourceManager.GetString("LongBooleanConversionError", resourceCulture);
            }
        }

        /// <summary>
        /// If several satellite cultures define this key, only the one on the fallback path of the
        /// effective culture is used; the others are never consulted.
        /// </summary>
        public static string NodeNotFound
        {
            get
            {
                return ResourceManager.GetString("NodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Also the value of HistoricalManager.Name, which appears in FullName and in the status
        /// timer's name.
        /// </summary>
        public static string HistoricalManager
        {
            // The text comes from the culture in effect at each read, so a name built from it
            // stays stable only while Culture and the thread's UI culture stay unchanged.
            get
            {
                return ResourceManager.GetString("HistoricalManager", resourceCulture);
            }
        }

        /// <summary>
        /// Key literal as written here is what the resource file must contain; the property name
        /// merely mirrors it.
        /// </summary>
        public static string AddPenToExporterByMoved
        {
            get
            {
                return ResourceManager.GetString("AddPenToExporterByMoved", resourceCulture);
            }
        }

        /// <summary>
        /// Returned as stored in the resources; the getter adds no formatting, trimming or
        /// arguments.
        /// </summary>
        public static string ApertureCannotBeLessZero
        {
            get
            {
                return ResourceManager.GetString("ApertureCannotBeLessZero", resourceCulture);
            }
        }

        /// <summary>
        /// Read through the shared manager, so once the resource set for a culture is loaded, later
        /// reads of any key in that culture reuse it.
        /// </summary>
        public static string ApplyChanges
        {
            get
            {
                return ResourceManager.GetString("ApplyChanges", resourceCulture);
            }
        }

        /// <summary>
        /// Separate key from ArgumentOutOfRange further down; each resolves independently.
        /// </summary>
        public static string ArgumentInvalidOffLen
        {
            get
            {
                return ResourceManager.GetString("ArgumentInvalidOffLen", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ArgumentNull above, even though both names begin the same way; each key
        /// stands on its own.
        /// </summary>
        public static string ArgumentNullOrEmpty
        {
            get
            {
                return ResourceManager.GetString("ArgumentNullOrEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// A null result here would arise only from a missing key, not from an empty entry; an
        /// entry holding an empty string comes back as an empty string.
        /// </summary>
        public static string AsyncWaitLongTime
        {
            get
            {
                return ResourceManager.GetString("AsyncWaitLongTime", resourceCulture);
            }
        }

        /// <summary>
        /// AttributeFoundInPath and AttributeNotFoundInPath below are two keys; their texts are not
        /// derived from one another.
        /// </summary>
        public static string AttributeFoundInPath
        {
            get
            {
                return ResourceManager.GetString("AttributeFoundInPath", resourceCulture);
            }
        }

        /// <summary>
        /// Read fresh each time, so a Culture change between two reads can give two different
        /// texts.
        /// </summary>
        public static string AttributeNameChanged
        {
            get
            {
                return ResourceManager.GetString("AttributeNameChanged", resourceCulture);
            }
        }

        /// <summary>
        /// The getter holds no state of its own; the only inputs are the key literal,
        /// resourceCulture and the thread's UI culture when resourceCulture is null.
        /// </summary>
        public static string AttributeNotExist
        {
            get
            {
                return ResourceManager.GetString("AttributeNotExist", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart key to AttributeFoundInPath; both must be present in the neutral resources
        /// for either to be guaranteed a non-null result in every culture.
        /// </summary>
        public static string AttributeNotFoundInPath
        {
            get
            {
                return ResourceManager.GetString("AttributeNotFoundInPath", resourceCulture);
            }
        }

        /// <summary>
        /// Lookup failure for this key does not throw; the property returns null.
        /// </summary>
        public static string AttributeNotSelected
        {
            get
            {
                return ResourceManager.GetString("AttributeNotSelected", resourceCulture);
            }
        }

        /// <summary>
        /// AttributeValueTypeChanged and AttributeValueTypeNotSupported below are independent keys
        /// despite the shared prefix.
        /// </summary>
        public static string AttributeValueTypeChanged
        {
            get
            {
                return ResourceManager.GetString("AttributeValueTypeChanged", resourceCulture);
            }
        }

        /// <summary>
        /// Exact casing of the literal matters here as for every key in this class.
        /// </summary>
        public static string AttributeValueTypeNotSupported
        {
            get
            {
                return ResourceManager.GetString("AttributeValueTypeNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// The key contains an underscore and a lower-case ending; the resource entry must match
        /// both, since the comparison is exact and case-sensitive.
        /// </summary>
        public static string Bind_ok
        {
            get
            {
                return ResourceManager.GetString("Bind_ok", resourceCulture);
            }
        }

        /// <summary>
        /// A short key that also appears as the start of longer keys such as BindingNotUsed; the
        /// lookup matches whole keys only, never prefixes.
        /// </summary>
        public static string Binding
        {
            get
            {
                return ResourceManager.GetString("Binding", resourceCulture);
            }
        }

        /// <summary>
        /// Whole-key match: Binding above does not satisfy this lookup, nor does this one satisfy
        /// that.
        /// </summary>
        public static string BindingNotUsed
        {
            get
            {
                return ResourceManager.GetString("BindingNotUsed", resourceCulture);
            }
        }

        /// <summary>
        /// BindingToAttributeTitle and BindingToDataSourceTitle are separate entries; each culture
        /// file needs both for both to be translated.
        /// </summary>
        public static string BindingToAttributeTitle
        {
            get
            {
                return ResourceManager.GetString("BindingToAttributeTitle", resourceCulture);
            }
        }

        /// <summary>
        /// BindingToConstant and BindingToCurrentValue are distinct keys from
        /// PenLimitBindingType_Constant and PenLimitBindingType_CurrentValue further down, so the
        /// same wording can be localized differently in each.
        /// </summary>
        public static string BindingToConstant
        {
            get
            {
                return ResourceManager.GetString("BindingToConstant", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved the same way as BindingToConstant, with nothing shared between the two lookups
        /// except the manager.
        /// </summary>
        public static string BindingToCurrentValue
        {
            get
            {
                return ResourceManager.GetString("BindingToCurrentValue", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from BindingToAttributeTitle; a missing translation of one does not affect the
        /// other.
        /// </summary>
        public static string BindingToDataSourceTitle
        {
            get
            {
                return ResourceManager.GetString("BindingToDataSourceTitle", resourceCulture);
            }
        }

        /// <summary>
        /// CanNotDeleteCacheFile and CanNotDeleteCacheFolder are resolved separately even though
        /// they differ only in their last word.
        /// </summary>
        public static string CanNotDeleteCacheFile
        {
            get
            {
                return ResourceManager.GetString("CanNotDeleteCacheFile", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; falls back through parent cultures to the neutral text when the effective
        /// culture lacks it.
        /// </summary>
        public static string CanNotDeleteCacheFolder
        {
            get
            {
                return ResourceManager.GetString("CanNotDeleteCacheFolder", resourceCulture);
            }
        }

        /// <summary>
        /// The key is long, and any character difference from the resource entry makes the getter
        /// return null.
        /// </summary>
        public static string CannotConvertAttributeValueToTrendType
        {
            get
            {
                return ResourceManager.GetString("CannotConvertAttributeValueToTrendType", resourceCulture);
            }
        }

        /// <summary>
        /// Read anew on every access; nothing here remembers an earlier result.
        /// </summary>
        public static string CannotStartExportBusy
        {
            get
            {
                return ResourceManager.GetString("CannotStartExportBusy", resourceCulture);
            }
        }

        /// <summary>
        /// A long literal key; it must match the resource entry in full, with the same casing
        /// throughout.
        /// </summary>
        public static string CannotWritePointWithConstrainTrendDepthByDays
        {
            get
            {
                return ResourceManager.GetString("CannotWritePointWithConstrainTrendDepthByDays", resourceCulture);
            }
        }

        /// <summary>
        /// Like the key above, matched in full; a shortened or differently cased entry will not be
        /// found.
        /// </summary>
        public static string CannotWritePointWithNotCorrectTimeStampAndBadQuality
        {
            get
            {
                return ResourceManager.GetString("CannotWritePointWithNotCorrectTimeStampAndBadQuality", resourceCulture);
            }
        }

        /// <summary>
        /// Text depends on resourceCulture at the moment of reading; a caller building a status
        /// line should read it when the line is built.
        /// </summary>
        public static string ChangeGroupSettingsStatus
        {
            get
            {
                return ResourceManager.GetString("ChangeGroupSettingsStatus", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of GetFreeSpaceError further down, though both may appear in the same
        /// situation.
        /// </summary>
        public static string CheckFileSizeError
        {
            get
            {
                return ResourceManager.GetString("CheckFileSizeError", resourceCulture);
            }
        }

        /// <summary>
        /// First of the CheckHistory keys. Each key in this run is looked up on its own; none of
        /// them is built from another, so each needs a full entry per culture.
        /// </summary>
        public static string CheckHistory
        {
            get
            {
                return ResourceManager.GetString("CheckHistory", resourceCulture);
            }
        }

        /// <summary>
        /// Part of the CheckHistory run; a missing entry returns null without affecting the rest of
        /// the run.
        /// </summary>
        public static string CheckHistoryCompleteProcessAndSave
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryCompleteProcessAndSave", resourceCulture);
            }
        }

        /// <summary>
        /// Returned exactly as stored; any placeholders the text may hold are left for the caller
        /// to fill.
        /// </summary>
        public static string CheckHistoryCountsResult
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryCountsResult", resourceCulture);
            }
        }

        /// <summary>
        /// CheckHistoryCsvFile and CheckHistoryXlsFile further down are separate keys resolved
        /// independently.
        /// </summary>
        public static string CheckHistoryCsvFile
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryCsvFile", resourceCulture);
            }
        }

        /// <summary>
        /// The three CheckHistoryDataDifferent keys share a prefix but no text; the lookup never
        /// falls back from one to another.
        /// </summary>
        public static string CheckHistoryDataDifferent
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryDataDifferent", resourceCulture);
            }
        }

        /// <summary>
        /// Second of the CheckHistoryDataDifferent keys; matched in full, so its suffix must appear
        /// exactly in the resource entry.
        /// </summary>
        public static string CheckHistoryDataDifferentByPoints
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryDataDifferentByPoints", resourceCulture);
            }
        }

        /// <summary>
        /// Third and longest of the CheckHistoryDataDifferent keys; exact full-key match applies.
        /// </summary>
        public static string CheckHistoryDataDifferentDataEqualsPointsCount
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryDataDifferentDataEqualsPointsCount", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart of the CheckHistoryDataDifferent keys, with its own entry.
        /// </summary>
        public static string CheckHistoryDataIdentical
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryDataIdentical", resourceCulture);
            }
        }

        /// <summary>
        /// Read through the same manager as every other key in the run, so the resource set for a
        /// culture is loaded once and shared.
        /// </summary>
        public static string CheckHistoryGetHistoryData
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryGetHistoryData", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; a caller that builds a header from several of these keys gets each piece
        /// in the culture current at each read, which matters only if Culture changes mid-build.
        /// </summary>
        public static string CheckHistoryGroupHeader
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryGroupHeader", resourceCulture);
            }
        }

        /// <summary>
        /// CheckHistoryMasterStoragePointsColumn and CheckHistoryReserveStoragePointsColumn are
        /// separate keys; translating one leaves the other on its fallback text.
        /// </summary>
        public static string CheckHistoryMasterStoragePointsColumn
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryMasterStoragePointsColumn", resourceCulture);
            }
        }

        /// <summary>
        /// Falls back to the neutral text when the effective culture has no entry for this key.
        /// </summary>
        public static string CheckHistoryNoDataByInterval
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryNoDataByInterval", resourceCulture);
            }
        }

        /// <summary>
        /// Whole-key match only; CheckHistoryNoDataByInterval above does not stand in for this key.
        /// </summary>
        public static string CheckHistoryNoPens
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryNoPens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, resolved with the same culture rules as the rest of the class.
        /// </summary>
        public static string CheckHistoryNotDifferentResults
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryNotDifferentResults", resourceCulture);
            }
        }

        /// <summary>
        /// CheckHistoryNotSuccess and CheckHistoryNotSuccessExcelNotInstalled below are two keys;
        /// the shorter is not a fallback for the longer.
        /// </summary>
        public static string CheckHistoryNotSuccess
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryNotSuccess", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CheckHistoryNotSuccess; matched in full with exact casing.
        /// </summary>
        public static string CheckHistoryNotSuccessExcelNotInstalled
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryNotSuccessExcelNotInstalled", resourceCulture);
            }
        }

        /// <summary>
        /// One of several column keys in this run; each column text comes from its own entry.
        /// </summary>
        public static string CheckHistoryPenFullNameColumn
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryPenFullNameColumn", resourceCulture);
            }
        }

        /// <summary>
        /// Paired with CheckHistoryMasterStoragePointsColumn in naming only; the lookups share
        /// nothing else.
        /// </summary>
        public static string CheckHistoryReserveStoragePointsColumn
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryReserveStoragePointsColumn", resourceCulture);
            }
        }

        /// <summary>
        /// Independent key; null when the entry is absent from every resource set on the fallback
        /// path.
        /// </summary>
        public static string CheckHistoryResultColumn
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryResultColumn", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved the same way as the other CheckHistory keys.
        /// </summary>
        public static string CheckHistoryResultsBrowseFolder
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryResultsBrowseFolder", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, read fresh on each access.
        /// </summary>
        public static string CheckHistorySaveResults
        {
            get
            {
                return ResourceManager.GetString("CheckHistorySaveResults", resourceCulture);
            }
        }

        /// <summary>
        /// CheckHistorySettingsGroupsVerb and CheckHistorySettingsGroupsVerbDescription are
        /// separate entries; the description is not derived from the verb text.
        /// </summary>
        public static string CheckHistorySettingsGroupsVerb
        {
            get
            {
                return ResourceManager.GetString("CheckHistorySettingsGroupsVerb", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of the key above with its own translation per culture.
        /// </summary>
        public static string CheckHistorySettingsGroupsVerbDescription
        {
            get
            {
                return ResourceManager.GetString("CheckHistorySettingsGroupsVerbDescription", resourceCulture);
            }
        }

        /// <summary>
        /// A short key within the run; exact full-key match applies.
        /// </summary>
        public static string CheckHistoryTime
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryTime", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; culture fallback as for every key here.
        /// </summary>
        public static string CheckHistoryTrendStorageSuccess
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryTrendStorageSuccess", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CheckHistoryCsvFile; the two are resolved independently.
        /// </summary>
        public static string CheckHistoryXlsFile
        {
            get
            {
                return ResourceManager.GetString("CheckHistoryXlsFile", resourceCulture);
            }
        }

        /// <summary>
        /// Returned as stored; the getter adds nothing to the text.
        /// </summary>
        public static string ClearDataQuestion
        {
            get
            {
                return ResourceManager.GetString("ClearDataQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// ClearVerb and ClearVerbDescription are separate keys with separate entries.
        /// </summary>
        public static string ClearVerb
        {
            get
            {
                return ResourceManager.GetString("ClearVerb", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of ClearVerb; a missing description returns null while the verb may still
        /// resolve.
        /// </summary>
        public static string ClearVerbDescription
        {
            get
            {
                return ResourceManager.GetString("ClearVerbDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The key contains an underscore; the resource entry must include it exactly.
        /// </summary>
        public static string CollectionConverter_Count
        {
            get
            {
                return ResourceManager.GetString("CollectionConverter_Count", resourceCulture);
            }
        }

        /// <summary>
        /// Short key; matched as a whole, so longer keys that contain it are unaffected.
        /// </summary>
        public static string ColumnName
        {
            get
            {
                return ResourceManager.GetString("ColumnName", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, looked up with resourceCulture like every other key.
        /// </summary>
        public static string ColumnsNotBinded
        {
            get
            {
                return ResourceManager.GetString("ColumnsNotBinded", resourceCulture);
            }
        }

        /// <summary>
        /// CompoundStorage, DataBaseStorage and FileStorage further down are three independent
        /// keys.
        /// </summary>
        public static string CompoundStorage
        {
            get
            {
                return ResourceManager.GetString("CompoundStorage", resourceCulture);
            }
        }

        /// <summary>
        /// Read anew on each access, so its language follows the current setting of Culture.
        /// </summary>
        public static string ContinueTrendClearQuestion
        {
            get
            {
                return ResourceManager.GetString("ContinueTrendClearQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// CopyingPens, MovingPens and RemovingPens further down are separate keys, each with its
        /// own entry.
        /// </summary>
        public static string CopyingPens
        {
            get
            {
                return ResourceManager.GetString("CopyingPens", resourceCulture);
            }
        }

        /// <summary>
        /// CreatePen and EditPen further down are resolved independently.
        /// </summary>
        public static string CreatePen
        {
            get
            {
                return ResourceManager.GetString("CreatePen", resourceCulture);
            }
        }

        /// <summary>
        /// CreatingCVSExporter and CreatingXMLExporter below are separate keys; exact casing of the
        /// capital letters matters.
        /// </summary>
        public static string CreatingCVSExporter
        {
            get
            {
                return ResourceManager.GetString("CreatingCVSExporter", resourceCulture);
            }
        }

        /// <summary>
        /// CreatingExporters and CreatingExportersErrorBadTemplate below are distinct; the shorter
        /// key is not a fallback for the longer.
        /// </summary>
        public static string CreatingExporters
        {
            get
            {
                return ResourceManager.GetString("CreatingExporters", resourceCulture);
            }
        }

        /// <summary>
        /// Matched in full, including its long suffix.
        /// </summary>
        public static string CreatingExportersErrorBadTemplate
        {
            get
            {
                return ResourceManager.GetString("CreatingExportersErrorBadTemplate", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart key to CreatingCVSExporter with its own entry.
        /// </summary>
        public static string CreatingXMLExporter
        {
            get
            {
                return ResourceManager.GetString("CreatingXMLExporter", resourceCulture);
            }
        }

        /// <summary>
        /// CsvExporterHeadline and XmlExporterHeadline further down are separate entries.
        /// </summary>
        public static string CsvExporterHeadline
        {
            get
            {
                return ResourceManager.GetString("CsvExporterHeadline", resourceCulture);
            }
        }

        /// <summary>
        /// CsvExporter_Category and CsvExporter_Description are two keys with underscores that must
        /// match exactly.
        /// </summary>
        public static string CsvExporter_Category
        {
            get
            {
                return ResourceManager.GetString("CsvExporter_Category", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of CsvExporter_Category, looked up on its own.
        /// </summary>
        public static string CsvExporter_Description
        {
            get
            {
                return ResourceManager.GetString("CsvExporter_Description", resourceCulture);
            }
        }

        /// <summary>
        /// DBHistoryStorageLicenseDescription, DBHistoryStorageLicenseDisabled and
        /// DBHistoryStorageNotLicensed are three independent keys; none falls back to another.
        /// </summary>
        public static string DBHistoryStorageLicenseDescription
        {
            get
            {
                return ResourceManager.GetString("DBHistoryStorageLicenseDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Second of the DBHistoryStorage keys; exact casing of DB applies.
        /// </summary>
        public static string DBHistoryStorageLicenseDisabled
        {
            get
            {
                return ResourceManager.GetString("DBHistoryStorageLicenseDisabled", resourceCulture);
            }
        }

        /// <summary>
        /// Third of the DBHistoryStorage keys, resolved separately from LicenseDescription and
        /// LicenseDisabled further down.
        /// </summary>
        public static string DBHistoryStorageNotLicensed
        {
            get
            {
                return ResourceManager.GetString("DBHistoryStorageNotLicensed", resourceCulture);
            }
        }

        /// <summary>
        /// First of the DSGrTags keys. Each is a separate entry; the shared prefix gives no
        /// grouping in the lookup itself.
        /// </summary>
        public static string DSGrTagsAttrName
        {
            get
            {
                return ResourceManager.GetString("DSGrTagsAttrName", resourceCulture);
            }
        }

        /// <summary>
        /// DSGrTagsAttrName and DSGrTagsAttrUserName are distinct keys; the longer is not derived
        /// from the shorter.
        /// </summary>
        public static string DSGrTagsAttrUserName
        {
            get
            {
                return ResourceManager.GetString("DSGrTagsAttrUserName", resourceCulture);
            }
        }

        /// <summary>
        /// Another DSGrTags key with its own entry and casing.
        /// </summary>
        public static string DSGrTagsPenName
        {
            get
            {
                return ResourceManager.GetString("DSGrTagsPenName", resourceCulture);
            }
        }

        /// <summary>
        /// Matched in full with exact casing, like the rest of the DSGrTags run.
        /// </summary>
        public static string DSGrTagsSettingsName
        {
            get
            {
                return ResourceManager.GetString("DSGrTagsSettingsName", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the DSGrTags keys; returns null if absent from all resource sets on the fallback
        /// path.
        /// </summary>
        public static string DSGrTagsUsing
        {
            get
            {
                return ResourceManager.GetString("DSGrTagsUsing", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of CompoundStorage and FileStorage; each storage key has its own entry.
        /// </summary>
        public static string DataBaseStorage
        {
            get
            {
                return ResourceManager.GetString("DataBaseStorage", resourceCulture);
            }
        }

        /// <summary>
        /// Returned unchanged from the resources.
        /// </summary>
        public static string DataInterruptionInformation
        {
            get
            {
                return ResourceManager.GetString("DataInterruptionInformation", resourceCulture);
            }
        }

        /// <summary>
        /// Plural key; a singular form would be a different key.
        /// </summary>
        public static string DataSources
        {
            get
            {
                return ResourceManager.GetString("DataSources", resourceCulture);
            }
        }

        /// <summary>
        /// This key shares its name with the System.DateTime type, but it is only a string literal
        /// passed to the lookup and has nothing to do with that type.
        /// </summary>
        public static string DateTime
        {
            get
            {
                return ResourceManager.GetString("DateTime", resourceCulture);
            }
        }

        /// <summary>
        /// DeleteAllSettingsGroupQuestion and DeleteSelectedSettingsGroupQuestion are separate
        /// entries.
        /// </summary>
        public static string DeleteAllSettingsGroupQuestion
        {
            get
            {
                return ResourceManager.GetString("DeleteAllSettingsGroupQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, read fresh each time.
        /// </summary>
        public static string DeleteAttributeLocatorQuestion
        {
            get
            {
                return ResourceManager.GetString("DeleteAttributeLocatorQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of DeleteAllSettingsGroupQuestion with a separate translation.
        /// </summary>
        public static string DeleteSelectedSettingsGroupQuestion
        {
            get
            {
                return ResourceManager.GetString("DeleteSelectedSettingsGroupQuestion", resourceCulture);
            }
        }

        /// <summary>
        /// DepthValue and IntervalValue further down are resolved independently.
        /// </summary>
        public static string DepthValue
        {
            get
            {
                return ResourceManager.GetString("DepthValue", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Description_ExporterBase keys. Each has a Property_ExporterBase counterpart
        /// further down; the two are separate entries, so translating one leaves the other on its
        /// fallback text.
        /// </summary>
        public static string Description_ExporterBase_FetchMode
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_FetchMode", resourceCulture);
            }
        }

        /// <summary>
        /// Description_ExporterBase_FetchStep and Description_ExporterBase_FetchStepUnit are
        /// different keys; the longer is not found by the shorter.
        /// </summary>
        public static string Description_ExporterBase_FetchStep
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_FetchStep", resourceCulture);
            }
        }

        /// <summary>
        /// Matched in full; the Unit suffix makes this a key of its own.
        /// </summary>
        public static string Description_ExporterBase_FetchStepUnit
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_FetchStepUnit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own Description_ entry, independent of Property_ExporterBase_FetchingTechnique.
        /// </summary>
        public static string Description_ExporterBase_FetchingTechnique
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_FetchingTechnique", resourceCulture);
            }
        }

        /// <summary>
        /// Separate key from Property_ExporterBase_MaxFetchRowCount.
        /// </summary>
        public static string Description_ExporterBase_MaxFetchRowCount
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_MaxFetchRowCount", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; culture fallback applies as usual.
        /// </summary>
        public static string Description_ExporterBase_OutputDirection
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_OutputDirection", resourceCulture);
            }
        }

        /// <summary>
        /// Description_ExporterBase_Pens, ExporterBase_Pens and Property_ExporterBase_Pens are
        /// three different keys.
        /// </summary>
        public static string Description_ExporterBase_Pens
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_Pens", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of Property_ExporterBase_PresetTime.
        /// </summary>
        public static string Description_ExporterBase_PresetTime
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_PresetTime", resourceCulture);
            }
        }

        /// <summary>
        /// Its own Description_ entry.
        /// </summary>
        public static string Description_ExporterBase_TimeDirection
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_TimeDirection", resourceCulture);
            }
        }

        /// <summary>
        /// Description_ExporterBase_TimeFormat, Property_ExporterBase_TimeFormat and
        /// Property_TabularTrend_TimeFormat are all separate keys.
        /// </summary>
        public static string Description_ExporterBase_TimeFormat
        {
            get
            {
                return ResourceManager.GetString("Description_ExporterBase_TimeFormat", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Description_Limit keys. The same limit names also appear under
        /// Property_Limit and Trend_ prefixes further down, and all three are independent entries.
        /// </summary>
        public static string Description_Limit_HighAlarmLimit
        {
            get
            {
                return ResourceManager.GetString("Description_Limit_HighAlarmLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_Limit_HighScaleLimit and Trend_HighScaleLimit.
        /// </summary>
        public static string Description_Limit_HighScaleLimit
        {
            get
            {
                return ResourceManager.GetString("Description_Limit_HighScaleLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry among the Description_Limit keys.
        /// </summary>
        public static string Description_Limit_HighWarningLimit
        {
            get
            {
                return ResourceManager.GetString("Description_Limit_HighWarningLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Matched in full; Low and High variants are distinct keys.
        /// </summary>
        public static string Description_Limit_LowAlarmLimit
        {
            get
            {
                return ResourceManager.GetString("Description_Limit_LowAlarmLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the other scale-limit keys.
        /// </summary>
        public static string Description_Limit_LowScaleLimit
        {
            get
            {
                return ResourceManager.GetString("Description_Limit_LowScaleLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the Description_Limit keys; returns null if missing from every resource set on
        /// the path.
        /// </summary>
        public static string Description_Limit_LowWarningLimit
        {
            get
            {
                return ResourceManager.GetString("Description_Limit_LowWarningLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, read with resourceCulture.
        /// </summary>
        public static string DirectionData
        {
            get
            {
                return ResourceManager.GetString("DirectionData", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CreatePen and from Trend_EditPens further down.
        /// </summary>
        public static string EditPen
        {
            get
            {
                return ResourceManager.GetString("EditPen", resourceCulture);
            }
        }

        /// <summary>
        /// EditPensVerb and EditPensVerbDescription are two entries.
        /// </summary>
        public static string EditPensVerb
        {
            get
            {
                return ResourceManager.GetString("EditPensVerb", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of EditPensVerb.
        /// </summary>
        public static string EditPensVerbDescription
        {
            get
            {
                return ResourceManager.GetString("EditPensVerbDescription", resourceCulture);
            }
        }

        /// <summary>
        /// EditSettingsGroupsVerb and its Description are separate keys.
        /// </summary>
        public static string EditSettingsGroupsVerb
        {
            get
            {
                return ResourceManager.GetString("EditSettingsGroupsVerb", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of EditSettingsGroupsVerb, resolved independently.
        /// </summary>
        public static string EditSettingsGroupsVerbDescription
        {
            get
            {
                return ResourceManager.GetString("EditSettingsGroupsVerbDescription", resourceCulture);
            }
        }

        /// <summary>
        /// ErrorExportToFile and ExportError further down are different keys.
        /// </summary>
        public static string ErrorExportToFile
        {
            get
            {
                return ResourceManager.GetString("ErrorExportToFile", resourceCulture);
            }
        }

        /// <summary>
        /// ErrorPath, InvalidPath and InvalidPathType further down are independent keys.
        /// </summary>
        public static string ErrorPath
        {
            get
            {
                return ResourceManager.GetString("ErrorPath", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ErrorWhenAsyncUpload
        {
            get
            {
                return ResourceManager.GetString("ErrorWhenAsyncUpload", resourceCulture);
            }
        }

        /// <summary>
        /// A long key matched in full with exact casing.
        /// </summary>
        public static string ErrorWhenLoadRemoteDataServiceNotSupported
        {
            get
            {
                return ResourceManager.GetString("ErrorWhenLoadRemoteDataServiceNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// The key mixes an underscore with camel casing; both must match the resource entry
        /// exactly.
        /// </summary>
        public static string Error_WrongDataTypeForTrend
        {
            get
            {
                return ResourceManager.GetString("Error_WrongDataTypeForTrend", resourceCulture);
            }
        }

        /// <summary>
        /// The lower-case or in the middle of this key is part of it; the match is case-sensitive.
        /// </summary>
        public static string ExportCanceledorNothingData
        {
            get
            {
                return ResourceManager.GetString("ExportCanceledorNothingData", resourceCulture);
            }
        }

        /// <summary>
        /// ExportCompleted and ExportStarted are separate entries.
        /// </summary>
        public static string ExportCompleted
        {
            get
            {
                return ResourceManager.GetString("ExportCompleted", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of ExportCompleted; read fresh each time.
        /// </summary>
        public static string ExportStarted
        {
            get
            {
                return ResourceManager.GetString("ExportStarted", resourceCulture);
            }
        }

        /// <summary>
        /// The key is spelled as shown; the resource entry must use the identical spelling to be
        /// found.
        /// </summary>
        public static string ExporterBase_Enviroment
        {
            get
            {
                return ResourceManager.GetString("ExporterBase_Enviroment", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Description_ExporterBase_Pens and Property_ExporterBase_Pens.
        /// </summary>
        public static string ExporterBase_Pens
        {
            get
            {
                return ResourceManager.GetString("ExporterBase_Pens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ExporterBase_SourceSetup
        {
            get
            {
                return ResourceManager.GetString("ExporterBase_SourceSetup", resourceCulture);
            }
        }

        /// <summary>
        /// ExporterPenBindingInvalid and ExporterPenBindingInvalidDescription are separate keys.
        /// </summary>
        public static string ExporterPenBindingInvalid
        {
            get
            {
                return ResourceManager.GetString("ExporterPenBindingInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of ExporterPenBindingInvalid; the longer key is not a fallback for the shorter
        /// or the reverse.
        /// </summary>
        public static string ExporterPenBindingInvalidDescription
        {
            get
            {
                return ResourceManager.GetString("ExporterPenBindingInvalidDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, independent of the two keys above.
        /// </summary>
        public static string ExporterPenBindingToPenNotValid
        {
            get
            {
                return ResourceManager.GetString("ExporterPenBindingToPenNotValid", resourceCulture);
            }
        }

        /// <summary>
        /// Returned unchanged.
        /// </summary>
        public static string ExporterPenInfo
        {
            get
            {
                return ResourceManager.GetString("ExporterPenInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from ExporterTagAttributeInfoEditor further down; the underscore makes them
        /// different keys.
        /// </summary>
        public static string ExporterTagAttributeInfo_Empty
        {
            get
            {
                return ResourceManager.GetString("ExporterTagAttributeInfo_Empty", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ExporterTroubleGroupName
        {
            get
            {
                return ResourceManager.GetString("ExporterTroubleGroupName", resourceCulture);
            }
        }

        /// <summary>
        /// The key is matched exactly as written, letter for letter; the resource entry must be
        /// spelled the same way.
        /// </summary>
        public static string FailedToGetEporterBase
        {
            get
            {
                return ResourceManager.GetString("FailedToGetEporterBase", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from FailedToGetEporterBase above, despite the similar names.
        /// </summary>
        public static string FailedToGetFileExporter
        {
            get
            {
                return ResourceManager.GetString("FailedToGetFileExporter", resourceCulture);
            }
        }

        /// <summary>
        /// Matched exactly as written; the resource file has to use the same spelling for this
        /// entry.
        /// </summary>
        public static string FileEventsExtenstionIsInvalid
        {
            get
            {
                return ResourceManager.GetString("FileEventsExtenstionIsInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// FileExporter_LogicalDiskIsFull and FileExporter_LogicalDiskNotFound are two independent
        /// entries.
        /// </summary>
        public static string FileExporter_LogicalDiskIsFull
        {
            get
            {
                return ResourceManager.GetString("FileExporter_LogicalDiskIsFull", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of FileExporter_LogicalDiskIsFull.
        /// </summary>
        public static string FileExporter_LogicalDiskNotFound
        {
            get
            {
                return ResourceManager.GetString("FileExporter_LogicalDiskNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; null only when missing, empty when stored empty.
        /// </summary>
        public static string FileNameIsEmpty
        {
            get
            {
                return ResourceManager.GetString("FileNameIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of CompoundStorage and DataBaseStorage.
        /// </summary>
        public static string FileStorage
        {
            get
            {
                return ResourceManager.GetString("FileStorage", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry read with resourceCulture.
        /// </summary>
        public static string FontSizeOutOfRange
        {
            get
            {
                return ResourceManager.GetString("FontSizeOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        /// Short key, matched whole.
        /// </summary>
        public static string FormatData
        {
            get
            {
                return ResourceManager.GetString("FormatData", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CheckFileSizeError and NotFreeSpaceOnDrive.
        /// </summary>
        public static string GetFreeSpaceError
        {
            get
            {
                return ResourceManager.GetString("GetFreeSpaceError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string GetHistoryAndValuesCompareError
        {
            get
            {
                return ResourceManager.GetString("GetHistoryAndValuesCompareError", resourceCulture);
            }
        }

        /// <summary>
        /// HistSettingsGroupNameFiltering, HistSourceGroupName and HistSourceNameFiltering are
        /// three distinct keys.
        /// </summary>
        public static string HistSettingsGroupNameFiltering
        {
            get
            {
                return ResourceManager.GetString("HistSettingsGroupNameFiltering", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of the filtering keys around it.
        /// </summary>
        public static string HistSourceGroupName
        {
            get
            {
                return ResourceManager.GetString("HistSourceGroupName", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistSourceNameFiltering
        {
            get
            {
                return ResourceManager.GetString("HistSourceNameFiltering", resourceCulture);
            }
        }

        /// <summary>
        /// HistoricalManagerNoReaderFor, HistoricalManagerNotSupported and
        /// HistoricalManagerSettingsChanged are separate from each other and from
        /// HistoricalManager.
        /// </summary>
        public static string HistoricalManagerNoReaderFor
        {
            get
            {
                return ResourceManager.GetString("HistoricalManagerNoReaderFor", resourceCulture);
            }
        }

        /// <summary>
        /// Whole-key match; HistoricalManager does not stand in for this key.
        /// </summary>
        public static string HistoricalManagerNotSupported
        {
            get
            {
                return ResourceManager.GetString("HistoricalManagerNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistoricalManagerSettingsChanged
        {
            get
            {
                return ResourceManager.GetString("HistoricalManagerSettingsChanged", resourceCulture);
            }
        }

        /// <summary>
        /// HistoricalServiceNotFound and HistoryServiceNotFound further down are two different
        /// keys.
        /// </summary>
        public static string HistoricalServiceNotFound
        {
            get
            {
                return ResourceManager.GetString("HistoricalServiceNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Returned exactly as stored, with no processing of its contents.
        /// </summary>
        public static string HistoryFileFilter
        {
            get
            {
                return ResourceManager.GetString("HistoryFileFilter", resourceCulture);
            }
        }

        /// <summary>
        /// HistoryGroupDataSource, HistoryGroupDataSourceChanged and
        /// HistoryGroupDataSourceWizardDescription are three separate entries.
        /// </summary>
        public static string HistoryGroupDataSource
        {
            get
            {
                return ResourceManager.GetString("HistoryGroupDataSource", resourceCulture);
            }
        }

        /// <summary>
        /// Longer key than HistoryGroupDataSource; matched in full.
        /// </summary>
        public static string HistoryGroupDataSourceChanged
        {
            get
            {
                return ResourceManager.GetString("HistoryGroupDataSourceChanged", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistoryGroupDataSourceWizardDescription
        {
            get
            {
                return ResourceManager.GetString("HistoryGroupDataSourceWizardDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Independent key.
        /// </summary>
        public static string HistoryItemSettingsNotSet
        {
            get
            {
                return ResourceManager.GetString("HistoryItemSettingsNotSet", resourceCulture);
            }
        }

        /// <summary>
        /// Plural key, separate from HistoryPens-like keys with other prefixes.
        /// </summary>
        public static string HistoryPens
        {
            get
            {
                return ResourceManager.GetString("HistoryPens", resourceCulture);
            }
        }

        /// <summary>
        /// Not the same key as HistoricalServiceNotFound above.
        /// </summary>
        public static string HistoryServiceNotFound
        {
            get
            {
                return ResourceManager.GetString("HistoryServiceNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HistorySettingsGroupNotFound at the top of the class.
        /// </summary>
        public static string HistorySettingsGroupOpenError
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupOpenError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySettingsGroups
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroups", resourceCulture);
            }
        }

        /// <summary>
        /// HistorySourceReadError and HistorySourceWriteError are distinct from
        /// OnlineHistorySourceReadError and OnlineHistorySourceWriteError further down.
        /// </summary>
        public static string HistorySourceReadError
        {
            get
            {
                return ResourceManager.GetString("HistorySourceReadError", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of HistorySourceReadError.
        /// </summary>
        public static string HistorySourceWriteError
        {
            get
            {
                return ResourceManager.GetString("HistorySourceWriteError", resourceCulture);
            }
        }

        /// <summary>
        /// IntervalNotSet, IntervalSizeError and IntervalValue are three keys with no shared text.
        /// </summary>
        public static string IntervalNotSet
        {
            get
            {
                return ResourceManager.GetString("IntervalNotSet", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string IntervalSizeError
        {
            get
            {
                return ResourceManager.GetString("IntervalSizeError", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of DepthValue.
        /// </summary>
        public static string IntervalValue
        {
            get
            {
                return ResourceManager.GetString("IntervalValue", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string InvalidContext
        {
            get
            {
                return ResourceManager.GetString("InvalidContext", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry, matched in full.
        /// </summary>
        public static string InvalidExporterHeader
        {
            get
            {
                return ResourceManager.GetString("InvalidExporterHeader", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from LocatorIsEmpty and NoLocatorAssigned further down.
        /// </summary>
        public static string InvalidLocatorNameError
        {
            get
            {
                return ResourceManager.GetString("InvalidLocatorNameError", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from InvalidPathType; whole-key match only.
        /// </summary>
        public static string InvalidPath
        {
            get
            {
                return ResourceManager.GetString("InvalidPath", resourceCulture);
            }
        }

        /// <summary>
        /// Longer companion of InvalidPath, looked up separately.
        /// </summary>
        public static string InvalidPathType
        {
            get
            {
                return ResourceManager.GetString("InvalidPathType", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string InvalidReportIntervalParameter
        {
            get
            {
                return ResourceManager.GetString("InvalidReportIntervalParameter", resourceCulture);
            }
        }

        /// <summary>
        /// Mixed underscores and lower case are part of the key and must match exactly.
        /// </summary>
        public static string Item_cannot_remove
        {
            get
            {
                return ResourceManager.GetString("Item_cannot_remove", resourceCulture);
            }
        }

        /// <summary>
        /// Independent key.
        /// </summary>
        public static string LocatorIsEmpty
        {
            get
            {
                return ResourceManager.GetString("LocatorIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// ManuallyLoadHistoryVerb and its Description are separate entries.
        /// </summary>
        public static string ManuallyLoadHistoryVerb
        {
            get
            {
                return ResourceManager.GetString("ManuallyLoadHistoryVerb", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of ManuallyLoadHistoryVerb.
        /// </summary>
        public static string ManuallyLoadHistoryVerbDescription
        {
            get
            {
                return ResourceManager.GetString("ManuallyLoadHistoryVerbDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CopyingPens and RemovingPens.
        /// </summary>
        public static string MovingPens
        {
            get
            {
                return ResourceManager.GetString("MovingPens", resourceCulture);
            }
        }

        /// <summary>
        /// NameExists and NameInvalid are distinct keys.
        /// </summary>
        public static string NameExists
        {
            get
            {
                return ResourceManager.GetString("NameExists", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NameInvalid
        {
            get
            {
                return ResourceManager.GetString("NameInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// Short key matched whole; NoBinding and other No-prefixed keys are unrelated entries.
        /// </summary>
        public static string NoData
        {
            get
            {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NoLocatorAssigned
        {
            get
            {
                return ResourceManager.GetString("NoLocatorAssigned", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NoPenAssigned
        {
            get
            {
                return ResourceManager.GetString("NoPenAssigned", resourceCulture);
            }
        }

        /// <summary>
        /// None, NotUsed and toStringNone further down are three separate keys, as are the
        /// PenLimitBindingType_None key and this one.
        /// </summary>
        public static string None
        {
            get
            {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NotCorrectTimeStampPoint
        {
            get
            {
                return ResourceManager.GetString("NotCorrectTimeStampPoint", resourceCulture);
            }
        }

        /// <summary>
        /// NotFoundAttribute, NotFoundAttributeInTag and NotFoundAttributeInTagDescription are
        /// separate; none falls back to another.
        /// </summary>
        public static string NotFoundAttribute
        {
            get
            {
                return ResourceManager.GetString("NotFoundAttribute", resourceCulture);
            }
        }

        /// <summary>
        /// Longer companion of NotFoundAttribute, matched in full.
        /// </summary>
        public static string NotFoundAttributeInTag
        {
            get
            {
                return ResourceManager.GetString("NotFoundAttributeInTag", resourceCulture);
            }
        }

        /// <summary>
        /// NotFoundTag and NotFoundTagDescription further down are separate entries.
        /// </summary>
        public static string NotFoundTag
        {
            get
            {
                return ResourceManager.GetString("NotFoundTag", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NotFoundThisPropertyName
        {
            get
            {
                return ResourceManager.GetString("NotFoundThisPropertyName", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of GetFreeSpaceError.
        /// </summary>
        public static string NotFreeSpaceOnDrive
        {
            get
            {
                return ResourceManager.GetString("NotFreeSpaceOnDrive", resourceCulture);
            }
        }

        /// <summary>
        /// First of the NotSupported_ keys; each stream kind has its own entry.
        /// </summary>
        public static string NotSupported_BufferedTrendStream
        {
            get
            {
                return ResourceManager.GetString("NotSupported_BufferedTrendStream", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from NotSupported_QueuedMemoryTrendStream below; the longer key is not found
        /// through this one.
        /// </summary>
        public static string NotSupported_MemoryTrendStream
        {
            get
            {
                return ResourceManager.GetString("NotSupported_MemoryTrendStream", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NotSupported_OnlineTrendStream
        {
            get
            {
                return ResourceManager.GetString("NotSupported_OnlineTrendStream", resourceCulture);
            }
        }

        /// <summary>
        /// Longer than NotSupported_MemoryTrendStream; matched in full.
        /// </summary>
        public static string NotSupported_QueuedMemoryTrendStream
        {
            get
            {
                return ResourceManager.GetString("NotSupported_QueuedMemoryTrendStream", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NotSupported_ReadOnlyCollection
        {
            get
            {
                return ResourceManager.GetString("NotSupported_ReadOnlyCollection", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Used further down and from BindingNotUsed.
        /// </summary>
        public static string NotUsed
        {
            get
            {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; unrelated to ExportCanceledorNothingData.
        /// </summary>
        public static string NothingToExport
        {
            get
            {
                return ResourceManager.GetString("NothingToExport", resourceCulture);
            }
        }

        /// <summary>
        /// ObjectDisposed_TrendStorageClosed and ObjectDisposed_TrendStreamClosed are two entries.
        /// </summary>
        public static string ObjectDisposed_TrendStorageClosed
        {
            get
            {
                return ResourceManager.GetString("ObjectDisposed_TrendStorageClosed", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of the key above.
        /// </summary>
        public static string ObjectDisposed_TrendStreamClosed
        {
            get
            {
                return ResourceManager.GetString("ObjectDisposed_TrendStreamClosed", resourceCulture);
            }
        }

        /// <summary>
        /// Lower-case and underscores are part of the key.
        /// </summary>
        public static string Object_not_tag
        {
            get
            {
                return ResourceManager.GetString("Object_not_tag", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string OneSettingsGroup
        {
            get
            {
                return ResourceManager.GetString("OneSettingsGroup", resourceCulture);
            }
        }

        /// <summary>
        /// Pen and Pens further down are separate keys.
        /// </summary>
        public static string Pen
        {
            get
            {
                return ResourceManager.GetString("Pen", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PenCannotClear
        {
            get
            {
                return ResourceManager.GetString("PenCannotClear", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PenCannotGetData
        {
            get
            {
                return ResourceManager.GetString("PenCannotGetData", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PenCollectionEditing
        {
            get
            {
                return ResourceManager.GetString("PenCollectionEditing", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PenDataFormatVersionChanged
        {
            get
            {
                return ResourceManager.GetString("PenDataFormatVersionChanged", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PenFixFormatSourceError
        {
            get
            {
                return ResourceManager.GetString("PenFixFormatSourceError", resourceCulture);
            }
        }

        /// <summary>
        /// PenFound and NPenFound further down are separate keys.
        /// </summary>
        public static string PenFound
        {
            get
            {
                return ResourceManager.GetString("PenFound", resourceCulture);
            }
        }

        /// <summary>
        /// First of the PenLimitBindingType keys; separate from BindingToConstant.
        /// </summary>
        public static string PenLimitBindingType_Constant
        {
            get
            {
                return ResourceManager.GetString("PenLimitBindingType_Constant", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from BindingToCurrentValue.
        /// </summary>
        public static string PenLimitBindingType_CurrentValue
        {
            get
            {
                return ResourceManager.GetString("PenLimitBindingType_CurrentValue", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from None and NoBinding.
        /// </summary>
        public static string PenLimitBindingType_None
        {
            get
            {
                return ResourceManager.GetString("PenLimitBindingType_None", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PenNotFoundInPath
        {
            get
            {
                return ResourceManager.GetString("PenNotFoundInPath", resourceCulture);
            }
        }

        /// <summary>
        /// Plural key, independent of Pen.
        /// </summary>
        public static string Pens
        {
            get
            {
                return ResourceManager.GetString("Pens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PointCount
        {
            get
            {
                return ResourceManager.GetString("PointCount", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from NotCorrectTimeStampPoint.
        /// </summary>
        public static string PointTimeStampError
        {
            get
            {
                return ResourceManager.GetString("PointTimeStampError", resourceCulture);
            }
        }

        /// <summary>
        /// PreparePen and PreparePens are two keys; the singular is not found through the plural.
        /// </summary>
        public static string PreparePen
        {
            get
            {
                return ResourceManager.GetString("PreparePen", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of PreparePen.
        /// </summary>
        public static string PreparePens
        {
            get
            {
                return ResourceManager.GetString("PreparePens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PrepareSaveData
        {
            get
            {
                return ResourceManager.GetString("PrepareSaveData", resourceCulture);
            }
        }

        /// <summary>
        /// PrimitiveTabularTrend_desc and PrimitiveTabularTrend_tooltip are separate entries, as
        /// are the two PrimitiveTrend keys below.
        /// </summary>
        public static string PrimitiveTabularTrend_desc
        {
            get
            {
                return ResourceManager.GetString("PrimitiveTabularTrend_desc", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PrimitiveTabularTrend_tooltip
        {
            get
            {
                return ResourceManager.GetString("PrimitiveTabularTrend_tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Shorter than PrimitiveTabularTrend_desc; the two are unrelated lookups.
        /// </summary>
        public static string PrimitiveTrend_desc
        {
            get
            {
                return ResourceManager.GetString("PrimitiveTrend_desc", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PrimitiveTrend_tooltip
        {
            get
            {
                return ResourceManager.GetString("PrimitiveTrend_tooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Primitives_command_group and Primitives_command_group_desc are two entries.
        /// </summary>
        public static string Primitives_command_group
        {
            get
            {
                return ResourceManager.GetString("Primitives_command_group", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of the key above.
        /// </summary>
        public static string Primitives_command_group_desc
        {
            get
            {
                return ResourceManager.GetString("Primitives_command_group_desc", resourceCulture);
            }
        }

        /// <summary>
        /// Property_Coefficient and Property_Coefficient_Source are separate keys.
        /// </summary>
        public static string Property_Coefficient
        {
            get
            {
                return ResourceManager.GetString("Property_Coefficient", resourceCulture);
            }
        }

        /// <summary>
        /// Longer companion, matched in full.
        /// </summary>
        public static string Property_Coefficient_Source
        {
            get
            {
                return ResourceManager.GetString("Property_Coefficient_Source", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Property_CsvExporter keys; each has its own entry.
        /// </summary>
        public static string Property_CsvExporter_Footers
        {
            get
            {
                return ResourceManager.GetString("Property_CsvExporter_Footers", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; Property_XmlExporter_Heads further down is a different key.
        /// </summary>
        public static string Property_CsvExporter_Headers
        {
            get
            {
                return ResourceManager.GetString("Property_CsvExporter_Headers", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_CsvExporter_LeftIndent
        {
            get
            {
                return ResourceManager.GetString("Property_CsvExporter_LeftIndent", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; returned as stored.
        /// </summary>
        public static string Property_CsvExporter_Separator
        {
            get
            {
                return ResourceManager.GetString("Property_CsvExporter_Separator", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_CsvExporter_TopOffset
        {
            get
            {
                return ResourceManager.GetString("Property_CsvExporter_TopOffset", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Property_ExporterBase keys; each is independent of its Description_
        /// counterpart.
        /// </summary>
        public static string Property_ExporterBase_ExporterNoDataValue
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_ExporterNoDataValue", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Description_ExporterBase_FetchMode.
        /// </summary>
        public static string Property_ExporterBase_FetchMode
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_FetchMode", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_ExporterBase_FetchStepUnit below.
        /// </summary>
        public static string Property_ExporterBase_FetchStep
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_FetchStep", resourceCulture);
            }
        }

        /// <summary>
        /// Matched in full; the Unit suffix makes this a key of its own.
        /// </summary>
        public static string Property_ExporterBase_FetchStepUnit
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_FetchStepUnit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_ExporterBase_FetchingTechnique
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_FetchingTechnique", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_ExporterBase_IsSendMessageToEventLog
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_IsSendMessageToEventLog", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_ExporterBase_IsVisibleProgress
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_IsVisibleProgress", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Description_ExporterBase_MaxFetchRowCount.
        /// </summary>
        public static string Property_ExporterBase_MaxFetchRowCount
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_MaxFetchRowCount", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_ExporterBase_OutputDirection
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_OutputDirection", resourceCulture);
            }
        }

        /// <summary>
        /// The key is matched exactly as written, so the resource entry must use the same spelling.
        /// </summary>
        public static string Property_ExporterBase_OuttypeQuality
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_OuttypeQuality", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ExporterBase_Pens and Description_ExporterBase_Pens.
        /// </summary>
        public static string Property_ExporterBase_Pens
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_Pens", resourceCulture);
            }
        }

        /// <summary>
        /// Property_ExporterBase_PointInIntervalIfMany and
        /// Property_ExporterBase_PointInIntervalIfNone are two entries.
        /// </summary>
        public static string Property_ExporterBase_PointInIntervalIfMany
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_PointInIntervalIfMany", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of the key above.
        /// </summary>
        public static string Property_ExporterBase_PointInIntervalIfNone
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_PointInIntervalIfNone", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_ExporterBase_PresetTime
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_PresetTime", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_ExporterBase_TimeDirection
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_TimeDirection", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_TabularTrend_TimeFormat.
        /// </summary>
        public static string Property_ExporterBase_TimeFormat
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterBase_TimeFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Property_ExporterCsv_Make and Property_ExporterXml_Make are separate keys.
        /// </summary>
        public static string Property_ExporterCsv_Make
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterCsv_Make", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of the key above.
        /// </summary>
        public static string Property_ExporterXml_Make
        {
            get
            {
                return ResourceManager.GetString("Property_ExporterXml_Make", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Property_FileExporter keys; each is looked up on its own.
        /// </summary>
        public static string Property_FileExporter_CheckDriveFreeSpace
        {
            get
            {
                return ResourceManager.GetString("Property_FileExporter_CheckDriveFreeSpace", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_FileExporter_DiskFailure
        {
            get
            {
                return ResourceManager.GetString("Property_FileExporter_DiskFailure", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_FileExporter_DriveFullPercent.
        /// </summary>
        public static string Property_FileExporter_DiskFull
        {
            get
            {
                return ResourceManager.GetString("Property_FileExporter_DiskFull", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_FileExporter_DriveFullPercent
        {
            get
            {
                return ResourceManager.GetString("Property_FileExporter_DriveFullPercent", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_FileExporter_FileNameHeader
        {
            get
            {
                return ResourceManager.GetString("Property_FileExporter_FileNameHeader", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_FileExporter_PathToSaveData
        {
            get
            {
                return ResourceManager.GetString("Property_FileExporter_PathToSaveData", resourceCulture);
            }
        }

        /// <summary>
        /// Property_LimitViewSettings keys are separate from the Property_Pen keys with similar
        /// endings, such as Property_Pen_DashStyle.
        /// </summary>
        public static string Property_LimitViewSettings_DashStyle
        {
            get
            {
                return ResourceManager.GetString("Property_LimitViewSettings_DashStyle", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_Pen_LineColor.
        /// </summary>
        public static string Property_LimitViewSettings_LineColor
        {
            get
            {
                return ResourceManager.GetString("Property_LimitViewSettings_LineColor", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_Pen_LineWidth.
        /// </summary>
        public static string Property_LimitViewSettings_LineWidth
        {
            get
            {
                return ResourceManager.GetString("Property_LimitViewSettings_LineWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Property_Limit keys are separate from the Description_Limit and Trend_ keys of the same
        /// limit names.
        /// </summary>
        public static string Property_Limit_HighAlarmLimit
        {
            get
            {
                return ResourceManager.GetString("Property_Limit_HighAlarmLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Limit_HighScaleLimit
        {
            get
            {
                return ResourceManager.GetString("Property_Limit_HighScaleLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Limit_HighWarningLimit
        {
            get
            {
                return ResourceManager.GetString("Property_Limit_HighWarningLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Limit_LowAlarmLimit
        {
            get
            {
                return ResourceManager.GetString("Property_Limit_LowAlarmLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Limit_LowScaleLimit
        {
            get
            {
                return ResourceManager.GetString("Property_Limit_LowScaleLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the Property_Limit keys.
        /// </summary>
        public static string Property_Limit_LowWarningLimit
        {
            get
            {
                return ResourceManager.GetString("Property_Limit_LowWarningLimit", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Property_Pen keys; each has its own entry.
        /// </summary>
        public static string Property_Pen_Binding
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_Binding", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_CacheData
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_CacheData", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_CompleteStraightLine
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_CompleteStraightLine", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_LimitViewSettings_DashStyle and Property_Trend_GridLineDashStyle.
        /// </summary>
        public static string Property_Pen_DashStyle
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_DashStyle", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_Data
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_Data", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_DrawingMode
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_DrawingMode", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_FillBrush
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_FillBrush", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_IncludeBounds
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_IncludeBounds", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_Interpolate
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_Interpolate", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_IsFilled
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_IsFilled", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_LimitViewSettings_LineColor.
        /// </summary>
        public static string Property_Pen_LineColor
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_LineColor", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_LimitViewSettings_LineWidth.
        /// </summary>
        public static string Property_Pen_LineWidth
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_LineWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_ProgressDelay
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_ProgressDelay", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Pen_ProgressOpacity
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_ProgressOpacity", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_ExporterBase_IsVisibleProgress.
        /// </summary>
        public static string Property_Pen_ShowProgress
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_ShowProgress", resourceCulture);
            }
        }

        /// <summary>
        /// Last of the Property_Pen keys.
        /// </summary>
        public static string Property_Pen_Visible
        {
            get
            {
                return ResourceManager.GetString("Property_Pen_Visible", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_ExporterBase_TimeFormat and the Property_Trend_TimeFormat keys.
        /// </summary>
        public static string Property_TabularTrend_TimeFormat
        {
            get
            {
                return ResourceManager.GetString("Property_TabularTrend_TimeFormat", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Property_Trend keys; each is looked up on its own.
        /// </summary>
        public static string Property_Trend_DrawingTime
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_DrawingTime", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_GridBackColor
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_GridBackColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_GridBorderColor
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_GridBorderColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_GridBorderWidth
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_GridBorderWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_GridLineColor
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_GridLineColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_GridLineDashStyle
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_GridLineDashStyle", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_GridLineWidth
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_GridLineWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_Trend_VerticalGridlineCount.
        /// </summary>
        public static string Property_Trend_HorizontalGridlineCount
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_HorizontalGridlineCount", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_IsAsync
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_IsAsync", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_IsLightPenSet
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_IsLightPenSet", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_LightPenColor
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_LightPenColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_LightPenDashStyle
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_LightPenDashStyle", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_LightPenWidth
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_LightPenWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from TrendLowerValueError.
        /// </summary>
        public static string Property_Trend_LowerValue
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_LowerValue", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_PenShowMode
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_PenShowMode", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ReferencePointCount
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ReferencePointCount", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_RefreshRate
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_RefreshRate", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ShownPenIndex
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ShownPenIndex", resourceCulture);
            }
        }

        /// <summary>
        /// Time-axis and value-axis keys are separate entries even where their suffixes match.
        /// </summary>
        public static string Property_Trend_TimeAxisLabelAlignment
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeAxisLabelAlignment", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_TimeAxisLabelColor
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeAxisLabelColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_TimeAxisLabelCount
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeAxisLabelCount", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_TimeAxisLabelFont
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeAxisLabelFont", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_TimeAxisScaleAdjustment
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeAxisScaleAdjustment", resourceCulture);
            }
        }

        /// <summary>
        /// Property_Trend_TimeFormat1 and Property_Trend_TimeFormat2 are two keys told apart only
        /// by the final digit.
        /// </summary>
        public static string Property_Trend_TimeFormat1
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeFormat1", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of Property_Trend_TimeFormat1.
        /// </summary>
        public static string Property_Trend_TimeFormat2
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeFormat2", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_TimeOffset
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeOffset", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_TabularTrend_TimeTypeMode.
        /// </summary>
        public static string Property_Trend_TimeTypeMode
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeTypeMode", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_TabularTrend_TimeWindowWidth.
        /// </summary>
        public static string Property_Trend_TimeWindowWidthInSeconds
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_TimeWindowWidthInSeconds", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from TrendUpperValueError.
        /// </summary>
        public static string Property_Trend_UpperValue
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_UpperValue", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ValueAxisAutoScale
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueAxisAutoScale", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart of Property_Trend_TimeAxisLabelAlignment with its own entry.
        /// </summary>
        public static string Property_Trend_ValueAxisLabelAlignment
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueAxisLabelAlignment", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ValueAxisLabelColor
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueAxisLabelColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ValueAxisLabelCount
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueAxisLabelCount", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ValueAxisLabelFont
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueAxisLabelFont", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ValueAxisScaleAdjustment
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueAxisScaleAdjustment", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_Trend_ValueFormat
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_ValueFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of Property_Trend_HorizontalGridlineCount.
        /// </summary>
        public static string Property_Trend_VerticalGridlineCount
        {
            get
            {
                return ResourceManager.GetString("Property_Trend_VerticalGridlineCount", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_CsvExporter_Footers.
        /// </summary>
        public static string Property_XmlExporter_Footers
        {
            get
            {
                return ResourceManager.GetString("Property_XmlExporter_Footers", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_CsvExporter_Headers.
        /// </summary>
        public static string Property_XmlExporter_Heads
        {
            get
            {
                return ResourceManager.GetString("Property_XmlExporter_Heads", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_XmlExporter_XslFileName
        {
            get
            {
                return ResourceManager.GetString("Property_XmlExporter_XslFileName", resourceCulture);
            }
        }

        /// <summary>
        /// Quality and QualityN are two keys.
        /// </summary>
        public static string Quality
        {
            get
            {
                return ResourceManager.GetString("Quality", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of Quality, matched in full.
        /// </summary>
        public static string QualityN
        {
            get
            {
                return ResourceManager.GetString("QualityN", resourceCulture);
            }
        }

        /// <summary>
        /// Question_RemovePen and Question_RemovePens are separate keys.
        /// </summary>
        public static string Question_RemovePen
        {
            get
            {
                return ResourceManager.GetString("Question_RemovePen", resourceCulture);
            }
        }

        /// <summary>
        /// Plural companion of the key above.
        /// </summary>
        public static string Question_RemovePens
        {
            get
            {
                return ResourceManager.GetString("Question_RemovePens", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WriterNotFound and from HistoricalManagerNoReaderFor.
        /// </summary>
        public static string ReaderNotFound
        {
            get
            {
                return ResourceManager.GetString("ReaderNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// RegisterInHistoryService and its Description are separate entries.
        /// </summary>
        public static string RegisterInHistoryService
        {
            get
            {
                return ResourceManager.GetString("RegisterInHistoryService", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of the key above.
        /// </summary>
        public static string RegisterInHistoryServiceDescription
        {
            get
            {
                return ResourceManager.GetString("RegisterInHistoryServiceDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The key is matched exactly as written.
        /// </summary>
        public static string RemovePensComplited
        {
            get
            {
                return ResourceManager.GetString("RemovePensComplited", resourceCulture);
            }
        }

        /// <summary>
        /// First of the RemoveTagPens keys; each has its own entry.
        /// </summary>
        public static string RemoveTagPens
        {
            get
            {
                return ResourceManager.GetString("RemoveTagPens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string RemoveTagPensApplyingChanges
        {
            get
            {
                return ResourceManager.GetString("RemoveTagPensApplyingChanges", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string RemoveTagPensDescription
        {
            get
            {
                return ResourceManager.GetString("RemoveTagPensDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string RemoveTagPensUndoDescription
        {
            get
            {
                return ResourceManager.GetString("RemoveTagPensUndoDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from MovingPens and CopyingPens.
        /// </summary>
        public static string RemovingPens
        {
            get
            {
                return ResourceManager.GetString("RemovingPens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SelectAttribute
        {
            get
            {
                return ResourceManager.GetString("SelectAttribute", resourceCulture);
            }
        }

        /// <summary>
        /// SelectTagForTrending and SelectTaggedObjectForTrending are separate keys.
        /// </summary>
        public static string SelectTagForTrending
        {
            get
            {
                return ResourceManager.GetString("SelectTagForTrending", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SelectTagOrHistorySource
        {
            get
            {
                return ResourceManager.GetString("SelectTagOrHistorySource", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SelectTagOrPen
        {
            get
            {
                return ResourceManager.GetString("SelectTagOrPen", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of SelectTagForTrending.
        /// </summary>
        public static string SelectTaggedObjectForTrending
        {
            get
            {
                return ResourceManager.GetString("SelectTaggedObjectForTrending", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SelectedAttributeNotTrending
        {
            get
            {
                return ResourceManager.GetString("SelectedAttributeNotTrending", resourceCulture);
            }
        }

        /// <summary>
        /// SelectedDataSourceNoData and SelectedDataSourceNotSupported are separate entries.
        /// </summary>
        public static string SelectedDataSourceNoData
        {
            get
            {
                return ResourceManager.GetString("SelectedDataSourceNoData", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SelectedDataSourceNotSupported
        {
            get
            {
                return ResourceManager.GetString("SelectedDataSourceNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// SettingsGroupNameCannotBeEmpty and SettingsGroupNameIsEmpty are two entries; neither
        /// falls back to the other.
        /// </summary>
        public static string SettingsGroupNameCannotBeEmpty
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupNameCannotBeEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupNameChanged
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupNameChanged", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of SettingsGroupNameCannotBeEmpty.
        /// </summary>
        public static string SettingsGroupNameIsEmpty
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupNameIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from SettingsGroupIdNotUnique.
        /// </summary>
        public static string SettingsGroupNameNotUnique
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupNameNotUnique", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string StorageNotOpened
        {
            get
            {
                return ResourceManager.GetString("StorageNotOpened", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SyncUpdateNotFound
        {
            get
            {
                return ResourceManager.GetString("SyncUpdateNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// SynchronizeAddedGroups, SynchronizeChangedGroups and SynchronizeRemovedGroups each have
        /// a Pens counterpart further down; all six are separate entries.
        /// </summary>
        public static string SynchronizeAddedGroups
        {
            get
            {
                return ResourceManager.GetString("SynchronizeAddedGroups", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SynchronizeChangedGroups
        {
            get
            {
                return ResourceManager.GetString("SynchronizeChangedGroups", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SynchronizeRemovedGroups
        {
            get
            {
                return ResourceManager.GetString("SynchronizeRemovedGroups", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Trend.
        /// </summary>
        public static string TabularTrend
        {
            get
            {
                return ResourceManager.GetString("TabularTrend", resourceCulture);
            }
        }

        /// <summary>
        /// TabularTrend_PenColumn and TabularTrend_TimeColumn are two entries.
        /// </summary>
        public static string TabularTrend_PenColumn
        {
            get
            {
                return ResourceManager.GetString("TabularTrend_PenColumn", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry; separate from TimeCell.
        /// </summary>
        public static string TabularTrend_TimeColumn
        {
            get
            {
                return ResourceManager.GetString("TabularTrend_TimeColumn", resourceCulture);
            }
        }

        /// <summary>
        /// TagGroupDataSourceWizardDescription and TagGroupDataSourceWizardName are separate keys.
        /// </summary>
        public static string TagGroupDataSourceWizardDescription
        {
            get
            {
                return ResourceManager.GetString("TagGroupDataSourceWizardDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TagGroupDataSourceWizardName
        {
            get
            {
                return ResourceManager.GetString("TagGroupDataSourceWizardName", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TagInAnotherGroup
        {
            get
            {
                return ResourceManager.GetString("TagInAnotherGroup", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TagLocatorChanged
        {
            get
            {
                return ResourceManager.GetString("TagLocatorChanged", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from TaggedObjectNotFoundDescription.
        /// </summary>
        public static string TaggedObjectNotFound
        {
            get
            {
                return ResourceManager.GetString("TaggedObjectNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// The TaggetObjectRemovePens keys are matched exactly as written, so the resource entries
        /// must use the same spelling.
        /// </summary>
        public static string TaggetObjectRemovePens
        {
            get
            {
                return ResourceManager.GetString("TaggetObjectRemovePens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TaggetObjectRemovePensDescription
        {
            get
            {
                return ResourceManager.GetString("TaggetObjectRemovePensDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TaggetObjectRemovePensMessage
        {
            get
            {
                return ResourceManager.GetString("TaggetObjectRemovePensMessage", resourceCulture);
            }
        }

        /// <summary>
        /// Matched exactly as written, including the spelling of the final word.
        /// </summary>
        public static string TaggetObjectRemovePensUndoDesciption
        {
            get
            {
                return ResourceManager.GetString("TaggetObjectRemovePensUndoDesciption", resourceCulture);
            }
        }

        /// <summary>
        /// Time, TimeStamp and TimeCell are separate keys.
        /// </summary>
        public static string Time
        {
            get
            {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TimeSettingsChanged
        {
            get
            {
                return ResourceManager.GetString("TimeSettingsChanged", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TimeStamp
        {
            get
            {
                return ResourceManager.GetString("TimeStamp", resourceCulture);
            }
        }

        /// <summary>
        /// Short key, matched whole.
        /// </summary>
        public static string Trend
        {
            get
            {
                return ResourceManager.GetString("Trend", resourceCulture);
            }
        }

        /// <summary>
        /// TrendDataSourceWizardDescription and TrendDataSourceWizardName are separate entries.
        /// </summary>
        public static string TrendDataSourceWizardDescription
        {
            get
            {
                return ResourceManager.GetString("TrendDataSourceWizardDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendDataSourceWizardName
        {
            get
            {
                return ResourceManager.GetString("TrendDataSourceWizardName", resourceCulture);
            }
        }

        /// <summary>
        /// TrendInsertRangeError and TrendInsertReplaceRangeError are separate keys.
        /// </summary>
        public static string TrendInsertRangeError
        {
            get
            {
                return ResourceManager.GetString("TrendInsertRangeError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendInsertReplaceRangeError
        {
            get
            {
                return ResourceManager.GetString("TrendInsertReplaceRangeError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendLowerValueError
        {
            get
            {
                return ResourceManager.GetString("TrendLowerValueError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendPenNotBound
        {
            get
            {
                return ResourceManager.GetString("TrendPenNotBound", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HistorySourceReadError.
        /// </summary>
        public static string TrendReadError
        {
            get
            {
                return ResourceManager.GetString("TrendReadError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendRemoteUpdateError
        {
            get
            {
                return ResourceManager.GetString("TrendRemoteUpdateError", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendRemoveRangeError
        {
            get
            {
                return ResourceManager.GetString("TrendRemoveRangeError", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from TrendInsertReplaceRangeError.
        /// </summary>
        public static string TrendReplaceRangeError
        {
            get
            {
                return ResourceManager.GetString("TrendReplaceRangeError", resourceCulture);
            }
        }

        /// <summary>
        /// Matched exactly as written; the resource entry must use the same spelling.
        /// </summary>
        public static string TrendSavedSuccessfull
        {
            get
            {
                return ResourceManager.GetString("TrendSavedSuccessfull", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendUpperValueError
        {
            get
            {
                return ResourceManager.GetString("TrendUpperValueError", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HistorySourceWriteError.
        /// </summary>
        public static string TrendWriteError
        {
            get
            {
                return ResourceManager.GetString("TrendWriteError", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from EditPensVerb.
        /// </summary>
        public static string Trend_EditPens
        {
            get
            {
                return ResourceManager.GetString("Trend_EditPens", resourceCulture);
            }
        }

        /// <summary>
        /// First of the Trend_ limit keys, separate from the Property_Limit and Description_Limit
        /// keys of the same names.
        /// </summary>
        public static string Trend_HighAlarmLimit
        {
            get
            {
                return ResourceManager.GetString("Trend_HighAlarmLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trend_HighScaleLimit
        {
            get
            {
                return ResourceManager.GetString("Trend_HighScaleLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trend_HighWarningLimit
        {
            get
            {
                return ResourceManager.GetString("Trend_HighWarningLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trend_LowAlarmLimit
        {
            get
            {
                return ResourceManager.GetString("Trend_LowAlarmLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trend_LowScaleLimit
        {
            get
            {
                return ResourceManager.GetString("Trend_LowScaleLimit", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trend_LowWarningLimit
        {
            get
            {
                return ResourceManager.GetString("Trend_LowWarningLimit", resourceCulture);
            }
        }

        /// <summary>
        /// The TroubleDescription_ and TroubleName_ keys for each subject are separate entries.
        /// </summary>
        public static string TroubleDescription_InvalidHistorySettingsGroups
        {
            get
            {
                return ResourceManager.GetString("TroubleDescription_InvalidHistorySettingsGroups", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleDescription_InvalidHistorySources
        {
            get
            {
                return ResourceManager.GetString("TroubleDescription_InvalidHistorySources", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleDescription_InvalidTrendPens
        {
            get
            {
                return ResourceManager.GetString("TroubleDescription_InvalidTrendPens", resourceCulture);
            }
        }

        /// <summary>
        /// TroubleHistoryGroupInvalidReference has Description, Details and Null variants further
        /// down, each a separate key.
        /// </summary>
        public static string TroubleHistoryGroupInvalidReference
        {
            get
            {
                return ResourceManager.GetString("TroubleHistoryGroupInvalidReference", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleHistoryGroupInvalidReferenceDescription
        {
            get
            {
                return ResourceManager.GetString("TroubleHistoryGroupInvalidReferenceDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleName_InvalidHistorySettingsGroups
        {
            get
            {
                return ResourceManager.GetString("TroubleName_InvalidHistorySettingsGroups", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleName_InvalidHistorySources
        {
            get
            {
                return ResourceManager.GetString("TroubleName_InvalidHistorySources", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleName_InvalidTrendPens
        {
            get
            {
                return ResourceManager.GetString("TroubleName_InvalidTrendPens", resourceCulture);
            }
        }

        /// <summary>
        /// Trouble_DataSourceDescriptorLocator and its _desc and _details variants are three
        /// entries.
        /// </summary>
        public static string Trouble_DataSourceDescriptorLocator
        {
            get
            {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trouble_DataSourceDescriptorLocator_desc
        {
            get
            {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator_desc", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Trouble_DataSourceDescriptorLocator_details
        {
            get
            {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator_details", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TryWriteDuplicateTimeStamp
        {
            get
            {
                return ResourceManager.GetString("TryWriteDuplicateTimeStamp", resourceCulture);
            }
        }

        /// <summary>
        /// TryWriteWrongData and TryWriteWrongDataList are separate keys.
        /// </summary>
        public static string TryWriteWrongData
        {
            get
            {
                return ResourceManager.GetString("TryWriteWrongData", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TryWriteWrongDataList
        {
            get
            {
                return ResourceManager.GetString("TryWriteWrongDataList", resourceCulture);
            }
        }

        /// <summary>
        /// UndoCommand_Object_Property and UndoCommand_Primitive_Property are separate entries.
        /// </summary>
        public static string UndoCommand_Object_Property
        {
            get
            {
                return ResourceManager.GetString("UndoCommand_Object_Property", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string UndoCommand_Primitive_Property
        {
            get
            {
                return ResourceManager.GetString("UndoCommand_Primitive_Property", resourceCulture);
            }
        }

        /// <summary>
        /// UndoCommand_Trend_AddPen and UndoCommand_Trend_RemovePen are separate entries.
        /// </summary>
        public static string UndoCommand_Trend_AddPen
        {
            get
            {
                return ResourceManager.GetString("UndoCommand_Trend_AddPen", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string UndoCommand_Trend_RemovePen
        {
            get
            {
                return ResourceManager.GetString("UndoCommand_Trend_RemovePen", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from WaitForUpdateHistorySources.
        /// </summary>
        public static string UpdateHistorySources
        {
            get
            {
                return ResourceManager.GetString("UpdateHistorySources", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from NotUsed.
        /// </summary>
        public static string Used
        {
            get
            {
                return ResourceManager.GetString("Used", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Value
        {
            get
            {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ArgumentOutOfRange.
        /// </summary>
        public static string ValueOutOfRange
        {
            get
            {
                return ResourceManager.GetString("ValueOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string WaitForUpdateHistorySources
        {
            get
            {
                return ResourceManager.GetString("WaitForUpdateHistorySources", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string WaitForUpdatingAttributes
        {
            get
            {
                return ResourceManager.GetString("WaitForUpdatingAttributes", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string WriterNotFound
        {
            get
            {
                return ResourceManager.GetString("WriterNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string WrongAsyncResultArg
        {
            get
            {
                return ResourceManager.GetString("WrongAsyncResultArg", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of CsvExporterHeadline.
        /// </summary>
        public static string XmlExporterHeadline
        {
            get
            {
                return ResourceManager.GetString("XmlExporterHeadline", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string XmlExporter_Category
        {
            get
            {
                return ResourceManager.GetString("XmlExporter_Category", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string XmlExporter_Description
        {
            get
            {
                return ResourceManager.GetString("XmlExporter_Description", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string YesSmall
        {
            get
            {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }

        /// <summary>
        /// The key begins with a lower-case t, and the case-sensitive match requires the resource
        /// entry to begin the same way.
        /// </summary>
        public static string toStringNone
        {
            get
            {
                return ResourceManager.GetString("toStringNone", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ArgumentMismatchExpectedType
        {
            get
            {
                return ResourceManager.GetString("ArgumentMismatchExpectedType", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ArgumentMustBeIHistorySettingsGroup
        {
            get
            {
                return ResourceManager.GetString("ArgumentMustBeIHistorySettingsGroup", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ArgumentOutOfRange
        {
            get
            {
                return ResourceManager.GetString("ArgumentOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ArgumentTimePeriod
        {
            get
            {
                return ResourceManager.GetString("ArgumentTimePeriod", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string AttributeNotTrendingDescription
        {
            get
            {
                return ResourceManager.GetString("AttributeNotTrendingDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Matched exactly as written.
        /// </summary>
        public static string ClickToAddTend
        {
            get
            {
                return ResourceManager.GetString("ClickToAddTend", resourceCulture);
            }
        }

        /// <summary>
        /// CompareHistoryDescription and CompareHistoryVerb are separate entries.
        /// </summary>
        public static string CompareHistoryDescription
        {
            get
            {
                return ResourceManager.GetString("CompareHistoryDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string CompareHistoryVerb
        {
            get
            {
                return ResourceManager.GetString("CompareHistoryVerb", resourceCulture);
            }
        }

        /// <summary>
        /// DataSourceTroubleDetails and DataSourceTroubleDetailsNullReference are separate keys.
        /// </summary>
        public static string DataSourceTroubleDetails
        {
            get
            {
                return ResourceManager.GetString("DataSourceTroubleDetails", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string DataSourceTroubleDetailsNullReference
        {
            get
            {
                return ResourceManager.GetString("DataSourceTroubleDetailsNullReference", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ExporterNotLicensed
        {
            get
            {
                return ResourceManager.GetString("ExporterNotLicensed", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string GranulationParameterInvalidValue
        {
            get
            {
                return ResourceManager.GetString("GranulationParameterInvalidValue", resourceCulture);
            }
        }

        /// <summary>
        /// HistorySettingsGroupAdded, HistorySettingsGroupRemoved, HistorySettingsGroupSet and
        /// HistorySettingsGroupsCleared are separate entries.
        /// </summary>
        public static string HistorySettingsGroupAdded
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupAdded", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySettingsGroupRemoved
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupRemoved", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySettingsGroupSet
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupSet", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySettingsGroupsCleared
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupsCleared", resourceCulture);
            }
        }

        /// <summary>
        /// The HistorySource_node keys are each separate entries.
        /// </summary>
        public static string HistorySource_node_added
        {
            get
            {
                return ResourceManager.GetString("HistorySource_node_added", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySource_node_removed
        {
            get
            {
                return ResourceManager.GetString("HistorySource_node_removed", resourceCulture);
            }
        }

        /// <summary>
        /// Matched exactly as written.
        /// </summary>
        public static string HistorySource_node_setted
        {
            get
            {
                return ResourceManager.GetString("HistorySource_node_setted", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySource_nodes_cleared
        {
            get
            {
                return ResourceManager.GetString("HistorySource_nodes_cleared", resourceCulture);
            }
        }

        /// <summary>
        /// HistorySources_down and HistorySources_up are separate entries.
        /// </summary>
        public static string HistorySources_down
        {
            get
            {
                return ResourceManager.GetString("HistorySources_down", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string HistorySources_up
        {
            get
            {
                return ResourceManager.GetString("HistorySources_up", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ItemNotFound_HistorySettingsGroupWithSpecifiedName
        {
            get
            {
                return ResourceManager.GetString("ItemNotFound_HistorySettingsGroupWithSpecifiedName", resourceCulture);
            }
        }

        /// <summary>
        /// LicenseDescription and LicenseDisabled are separate from the DBHistoryStorage license
        /// keys.
        /// </summary>
        public static string LicenseDescription
        {
            get
            {
                return ResourceManager.GetString("LicenseDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string LicenseDisabled
        {
            get
            {
                return ResourceManager.GetString("LicenseDisabled", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from PenFound.
        /// </summary>
        public static string NPenFound
        {
            get
            {
                return ResourceManager.GetString("NPenFound", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NTagsFound
        {
            get
            {
                return ResourceManager.GetString("NTagsFound", resourceCulture);
            }
        }

        /// <summary>
        /// NameCannotBeAsDefault and NameMustBeDefault are separate keys.
        /// </summary>
        public static string NameCannotBeAsDefault
        {
            get
            {
                return ResourceManager.GetString("NameCannotBeAsDefault", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NameMustBeDefault
        {
            get
            {
                return ResourceManager.GetString("NameMustBeDefault", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NoBinding
        {
            get
            {
                return ResourceManager.GetString("NoBinding", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NotFoundAttributeInTagDescription
        {
            get
            {
                return ResourceManager.GetString("NotFoundAttributeInTagDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string NotFoundTagDescription
        {
            get
            {
                return ResourceManager.GetString("NotFoundTagDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HistorySourceReadError.
        /// </summary>
        public static string OnlineHistorySourceReadError
        {
            get
            {
                return ResourceManager.GetString("OnlineHistorySourceReadError", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from HistorySourceWriteError.
        /// </summary>
        public static string OnlineHistorySourceWriteError
        {
            get
            {
                return ResourceManager.GetString("OnlineHistorySourceWriteError", resourceCulture);
            }
        }

        /// <summary>
        /// PreviewHistoryTagPens and PreviewHistoryTagPensDescription are separate entries.
        /// </summary>
        public static string PreviewHistoryTagPens
        {
            get
            {
                return ResourceManager.GetString("PreviewHistoryTagPens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string PreviewHistoryTagPensDescription
        {
            get
            {
                return ResourceManager.GetString("PreviewHistoryTagPensDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ResolveErrors
        {
            get
            {
                return ResourceManager.GetString("ResolveErrors", resourceCulture);
            }
        }

        /// <summary>
        /// SettingsGroupIdNotUnique and SettingsGroupInvalidId are separate entries.
        /// </summary>
        public static string SettingsGroupIdNotUnique
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupIdNotUnique", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupInvalidId
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupInvalidId", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart of SynchronizeAddedGroups with its own entry.
        /// </summary>
        public static string SynchronizeAddedPens
        {
            get
            {
                return ResourceManager.GetString("SynchronizeAddedPens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SynchronizeChangedPens
        {
            get
            {
                return ResourceManager.GetString("SynchronizeChangedPens", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SynchronizeRemovedPens
        {
            get
            {
                return ResourceManager.GetString("SynchronizeRemovedPens", resourceCulture);
            }
        }

        /// <summary>
        /// Companion of TaggedObjectNotFound.
        /// </summary>
        public static string TaggedObjectNotFoundDescription
        {
            get
            {
                return ResourceManager.GetString("TaggedObjectNotFoundDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TimeCell
        {
            get
            {
                return ResourceManager.GetString("TimeCell", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendSourceNotSet
        {
            get
            {
                return ResourceManager.GetString("TrendSourceNotSet", resourceCulture);
            }
        }

        /// <summary>
        /// The Trending keys are separate entries.
        /// </summary>
        public static string TrendingNodeNotFound
        {
            get
            {
                return ResourceManager.GetString("TrendingNodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendingTagAttributeInvalidType
        {
            get
            {
                return ResourceManager.GetString("TrendingTagAttributeInvalidType", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendingTagAttributeNotFound
        {
            get
            {
                return ResourceManager.GetString("TrendingTagAttributeNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendingTagNotFound
        {
            get
            {
                return ResourceManager.GetString("TrendingTagNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleHistoryGroupInvalidReferenceDetails
        {
            get
            {
                return ResourceManager.GetString("TroubleHistoryGroupInvalidReferenceDetails", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TroubleHistoryGroupInvalidReferenceNull
        {
            get
            {
                return ResourceManager.GetString("TroubleHistoryGroupInvalidReferenceNull", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string UnknownHistorySettingsGroupStorageTypeId
        {
            get
            {
                return ResourceManager.GetString("UnknownHistorySettingsGroupStorageTypeId", resourceCulture);
            }
        }

        /// <summary>
        /// The Property_PenPoints keys are separate from the Property_TrendPointStyle keys.
        /// </summary>
        public static string Property_PenPoints_PenPointStyleType
        {
            get
            {
                return ResourceManager.GetString("Property_PenPoints_PenPointStyleType", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_PenPoints_PointColor
        {
            get
            {
                return ResourceManager.GetString("Property_PenPoints_PointColor", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from Property_TrendPointStyle_PointRadius.
        /// </summary>
        public static string Property_PenPoints_PointRadius
        {
            get
            {
                return ResourceManager.GetString("Property_PenPoints_PointRadius", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_TrendPointStyle_PointRadius
        {
            get
            {
                return ResourceManager.GetString("Property_TrendPointStyle_PointRadius", resourceCulture);
            }
        }

        /// <summary>
        /// The three TrendPointStyle quality-color keys are separate entries.
        /// </summary>
        public static string Property_TrendPointStyle_GoodQualityColor
        {
            get
            {
                return ResourceManager.GetString("Property_TrendPointStyle_GoodQualityColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_TrendPointStyle_UncertainQualityColor
        {
            get
            {
                return ResourceManager.GetString("Property_TrendPointStyle_UncertainQualityColor", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_TrendPointStyle_BadQualityColor
        {
            get
            {
                return ResourceManager.GetString("Property_TrendPointStyle_BadQualityColor", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from CollectionConverter_Count.
        /// </summary>
        public static string TrendPensConverter_Count
        {
            get
            {
                return ResourceManager.GetString("TrendPensConverter_Count", resourceCulture);
            }
        }

        /// <summary>
        /// The TrendPensEditorForm keys are each separate entries.
        /// </summary>
        public static string TrendPensEditorForm_Title
        {
            get
            {
                return ResourceManager.GetString("TrendPensEditorForm_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendPensEditorForm_Add
        {
            get
            {
                return ResourceManager.GetString("TrendPensEditorForm_Add", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendPensEditorForm_Remove
        {
            get
            {
                return ResourceManager.GetString("TrendPensEditorForm_Remove", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendPensEditorForm_OK
        {
            get
            {
                return ResourceManager.GetString("TrendPensEditorForm_OK", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendPensEditorForm_Cancel
        {
            get
            {
                return ResourceManager.GetString("TrendPensEditorForm_Cancel", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string TrendPensEditorForm_NewPenName
        {
            get
            {
                return ResourceManager.GetString("TrendPensEditorForm_NewPenName", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_PenColumn_ValueType
        {
            get
            {
                return ResourceManager.GetString("Property_PenColumn_ValueType", resourceCulture);
            }
        }

        /// <summary>
        /// ExporterMoveOptions and its _Headlines and _PenNames variants are separate entries.
        /// </summary>
        public static string ExporterMoveOptions
        {
            get
            {
                return ResourceManager.GetString("ExporterMoveOptions", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ExporterMoveOptions_Headlines
        {
            get
            {
                return ResourceManager.GetString("ExporterMoveOptions_Headlines", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ExporterMoveOptions_PenNames
        {
            get
            {
                return ResourceManager.GetString("ExporterMoveOptions_PenNames", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string ExportAskToRetry
        {
            get
            {
                return ResourceManager.GetString("ExportAskToRetry", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ExporterTagAttributeInfo_Empty.
        /// </summary>
        public static string ExporterTagAttributeInfoEditor
        {
            get
            {
                return ResourceManager.GetString("ExporterTagAttributeInfoEditor", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from ErrorExportToFile.
        /// </summary>
        public static string ExportError
        {
            get
            {
                return ResourceManager.GetString("ExportError", resourceCulture);
            }
        }

        /// <summary>
        /// The Property_TabularTrend keys are separate entries.
        /// </summary>
        public static string Property_TabularTrend_Direction
        {
            get
            {
                return ResourceManager.GetString("Property_TabularTrend_Direction", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_TabularTrend_TimeTypeMode
        {
            get
            {
                return ResourceManager.GetString("Property_TabularTrend_TimeTypeMode", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_TabularTrend_TimeWindowWidth
        {
            get
            {
                return ResourceManager.GetString("Property_TabularTrend_TimeWindowWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string Property_TabularTrend_NullValue
        {
            get
            {
                return ResourceManager.GetString("Property_TabularTrend_NullValue", resourceCulture);
            }
        }

        /// <summary>
        /// The AddNewPenDialog keys are separate entries.
        /// </summary>
        public static string AddNewPenDialog_Title
        {
            get
            {
                return ResourceManager.GetString("AddNewPenDialog_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string AddNewPenDialog_ForObject
        {
            get
            {
                return ResourceManager.GetString("AddNewPenDialog_ForObject", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string AddNewPenDialog_ForTag
        {
            get
            {
                return ResourceManager.GetString("AddNewPenDialog_ForTag", resourceCulture);
            }
        }

        /// <summary>
        /// The SettingsGroupStorageControl keys are each separate entries.
        /// </summary>
        public static string SettingsGroupStorageControl_FilePath
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_FilePath", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupStorageControl_FolderPath
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_FolderPath", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupStorageControl_Check
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_Check", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupStorageControl_PathEmpty
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_PathEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupStorageControl_PathUsed
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_PathUsed", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupStorageControl_Connection
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_Connection", resourceCulture);
            }
        }

        /// <summary>
        /// Its own entry.
        /// </summary>
        public static string SettingsGroupStorageControl_NoConnection
        {
            get
            {
                return ResourceManager.GetString("SettingsGroupStorageControl_NoConnection", resourceCulture);
            }
        }

        /// <summary>
        /// Last key in the class; like every getter above, it returns null rather than throwing
        /// when its entry is missing from every resource set on the fallback path.
        /// </summary>
        public static string TrendSourceBindingForm_Title
        {
            get
            {
                return ResourceManager.GetString("TrendSourceBindingForm_Title", resourceCulture);
            }
        }
    }
}
