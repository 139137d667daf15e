/*
 * Collects, in one place, the SQL parameter names used by the EnergyCity storage, so that every
 * command refers to a parameter by the same name.
 */
namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Holds only compile-time constants. Each value is a full parameter name including its leading
    /// "@", so the string can be used as written.
    /// </summary>
    internal class EnergyCityConstants
    {
        public const string SqlParamIdGroup = "@IdGroup";
        public const string SqlParamIdDataType = "@IdDataType";
        public const string SqlParamTimeStamp = "@TimeStamp";
        public const string SqlParamTimeStampWt = "@TimeStampWt";
        public const string SqlParamDataBaseName = "@SqlParamDataBaseName";
        public const string SqlParamTagName = "@SqlParamTagName";

        public const string SqlParamValue = "@Value";
        public const string SqlParamIdTag = "@IdTag";
        public const string SqlParamQuality = "@Quality";

        public const string SqlParamVeracious = "@Veracious";

        public const string SqlParamSourceValue = "@SourceValue";

        public const string SqlParamValidationTimeStamp = "@ValidationTimeStamp";
        public const string SqlParamValidationAlgorithm = "@ValidationAlgorithm";

        public const string SqlParamObjectName = "@ObjectName";
        public const string SqlParamObjectType = "@ObjectType";
    }
}
