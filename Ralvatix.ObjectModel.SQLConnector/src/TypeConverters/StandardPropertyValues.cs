/*
 * Type converters for four ADO.NET enumerations let a property grid show CommandType,
 * DataRowVersion, DbType and ParameterDirection values under localized names, and turn a chosen or
 * typed name back into the enum value. ConvertTo looks up the enum member's name with LR.GetString
 * and falls back to the plain name. ConvertFrom compares the text against fixed Strings resource
 * properties. Each converter builds its standard values list once, in a static field shared by all
 * its instances, under a lock. The DbType converter filters its list by feeding each localized
 * name back through its own ConvertFrom, so those two methods must stay in step.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;

using Ralvatix.ObjectModel.SQLConnector.Resources;

namespace Ralvatix.ObjectModel.SQLConnector.TypeConverters
{
    /// <summary>
    /// Shows command types in the property grid under their localized names and maps those names
    /// back to CommandType values.
    /// </summary>
    public class CommandTypeTypeConverter : TypeConverter
    {
        /// <summary>
        /// Every converter here locks on the literal "values". String literals are interned, so all
        /// four converters share one lock object, and their first builds wait on one another.
        /// </summary>
        private const string ValuesLock = "values";

        #region CanConvertTo

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            // Only string is reported as a target, and ConvertTo below returns a string whatever
            // destinationType it is given.
            return destinationType == typeof(string);
        }
        #endregion

        #region ConvertTo

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value,
            Type destinationType)
        {
            // A null value gives null rather than an empty string.
            if (value == null)
                return null;

            // Falls back to the enum name when no localized string exists for it, so a missing
            // resource still shows a readable value.
            if (LR.GetString(value.ToString()) != null)
                return LR.GetString(value.ToString());
            
            return value.ToString();
        }
        #endregion

        #region CanConvertFrom

        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {

            if (sourceType == typeof(string))
                return true;
            // Other source types are left to TypeConverter, whose base answer is true only for
            // InstanceDescriptor.
            return base.CanConvertFrom(context, sourceType);
        }
        #endregion

        #region ConvertFrom

        public override object ConvertFrom(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // Only exact, case-sensitive matches of the current culture's strings are
                // recognized; any other string goes to the base converter.
                if ( stringValue.Equals(Strings.Text) )
                    return CommandType.Text;
                if (stringValue.Equals(Strings.TableDirect))
                    return CommandType.TableDirect;
                if (stringValue.Equals(Strings.StoredProcedure))
                    return CommandType.StoredProcedure;
            }
            // Non-string values and strings matching none of the three names end up here. The base
            // TypeConverter then throws NotSupportedException unless the value is an
            // InstanceDescriptor.
            return base.ConvertFrom(context, culture, value);
        }
        #endregion

        #region GetStandardValuesSupported

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // GetStandardValuesExclusive is not overridden, so its base answer of false lets the
            // grid accept typed text as well as list picks. That typed text must still match a
            // resource string exactly in ConvertFrom.
            return true;
        }
        #endregion

        /// <summary>
        /// Because this field is static, one list per converter type serves every instance and
        /// every property that uses it. It stays null until the first GetStandardValues call.
        /// </summary>
        private static StandardValuesCollection StandartValues;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
	        // Double-checked lazy build: the collection is shared by all instances and built once,
	        // on first request.
	        if (StandartValues == null) 
		        lock(ValuesLock) {
			        if(StandartValues == null) {
                        ArrayList list = new ArrayList();
                        // For CommandType.StoredProcedure the lookup key is "StoredProcedure".
                        // With a localized entry the list gets that text; otherwise it gets the
                        // bare name, which ConvertFrom maps back only if it equals
                        // Strings.StoredProcedure.
                        foreach ( CommandType item in Enum.GetValues(typeof(CommandType)))
                        {
                            // The standard values list holds display strings, not CommandType
                            // values, so a chosen entry comes back through ConvertFrom.
                            if ( LR.GetString(item.ToString()) != null )
                                list.Add( LR.GetString(item.ToString()));
                            else
                                list.Add( item.ToString());
                        }
                        // The list is wrapped once and not touched again; later calls return this
                        // same collection.
                        StandartValues = new StandardValuesCollection(list);
			        }
		        }
            // Strings looked up on the first call stay in the list for the rest of the process.
            return StandartValues;
        }
    }

    /// <summary>
    /// Shows row versions under localized names and maps those names back to DataRowVersion values.
    /// </summary>
    public class DataRowVersionTypeConverter : TypeConverter
    {
        #region CanConvertTo

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            return destinationType == typeof(string);
        }
        #endregion

        #region ConvertTo

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value,
            Type destinationType)
        {
            // This uses the same lookup as the other converters: DataRowVersion.Original becomes
            // the text stored under the key "Original", or "Original" itself when the resource has
            // no entry.
            if (value == null)
                return null;

            if (LR.GetString(value.ToString()) != null)
                return LR.GetString(value.ToString());

            return value.ToString();
        }
        #endregion

        #region CanConvertFrom

        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {

            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
        #endregion

        #region ConvertFrom

        public override object ConvertFrom(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // The four names map to the four DataRowVersion members, so every value offered by
                // GetStandardValues has a branch here when its resource text matches.
                if (stringValue.Equals(Strings.Current))
                    return DataRowVersion.Current;
                if (stringValue.Equals(Strings.Default))
                    return DataRowVersion.Default;
                if (stringValue.Equals(Strings.Original))
                    return DataRowVersion.Original;
                if (stringValue.Equals(Strings.Proposed))
                    return DataRowVersion.Proposed;
            }
            // As in the command type converter, unmatched input goes to TypeConverter, which
            // throws for anything but an InstanceDescriptor.
            return base.ConvertFrom(context, culture, value);
        }
        #endregion

        #region GetStandardValuesSupported

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// This is the same literal as the other converters' lock strings, so it is the same
        /// interned object and not a lock of its own.
        /// </summary>
        private static string ValuesLock = "values";

        private static StandardValuesCollection StandartValues;
        
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
	        if (StandartValues == null) 
		        lock(ValuesLock) {
			        // Enum.GetValues returns members in ascending numeric order, so the drop-down
			        // reads Original, Current, Proposed, Default.
			        if(StandartValues == null) {
				        // Unlike the command type list, this list holds the enum values themselves
				        // and relies on ConvertTo for the display text.
				        StandartValues = new StandardValuesCollection(Enum.GetValues(typeof(DataRowVersion)));
			        }
		        }
            return StandartValues;
        }
    }


    /// <summary>
    /// Shows data types under localized names; only the eleven types listed in ConvertFrom are
    /// offered.
    /// </summary>
    public class DbTypeTypeConverter : TypeConverter
    {
        private const string ValuesLock = "values";

        #region CanConvertTo

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            return destinationType == typeof(string);
        }
        #endregion

        #region ConvertTo

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value,
            Type destinationType)
        {
            if (value == null)
                return null;

            if (LR.GetString(value.ToString()) != null)
                return LR.GetString(value.ToString());

            return value.ToString();
        }
        #endregion

        #region CanConvertFrom

        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {

            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
        #endregion

        #region ConvertFrom

        public override object ConvertFrom(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // Matching is exact and case-sensitive against the current culture's resource
                // text. If two resource strings were equal, the earlier test would win.
                if ( stringValue.Equals( Strings.Byte ) )
                    return DbType.Byte;
                if (stringValue.Equals(Strings.Int16))
                    return DbType.Int16;
                if (stringValue.Equals(Strings.Int32))
                    return DbType.Int32;
                if (stringValue.Equals(Strings.Int64))
                    return DbType.Int64;
                if (stringValue.Equals(Strings.Single))
                    return DbType.Single;
                if (stringValue.Equals(Strings.Double))
                    return DbType.Double;
                if (stringValue.Equals(Strings.Boolean))
                    return DbType.Boolean;
                if (stringValue.Equals(Strings.Decimal))
                    return DbType.Decimal;
                if (stringValue.Equals(Strings.DateTime))
                    return DbType.DateTime;
                if (stringValue.Equals(Strings.String))
                    return DbType.String;
                if (stringValue.Equals(Strings.Object))
                    return DbType.Object;

            }
            // Unrecognized or non-string input yields null instead of going to the base converter;
            // GetStandardValues depends on this to filter types.
            return null;
        }
        #endregion

        #region GetStandardValuesSupported

        /// <summary>
        /// Returning true makes the grid show a drop-down built from GetStandardValues instead of a
        /// plain text box.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// This field holds DbType values rather than display strings; the grid gets their text
        /// through ConvertTo.
        /// </summary>
        private static StandardValuesCollection StandartValues;
        
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
	        // The list is rebuilt inside the lock before the second null check, so a thread that
	        // loses the race builds it and discards it.
	        if (StandartValues == null) 
		        lock(ValuesLock) {
                    ArrayList list = new ArrayList();
                    // Example: DbType.Int32 looks up "Int32", and if that text equals
                    // Strings.Int32, ConvertFrom returns DbType.Int32 and the type is kept.
                    // DbType.Guid has no branch in ConvertFrom, so it yields null and is dropped.
                    // A null lookup reaches ConvertFrom as a null value and is dropped the same
                    // way.
                    foreach (DbType item in Enum.GetValues(typeof(DbType)))
                    {
                        // A type stays in the list only when its localized name round-trips
                        // through ConvertFrom, so types without a mapping are left out.
                        if ( ConvertFromString( LR.GetString(item.ToString())) != null )
                            list.Add(item);
                    }
                    // The null check comes after the build, so the first list stored wins and
                    // later ones are dropped. Each build reads the same resources, so any winner
                    // has the same contents.
                    if (StandartValues == null) 
                    {
				        StandartValues = new StandardValuesCollection(list);
			        }
		        }
            // If no localized name round-trips, the list is empty but still cached, and the
            // drop-down stays empty.
            return StandartValues;
        }
    }


    /// <summary>
    /// Shows parameter directions under localized names and maps those names back to
    /// ParameterDirection values.
    /// </summary>
    public class ParameterDirectionTypeConverter : TypeConverter
    {
        #region CanConvertTo

        public override bool CanConvertTo(ITypeDescriptorContext context,
            Type destinationType)
        {
            return destinationType == typeof(string);
        }
        #endregion

        #region ConvertTo

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value,
            Type destinationType)
        {
            if (value == null)
                return null;

            if (LR.GetString(value.ToString()) != null)
                return LR.GetString(value.ToString());

            return value.ToString();
        }
        #endregion

        #region CanConvertFrom

        public override bool CanConvertFrom(ITypeDescriptorContext context,
            Type sourceType)
        {

            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
        #endregion

        #region ConvertFrom

        public override object ConvertFrom(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            string stringValue = value as string;
            if (stringValue != null)
            {
                // ParameterDirection has exactly these four members, so every value offered by
                // GetStandardValues has a branch here.
                if ( stringValue.Equals(Strings.Input) )
                    return ParameterDirection.Input;
                if (stringValue.Equals(Strings.InputOutput))
                    return ParameterDirection.InputOutput;
                if (stringValue.Equals(Strings.Output))
                    return ParameterDirection.Output;
                if (stringValue.Equals(Strings.ReturnValue))
                    return ParameterDirection.ReturnValue;
            }
            // A bare enum name, which ConvertTo shows when a resource entry is missing, lands here
            // unless it happens to equal the resource string, and the base converter then throws.
            return base.ConvertFrom(context, culture, value);
        }
        #endregion

        #region GetStandardValuesSupported

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// This is again the interned "values" literal, shared with the other three converters.
        /// </summary>
        private static string ValuesLock = "values";

        private static StandardValuesCollection StandartValues;
        
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
	        if (StandartValues == null) 
		        lock(ValuesLock) {
			        if(StandartValues == null) {
				        // Members come in ascending numeric order (Input, Output, InputOutput,
				        // ReturnValue), and their display text comes from ConvertTo.
				        StandartValues = new StandardValuesCollection(Enum.GetValues(typeof(ParameterDirection)));
			        }
		        }
            return StandartValues;
        }
    }
}
