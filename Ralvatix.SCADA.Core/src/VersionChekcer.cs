/*
 * Exposes the executing assembly's major and minor version as a non-public license component named
 * "version". The version is joined into a single digit string, and Count parses that string to an
 * integer. The exception message pairs a key value with the full assembly version string.
 */
using System;
using System.Reflection;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core
{
    internal class VersionChekcer : LicenseBase
    {
        public static readonly string Section = @"version";

        public override string ComponentName
        {
            get { return Section; }
        }

        public override string Description
        {
            get { return Strings.VersionSectionDescription; }
        }

        public override bool IsPublic
        {
            get { return false; }
        }

        public override string MaximumInDemo
        {
            get
            {
                string[] buildVersion =
                    Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new char[] {'.'});
                if (buildVersion.Length < 2)
                {
                    return "0";
                }
                return buildVersion[0] + buildVersion[1];
            }
        }

        protected override int Count()
        {
            int maxBuildVersion;
            // The TryParse result is ignored. If parsing fails, maxBuildVersion stays 0 and Count
            // returns 0.
            Int32.TryParse(MaximumInDemo, out maxBuildVersion);
            return maxBuildVersion;
        }

        protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
        {
            return StringUtilities.FormatString(Strings.InvalidVersionInKey, keyValue,
                Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }
    }
}
