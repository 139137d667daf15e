/// <summary>
/// Translates data type identifiers between four vocabularies: short .NET type names, COM VarEnum
/// codes, the storage's EnergyCityIdDataType values and KeeperValueType. Every method is a
/// stateless switch whose default branch returns a fallback value instead of throwing, so unknown
/// input never fails here. ConvertVarEnum and GetDescriptionVarEnum both sort VarEnum codes into
/// integer, real, date/time and string groups, one as a numeric code and the other as a Russian
/// label. The container manager chains ConvertToVarEnum and ConvertToKeeperValueType on the same
/// EnergyCityIdDataType when it builds a tag.
/// </summary>
public static class EnergyCityDataTypeConverter
{
    #region static methods

    /// <summary>
    /// Matching is exact and case-sensitive against short names such as "Int32", so "System.Int32"
    /// or "int32" falls to the default. Boolean and every listed integer width, including the
    /// 64-bit ones, collapse to VT_I4. Any other name, for example "Double", "Decimal" or null,
    /// returns VT_R4.
    /// </summary>
    public static System.Runtime.InteropServices.VarEnum ConvertNetTypeToVarEnum( string netType )
    {
        switch( netType )
        {
            case "String":
                return System.Runtime.InteropServices.VarEnum.VT_LPSTR;
            case "DateTime":
                return System.Runtime.InteropServices.VarEnum.VT_DATE;
            case "Int32":
            case "UInt32":
            case "UInt64":
            case "Int64":
            case "Int16":
            case "UInt16":
            case "Boolean":
                return System.Runtime.InteropServices.VarEnum.VT_I4;
            default:
                return System.Runtime.InteropServices.VarEnum.VT_R4;
        }
    }

    /// <summary>
    /// Returns 2 for integer/discrete codes, 1 for real/analog codes, 3 for date/time and 4 for
    /// strings and any unlisted code. For example, VT_CY gives 1, VT_FILETIME gives 3 and VT_EMPTY
    /// gives 4.
    /// </summary>
    public static long ConvertVarEnum( System.Runtime.InteropServices.VarEnum type )
    {
        switch( type )
        {

            //целочисленный дискретный
            case System.Runtime.InteropServices.VarEnum.VT_I2:
            case System.Runtime.InteropServices.VarEnum.VT_I4:
            case System.Runtime.InteropServices.VarEnum.VT_BOOL:
            case System.Runtime.InteropServices.VarEnum.VT_I1:
            case System.Runtime.InteropServices.VarEnum.VT_UI1:
            case System.Runtime.InteropServices.VarEnum.VT_UI2:
            case System.Runtime.InteropServices.VarEnum.VT_UI4:
            case System.Runtime.InteropServices.VarEnum.VT_INT:
            case System.Runtime.InteropServices.VarEnum.VT_UINT:
                return 2L;

            // вещественный аналоговый
            case System.Runtime.InteropServices.VarEnum.VT_R4:
            case System.Runtime.InteropServices.VarEnum.VT_R8:
            case System.Runtime.InteropServices.VarEnum.VT_CY:
            case System.Runtime.InteropServices.VarEnum.VT_DECIMAL:
                return 1L;


            case System.Runtime.InteropServices.VarEnum.VT_DATE:
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME:
                return 3L;

            // This case returns the same 4 as the default branch, so removing it would not change
            // any result.
            case System.Runtime.InteropServices.VarEnum.VT_LPSTR:
                // Строковый
                return 4L;

            default:
                return 4L;
        }
    }

    /// <summary>
    /// The grouping differs slightly from ConvertVarEnum: VT_INT and VT_UINT get code 2 there but
    /// the string label here, and VT_CY gets code 1 there but the string label here.
    /// </summary>
    public static string GetDescriptionVarEnum( System.Runtime.InteropServices.VarEnum type )
    {
        switch( type )
        {
            //целочисленный дискретный
            case System.Runtime.InteropServices.VarEnum.VT_I2:
            case System.Runtime.InteropServices.VarEnum.VT_I4:
            case System.Runtime.InteropServices.VarEnum.VT_BOOL:
            case System.Runtime.InteropServices.VarEnum.VT_I1:
            case System.Runtime.InteropServices.VarEnum.VT_UI1:
            case System.Runtime.InteropServices.VarEnum.VT_UI2:
            case System.Runtime.InteropServices.VarEnum.VT_UI4:
                return "Целый";

            // вещественный аналоговый
            case System.Runtime.InteropServices.VarEnum.VT_R4:
            case System.Runtime.InteropServices.VarEnum.VT_R8:
            case System.Runtime.InteropServices.VarEnum.VT_DECIMAL:
                return "Вещественный";

            case System.Runtime.InteropServices.VarEnum.VT_DATE:
            case System.Runtime.InteropServices.VarEnum.VT_FILETIME:
                return "Дата/Время";

            default:
                return "Строковый";
        }
    }

    /// <summary>
    /// Converts ID_DATA_TYPE from DB StorageEnergyCity to VarEnum.
    /// </summary>
    /// <param name="type"> ID_DATA_TYPE from DB StorageEnergyCity</param>
    /// <returns></returns>
    public static System.Runtime.InteropServices.VarEnum ConvertToVarEnum( EnergyCityIdDataType type )
    {
        // Composed with ConvertVarEnum, this gives Int -> VT_I4 -> 2, Float -> VT_R8 -> 1,
        // DateTime -> VT_DATE -> 3 and String -> VT_LPSTR -> 4. An unknown id gives VT_EMPTY,
        // which ConvertVarEnum then maps to 4.
        switch (type)
        {
            case EnergyCityIdDataType.Int:
                return System.Runtime.InteropServices.VarEnum.VT_I4;
            case EnergyCityIdDataType.Float:
                return System.Runtime.InteropServices.VarEnum.VT_R8;
            case EnergyCityIdDataType.DateTime:
                return System.Runtime.InteropServices.VarEnum.VT_DATE;
            case EnergyCityIdDataType.String:
                return System.Runtime.InteropServices.VarEnum.VT_LPSTR;
            default:
                return System.Runtime.InteropServices.VarEnum.VT_EMPTY;
        }
    }


    /// <summary>
    /// An unknown id yields KeeperValueType.NotSupported rather than an exception, so callers have
    /// to check for that value themselves.
    /// </summary>
    public static  DataBase.Tools.WT.Data.KeeperValueType ConvertToKeeperValueType(EnergyCityIdDataType type)
    {
        switch (type)
        {
            case EnergyCityIdDataType.Int:
                return DataBase.Tools.WT.Data.KeeperValueType.Int;
            case EnergyCityIdDataType.Float:
                return DataBase.Tools.WT.Data.KeeperValueType.Float;
            case EnergyCityIdDataType.String:
                return DataBase.Tools.WT.Data.KeeperValueType.String;
            case EnergyCityIdDataType.DateTime:
                return DataBase.Tools.WT.Data.KeeperValueType.DateTime;
            default:
                return DataBase.Tools.WT.Data.KeeperValueType.NotSupported;
        }
    }
    #endregion static methods
}
