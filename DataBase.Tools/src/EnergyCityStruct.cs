using System;

/// <summary>
/// Тип значения
/// </summary>
public enum EnergyCityIdDataType
{
    /// <summary>
    /// Float
    /// Значение Float
    /// </summary>
    Float = 1,
    
    /// <summary>
    /// Int
    /// Значение Iint
    /// </summary>
    Int = 2,

    /// <summary>
    /// DateTime
    /// Значение DateTime
    /// </summary>
    DateTime = 3,

    /// <summary>
    /// String
    /// Значение String
    /// </summary>
    String = 4
}

/// <summary>
/// Тэг
/// </summary>
public struct EnergyCitySTag
{
    /// <summary>
    /// Имя тэга
    /// </summary>
    public string Name;
    /// <summary>
    /// Код тэга
    /// </summary>
    public Int64 IdTag;
    /// <summary>
    /// Код типа данных
    /// </summary>
    public Int64 IdDataType;
    /// <summary>
    /// Код группы тэгов
    /// </summary>
    public Int64 IdGroupTag;
}
