/*
 * Checks a path against a local-path validator and a UNC validator together and returns the errors
 * of whichever format the text can still become. Both validators receive the path and run before
 * any decision is made.
 */
using System;
using Ralvatix.Tools.PathValidators;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv
{
    class LocalUncPathValidator
    {
        private readonly PathValidator _localValidator;

        private readonly PathValidator _uncValidator;
        public LocalUncPathValidator()
        {
            _localValidator = new LocalPathValidator();
            _uncValidator = new UNCPathValidator();
        }

        /// <summary>
        /// The result is false for blank input, for text that fits neither format, or for a
        /// complete path with errors; a path that is still incomplete passes even when its
        /// validator lists errors.
        /// </summary>
        public bool Validate(string path, out string[] errors)
        {
            Constraints.CheckNotNull(path, "path");
            _localValidator.ThePath = path;
            _uncValidator.ThePath = path;
            _localValidator.Validate();
            _uncValidator.Validate();
            // Blank or whitespace-only input uses the local validator's errors as the message.
            if (string.IsNullOrEmpty(path.Trim()))
            {
                errors = _localValidator.Errors;
                return false;
            }
            if (!_localValidator.CanRightPath && !_uncValidator.CanRightPath)
            {
                // When neither format fits, the single message shows a sample of each format.
                errors = new string[]{
                    string.Format(Strings.PathFormatsSample,_localValidator.Sample, _uncValidator.Sample) };
                return false;
            }
            // The local format wins whenever both validators accept the shape.
            if (_localValidator.CanRightPath)
            {
                errors = _localValidator.Errors;
                return !(_localValidator.CompletePathFormat && _localValidator.IsErrors);
            }
            else if (_uncValidator.CanRightPath)
            {
                errors = _uncValidator.Errors;
                return !(_uncValidator.CompletePathFormat && _uncValidator.IsErrors);
            }
            else
            {
                errors = new string[] { };
                return true;
            }
        }
    }
}
