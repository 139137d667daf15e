namespace DataBase.Tools.WT.MSSQL {
    using System;
    
    
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    class SQLQueryText12 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SQLQueryText12() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.WT.MSSQL.SQLQueryText12", typeof(SQLQueryText12).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Attribute]
        ///(
        ///    [IDAttr]  int  identity primary key,
        ///	[IDTag]  int  ,
        ///    [Name]  nvarchar(500)  ,
        ///	[Trend]  bit  ,
        ///	[Type]  int
        ///); .
        /// </summary>
        internal static string TableAttribute {
            get {
                return ResourceManager.GetString("TableAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Point_datetime]
        ///(
        ///    [IDTag]  int  ,
        ///    [TimeStamp]  datetime  ,
        ///    [TimeCTD]  datetime  ,
        ///    [Quality]  float
        ///); .
        /// </summary>
        internal static string TableDateTime {
            get {
                return ResourceManager.GetString("TableDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Point_float]
        ///(
        ///    [IDTag]  int  ,
        ///    [TimeStamp]  datetime  ,
        ///    [TimeCTD]  datetime  ,
        ///    [Quality]  float,
        ///    [IDAttr]  int  ,
        ///    [Value]  float,
        ///    [OldValue]  float
        ///); .
        /// </summary>
        internal static string TableFloat {
            get {
                return ResourceManager.GetString("TableFloat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Point_int]
        ///(
        ///    [IDTag]  int  ,
        ///    [TimeStamp]  datetime  ,
        ///    [TimeCTD]  datetime  ,
        ///    [Quality]  float,
        ///    [IDAttr]  int  ,
        ///    [Value]  int  ,
        ///    [OldValue]  int
        ///); .
        /// </summary>
        internal static string TableInt {
            get {
                return ResourceManager.GetString("TableInt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Keeper]
        ///(
        ///    [IDKeeper]  int  identity primary key,
        ///    [Guid]  uniqueidentifier  ,
        ///	[LastAccess]  datetime
        ///); .
        /// </summary>
        internal static string TableKeeper {
            get {
                return ResourceManager.GetString("TableKeeper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[KeepersProperties]
        ///(
        ///	[IDPropertie]  int  identity primary key,
        ///    [IDKeeper]  int  ,
        ///    [Name]  nvarchar(500)  ,
        ///    [Value]  nvarchar(MAX)
        ///); .
        /// </summary>
        internal static string TableKeepersProperties {
            get {
                return ResourceManager.GetString("TableKeepersProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Point]
        ///(
        ///    [IDTag]  int  ,
        ///    [TimeStamp]  TimeStamp  ,
        ///    [TimeCTD]  TimeStamp  ,
        ///    [Quality]  float
        ///); .
        /// </summary>
        internal static string TablePoint {
            get {
                return ResourceManager.GetString("TablePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Point_String]
        ///(
        ///    [IDTag]  int  ,
        ///    [TimeStamp]  datetime  ,
        ///    [TimeCTD]  datetime  ,
        ///    [IDAttr]  int  ,
        ///    [Value]  nvarchar(MAX),
        ///    [OldValue]  nvarchar(MAX)
        ///); .
        /// </summary>
        internal static string TableString {
            get {
                return ResourceManager.GetString("TableString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[TableList]
        ///(
        ///	[StartDate]  datetime  identity primary key,
        ///    [NameTable]  nvarchar(500)  
        ///); .
        /// </summary>
        internal static string TableTableList {
            get {
                return ResourceManager.GetString("TableTableList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -- Создание таблицы
        ///CREATE TABLE [dbo].[Tag]
        ///(
        ///    [IDTag]  int  identity primary key,
        ///    [IDKeeper]  int  ,
        ///    [Name]  nvarchar(500)  ,
        ///    [Code] nvarchar(500)
        ///); .
        /// </summary>
        internal static string TableTag {
            get {
                return ResourceManager.GetString("TableTag", resourceCulture);
            }
        }
    }
}
