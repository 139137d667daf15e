using System;
using System.ComponentModel.Design;
using System.IO;
using Ralvatix.Tools.PathValidators;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Helper static class, wraps parameter checking.
    /// </summary>
    public static class Constraints
    {
        #region Methods
        //FXCOP: ArrayUtilities.Constraints.CheckInheritance
        /// <summary>
        /// Checks the type to the inheritance from given type.
        /// </summary>
        /// <param name="value">The checked type.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="types">Types to check the inheritance.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        /// <exception cref="ArgumentException">Value is not inherited from <paramref name="types"/>.</exception>
        public static void CheckInheritance(Type value, string argumentName, params Type[] types)
        {
            if (value == null)
            {
                throw new ArgumentNullException(argumentName);
            }

            // value must be assignable to every listed type, not just one; an empty types array
            // always passes.
            foreach (Type classToCheck in types)
            {
                if (!classToCheck.IsAssignableFrom(value))
                {

                    // The message is built with the current culture, unlike the invariant
                    // formatting used elsewhere.
                    throw new ArgumentException(
                        string.Format(Strings.ErrorObjectMustBeDerivedForm, classToCheck),
                        argumentName);
                }
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNotNull
        /// <summary>
        /// Checks the value to not be null.
        /// </summary>
        /// <param name="argument">The checked value.</param>
        /// <param name="argumentyName">Name of the argument.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        public static void CheckNotNull(object argument, string argumentyName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentyName, Strings.ArgumentNull);
        }

        /// <summary>
        /// Checks the value to not be null.
        /// </summary>
        /// <param name="argument">The checked value.</param>
        /// <param name="argumentyName">Name of the argument.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        public static void ParameterNotNull(this object argument, string argumentyName)
        {
            // This is the same check as CheckNotNull, written as an extension so it can be called
            // on the argument itself.
            if (argument == null)
                throw new ArgumentNullException(argumentyName, Strings.ArgumentNull);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNotNullOrEmpty
        /// <summary>
        /// Checks the string to not be null or empty.
        /// </summary>
        /// <param name="argument">The checked value.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        /// <exception cref="ArgumentException">Value is empty.</exception>
        public static void CheckNotNullOrEmpty(string argument, string argumentName)
        {
            CheckNotNull(argument, argumentName);

            // Only the zero-length string is rejected; whitespace-only strings pass.
            if (argument.Length == 0)
                throw new ArgumentException(Strings.NameEmpty, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNotNullOrMinMax
        /// <summary>
        /// Checks datetime to not be null or not equal to <value>DateTime.MinValue</value>, <value>DateTime.MaxValue</value>.
        /// </summary>
        /// <param name="argument">The checked valur.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        /// <exception cref="ArgumentException">Value is not <see cref="DateTime"/>.
        /// <value>DateTime.MinValue</value> or <value>DateTime.MaxValue</value>
        /// (dependent of the <paramref name="argumentName"/> index)</exception>
        public static void CheckNotNullOrMinMax(DateTime argument, string argumentName)
        {
            // A DateTime is boxed and is never null, so only the MinValue/MaxValue test can fail.
            CheckNotNull(argument, argumentName);

            if (argument == DateTime.MinValue ||
                argument == DateTime.MaxValue)
                throw new ArgumentException(Strings.DateTimeMinMax, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNotNullOrEmptyGuid
        /// <summary>
        /// Checks the guid to not be null or empty (<see cref="Guid.Empty"/>).
        /// </summary>
        /// <param name="guid">The checked guid.</param>
        /// <param name="idName">Name of the id.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        /// <exception cref="ArgumentException">Value is empty.</exception>
        public static void CheckNotNullOrEmptyGuid(Guid guid, string idName)
        {
            // A boxed Guid is never null, so only the Guid.Empty test can fail.
            CheckNotNull(guid, idName);

            if (guid == Guid.Empty)
                throw new ArgumentException(Strings.GuidEmpty, idName);
        }

        /// <summary>
        /// Checks the string to not be null or empty.
        /// </summary>
        /// <param name="argument">The checked value.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentNullException">Value is null.</exception>
        /// <exception cref="ArgumentException">Value is empty.</exception>
        public static void ParameterNotNullOrEmpty(this string argument, string argumentName)
        {
            CheckNotNull(argument, argumentName);

            if (argument.Length == 0)
                throw new ArgumentException(Strings.NameEmpty, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckClsCompliant
        /// <summary>
        /// Checks the name string to be CLS compliant name.
        /// </summary>
        /// <param name="argument">The checked name.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Name is not clr compliant.</exception>
        /// <seealso cref="StringUtilities.IsValidCLSName"/>
        public static void CheckClsCompliant(string argument, string argumentName)
        {
            // No null check is made here, so how a null name is handled rests on IsValidCLSName.
            if (!StringUtilities.IsValidCLSName(argument))
                throw new ArgumentException(Strings.ArgumentMustBeClsCompliant, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNameNotExist
        /// <summary>
        /// Checks the name string on existing in the collection.
        /// </summary>
        /// <param name="argument">The checked name.</param>
        /// <param name="collection">The collection to check on.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Name exists in <paramref name="collection"/>.</exception>
        public static void CheckNameNotExist(string argument, INamedItemCollection collection, string argumentName)
        {
            // A null collection is treated as having no names, so the check passes.
            if (collection == null)
                return;

            if (collection.IndexByName(argument) != -1)
                throw new ArgumentException(Strings.NameExistInCollection, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNameNotExist
        /// <summary>
        /// Checks the name string on existing in the collection.
        /// </summary>
        /// <param name="argument">The checked name.</param>
        /// <param name="collection">The collection to check on.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <typeparam name="T">Type of collection's value.</typeparam>
        /// <exception cref="ArgumentException">Name exists in <paramref name="collection"/>.</exception>
        public static void CheckNameNotExist<T>(string argument, System.Collections.Generic.IDictionary<string, T> collection, string argumentName)
        {
            if (collection == null)
                return;

            if (collection.ContainsKey(argument))
                throw new ArgumentException(Strings.NameExistInCollection, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNameNotExist
        /// <summary>
        /// Checks the name string on existing in the collection.
        /// The method knows if there are equal name with a given skip index.
        /// </summary>
        /// <param name="argument">The checked name.</param>
        /// <param name="collection">The collection to check on.</param>
        /// <param name="skipIndex">Index to ignore.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Name exists in <paramref name="collection"/>.</exception>
        public static void CheckNameNotExist(string argument, INamedItemCollection collection, int skipIndex, string argumentName)
        {
            if (collection == null)
                return;

            int existingIndex = collection.IndexByName(argument);
            // A match at skipIndex is allowed, so an item can keep its own name when it is renamed
            // in place.
            if (existingIndex != -1 && existingIndex != skipIndex)
                throw new ArgumentException(Strings.NameExistInCollection, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckKeyNotExist
        /// <summary>
        /// Checks the key to not exist in the collection.
        /// </summary>
        /// <param name="argument">The checked key.</param>
        /// <param name="collection">The collection to check on.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Name exists in <paramref name="collection"/>.</exception>
        public static void CheckKeyNotExist<K, V>(K argument, System.Collections.Generic.IDictionary<K, V> collection, string argumentName)
        {
            if (collection == null)
                return;

            if (collection.ContainsKey(argument))
                throw new ArgumentException(Strings.KeyExistInCollection, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNameExist
        /// <summary>
        /// Checks the name string on exiting in the collection.
        /// </summary>
        /// <param name="argument">The checked name.</param>
        /// <param name="collection">The collection to check on.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Name not exists in <paramref name="collection"/>.</exception>
        public static void CheckNameExist(string argument, INamedItemCollection collection, string argumentName)
        {
            if (collection == null)
                return;

            // With a null collection this passes as well, even though the name cannot exist there.
            if (collection.IndexByName(argument) == -1)
                throw new ArgumentException(Strings.NameNotExistInCollection, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckPath
        /// <summary>
        /// Checks the name to be valid directory/folder/file name and not contain invalid path chars.
        /// </summary>
        /// <param name="name">The checked name.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <value>null</value>,
        /// <paramref name="name"/> is empty, or <paramref name="name"/> contains invalid path chars.</exception>
        public static void CheckPath(string name, string argumentName)
        {
            CheckNotNullOrEmpty(name, argumentName);

            // Only characters invalid anywhere in a path are checked; separators and wildcards
            // such as '*' are allowed here.
            if (name.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                throw new ArgumentException(string.Format(Strings.InvalidNameForPath, name), argumentName);
            }
        }
        //FXCOP: ArrayUtilities.Constraints.CheckPathPart
        /// <summary>
        /// Checks the name to be valid directory/folder/file name.
        /// </summary>
        /// <param name="name">The checked name.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <value>null</value>,
        /// <paramref name="name"/> is empty, or <paramref name="name"/> is not valid directory/folder/file name.</exception>
        public static void CheckPathPart(string name, string propertyName)
        {
            CheckNotNullOrEmpty(name, propertyName);

            if (!PathUtilities.IsValidNameForPathPart(name))
            {
                throw new ArgumentException(string.Format(Strings.InvalidNameForPath, name), propertyName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNameForIdentifier
        /// <summary>
        /// Checks the name to be valid name for C# identifier.
        /// </summary>
        /// <param name="name">The checked name.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <value>null</value>,
        /// <paramref name="name"/> is empty, or <paramref name="name"/> is not valid C# identifier name.</exception>
        public static void CheckNameForIdentifier(string name, string propertyName)
        {
            CheckNotNullOrEmpty(name, propertyName);

            if (!StringUtilities.IsValidNameForIdentifier(name))
            {
                // The message reuses the OPC path text although the check is for an identifier.
                throw new ArgumentException(string.Format(Strings.InvalidNameForOPCPath, name), propertyName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckOPCPathPart
        /// <summary>
        /// Checks the name to be valid for the part name in OPC Path.
        /// </summary>
        /// <param name="name">The checked name.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> is <value>null</value>,
        /// <paramref name="name"/> is empty, or <paramref name="name"/> is not valid for OPC Path part.</exception>
        public static void CheckOPCPathPart(string name, string propertyName)
        {
            CheckNotNullOrEmpty(name, propertyName);

            if (!PathUtilities.IsValidNameForOpcPathPart(name))
            {
                throw new ArgumentException(string.Format(Strings.InvalidNameForOPCPath, name), propertyName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckNotReadOnly
        /// <summary>
        /// Checks not the <paramref name="isReadOnly"/> flag to be true.
        /// </summary>
        /// <param name="isReadOnly">The flag to check.</param>
        /// <exception cref="InvalidOperationException">Flag is true.</exception>
        public static void CheckNotIsReadOnly(bool isReadOnly)
        {
            if (isReadOnly)
            {
                throw new InvalidOperationException(Strings.NotSupportedReadOnly);
            }
        }

        /// <summary>
        /// Checks not the <paramref name="isReadOnly"/> flag to be <value>true</value>.
        /// </summary>
        /// <param name="isReadOnly">The flag to check.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Flag is true.</exception>
        public static void CheckNotIsReadOnly(bool isReadOnly, string argumentName)
        {
            if (isReadOnly)
            {
                throw new ArgumentException(Strings.NotSupportedReadOnly, argumentName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckBounds
        /// <summary>
        /// Checks the value for bounds (the value must be not less then <paramref name="minValue"/>
        /// and not greater then <paramref name="maxValue"/>).
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="minValue">The min bound.</param>
        /// <param name="maxValue">The max bound.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Value is not in bounds.</exception>
        public static void CheckBounds(int value, int minValue, int maxValue, string argumentName)
        {
            // Both bounds are inclusive. For example, CheckBounds(5, 0, 5, ...) passes and 6
            // fails.
            if (value < minValue || value > maxValue)
            {
                throw new ArgumentException(
                    string.Format(Strings.ErrorValueMustInBounds, value, minValue, maxValue),
                    argumentName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckBounds
        /// <summary>
        /// Checks the vlaue for bounds (the value must be not less then <paramref name="minValue"/>
        /// and not greater then <paramref name="maxValue"/>).
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="minValue">The min bound.</param>
        /// <param name="maxValue">The max bound.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Value is not in bounds.</exception>
        public static void CheckBounds(long value, long minValue, long maxValue, string argumentName)
        {
            if (value < minValue || value > maxValue)
            {
                throw new ArgumentException(
                    string.Format(Strings.ErrorValueMustInBounds, value, minValue, maxValue),
                    argumentName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckBounds
        /// <summary>
        /// Checks the datetime for bounds (the value must be not less then
        /// <paramref name="minValue"/> and not greater then <paramref name="maxValue"/>).
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="minValue">The min bound.</param>
        /// <param name="maxValue">The max bound.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Value is not in bounds.</exception>
        public static void CheckBounds(DateTime value, DateTime minValue, DateTime maxValue, string argumentName)
        {
            if (value < minValue || value > maxValue)
                throw new ArgumentException(
                    string.Format(Strings.ErrorValueMustInBounds, value, minValue, maxValue),
                    argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckParamPositive
        /// <summary>
        /// Checks if the given integer value is greather than 0.
        /// </summary>
        /// <param name="value">The value to check.</param>
        public static void CheckParamPositive(int value)
        {
            if (value <= 0)
                throw new ArgumentException(Strings.ParameterMustBePositive);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckBounds
        /// <summary>
        /// Checks the time span for bounds (the value must be not less then
        /// <paramref name="minValue"/> and not greater then <paramref name="maxValue"/>).
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="minValue">The min bound.</param>
        /// <param name="maxValue">The max bound.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Value is not in bounds.</exception>
        public static void CheckBounds(TimeSpan value, TimeSpan minValue, TimeSpan maxValue, string argumentName)
        {
            if (value < minValue || value > maxValue)
                throw new ArgumentException(
                    string.Format(Strings.ErrorValueMustInBounds, value, minValue, maxValue),
                    argumentName);
        }
        //FXCOP: ArrayUtilities.Constraints.CheckBounds
        /// <summary>
        /// Checks the value for bounds (the value must be not less then <paramref name="minValue"/>
        /// and not greater then <paramref name="maxValue"/>).
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="minValue">The min bound.</param>
        /// <param name="maxValue">The max bound.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentException">Value is not in bounds.</exception>
        public static void CheckBounds(double value, double minValue, double maxValue, string argumentName)
        {
            // NaN compares false with both bounds, so a NaN value passes this check.
            if (value < minValue || value > maxValue)
            {
                throw new ArgumentException(
                    string.Format(Strings.ErrorValueMustInBounds, value, minValue, maxValue),
                    argumentName);
            }
        }

        //FXCOP: ArrayUtilities.Constraints.CheckService
        /// <summary>
        /// Checks the service to not be null.
        /// </summary>
        /// <typeparam name="T">Type of service.</typeparam>
        /// <param name="service">The checked service.</param>
        /// <exception cref="ApplicationException">Service is null.</exception>
        public static void CheckService<T>(T service) where T : class
        {
            // An ApplicationException is thrown rather than an argument exception, because a
            // missing service is a setup problem, not bad input.
            if (service == null)
                throw new ApplicationException(StringUtilities.Format(Strings.ServiceNotFound, typeof(T).FullName));
        }

        //FXCOP: ArrayUtilities.Constraints.CheckVersion
        /// <summary>
        /// Check the version to not be greater then <paramref name="version"/>.
        /// </summary>
        /// <param name="versionToCheck">Version to check.</param>
        /// <param name="version">Version to check on.</param>
        /// <exception cref="InvalidOperationException">Version is greater then <paramref name="version"/>.</exception>
        public static void CheckVersion(int versionToCheck, int version)
        {
            // Equal versions pass; only a newer versionToCheck than the supported version throws.
            if (versionToCheck > version)
                throw new InvalidOperationException(StringUtilities.Format(Strings.InvalidVersion, versionToCheck, version));
        }

        /// <summary>
        /// Checks the <see cref="Guid"/> value to not be empty.
        /// </summary>
        /// <param name="guid">The guid to check.</param>
        /// <param name="argumentName">Name of the argument.</param>
        /// <exception cref="ArgumentEmptyException">Value is <see cref="Guid.Empty"/>.</exception>
        public static void NotEmptyGuid(this Guid guid, string argumentName)
        {
            if (guid == Guid.Empty)
                throw new ArgumentEmptyException(argumentName, Strings.GuidEmpty);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckCustom
        /// <summary>
        /// Checks some custom condition and throws an <see cref="ArgumentException"/> with the given message
        /// argument name and given message.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="isChecked">if set to <value>true</value> the checks is success.</param>
        /// <param name="message">Message for exception.</param>
        public static void CheckCustom(string argumentName, bool isChecked, string message)
        {
            if (!isChecked)
                throw new ArgumentException(message, argumentName);
        }

        //FXCOP: ArrayUtilities.Constraints.CheckFilePath
        /// <summary>
        /// Checks the path of local file system file or folder to be valid path.
        /// </summary>
        /// <param name="filePath">Path to a file to check.</param>
        /// <param name="argumentName">Argument name.</param>
        public static void CheckFilePath(string filePath, string argumentName)
        {
            // A failure on the path names the caller's argument.
            CheckNotNullOrEmpty(filePath, argumentName);
            CheckNotNullOrEmpty(argumentName, nameof(argumentName));

            LocalPathValidator validator = new LocalPathValidator(filePath);
            validator.Validate();

            if (validator.IsErrors)
            {
                // The exception carries the argument name checked above.
                throw new ArgumentException(string.Format(Strings.InvalidPath, filePath), argumentName);
            }
        }
        #endregion
    }
}
