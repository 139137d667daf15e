using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Exceptions;

using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Тег WebTec
    /// </summary>
    public struct WTTag
    {
        /// <summary>
        /// Идентификатор 
        /// </summary>
        public int Id;
        /// <summary>
        /// Название
        /// </summary>
        public string Name;
        /// <summary>
        /// Тип WebTec
        /// </summary>
        public VarEnum Type;
        /// <summary>
        /// Список атрибутов 
        /// </summary>
        public List<WTTagAttribute> Attributes;

        /// <summary>
        /// Конструктов
        /// </summary>
        /// <param name="id">ид</param>
        /// <param name="name"> название</param>
        /// <param name="type">тип WebTec</param>
        /// <param name="attributes"> список доступных атрибутов</param>
        public WTTag(int id,
           string name,
           VarEnum type,
           List<WTTagAttribute> attributes)
        {
            // This is a struct, so copies share the same Attributes list. A default WTTag has Id
            // 0, Name null and Attributes null.
            Id = id;
            Name = name;
            Type = type;
            Attributes = attributes;
        }
    }

    /// <summary>
    /// Аттрибут тега WebTec
    /// </summary>
    public struct WTTagAttribute
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public int Id;
        /// <summary>
        /// Название
        /// </summary>
        public string Name;
        /// <summary>
        /// Является текущим значением
        /// </summary>
        public bool IsValue;
        /// <summary>
        /// Тип
        /// </summary>
        public KeeperValueType Type;
        /// <summary>
        /// Нужны ли трэнды
        /// </summary>
        public bool IsTrend;

        /// <summary>
        /// A plain value holder; none of the arguments is checked.
        /// </summary>
        public WTTagAttribute(
          int id,
          string name,
          bool isValue,
          KeeperValueType type,
          bool isTrend)
        {
            Id = id;
            Name = name;
            IsValue = isValue;
            Type = type;
            IsTrend = isTrend;
        }
    }
}
