namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т. д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PostgreSQLTrendStorageQueres {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PostgreSQLTrendStorageQueres() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage.PostgreSQLTrendSt" +
                            "orageQueres", typeof(PostgreSQLTrendStorageQueres).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на CREATE DATABASE {0}
        ///WITH OWNER = {1}
        ///       ENCODING = &apos;UTF8&apos;
        ///       CONNECTION LIMIT = -1;.
        /// </summary>
        internal static string CreateDataBase {
            get {
                return ResourceManager.GetString("CreateDataBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CREATE ROLE {0} LOGIN
        ///  PASSWORD &apos;{1}&apos;
        ///  NOSUPERUSER INHERIT NOCREATEDB CREATEROLE NOREPLICATION;.
        /// </summary>
        internal static string CreateDataBaseRole {
            get {
                return ResourceManager.GetString("CreateDataBaseRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DO $$
        ///DECLARE idCount integer;
        ///
        ///  BEGIN
        ///
        ///    -- create type
        ///
        ///    DROP DOMAIN IF EXISTS Tag;
        ///    CREATE DOMAIN Tag integer;
        ///
        ///    CREATE TYPE property_t AS
        ///    (
        ///	      name       text,
        ///       name_id    text,
        ///            type       integer        
        ///    );
        ///
        ///  CREATE TYPE range_t AS
        ///  (
        ///      range timestamp[]  
        ///  );
        ///
        ///    CREATE TYPE hist_def_t AS
        ///    (
        ///	        type smallint,
        ///       contr smallint,
        ///              point smallint
        ///    );
        ///
        ///    CREATE TYPE val_bool AS 
        ///    (
        ///     value boolean, 
        ///     ts timestamp with time zone
        ///    );
        ///
        ///    CREATE TYPE val_int AS
        ///    (
        ///     value integer, 
        ///     ts timesta [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string CreateObjects {
            get {
                return ResourceManager.GetString("CreateObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT select_tag_ts_id(&apos;{0}&apos;);.
        /// </summary>
        internal static string GetCurrentDataTimeByTagName {
            get {
                return ResourceManager.GetString("GetCurrentDataTimeByTagName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT select_settings_integer();.
        /// </summary>
        internal static string GetSettingsParameter {
            get {
                return ResourceManager.GetString("GetSettingsParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT get_tag_points_count({0});.
        /// </summary>
        internal static string GetTagPointsCount {
            get {
                return ResourceManager.GetString("GetTagPointsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на INSERT INTO tag (name_id, name, type) VALUES (&apos;{0}&apos;,&apos;{1}&apos;,{2});.
        /// </summary>
        internal static string InsertGroup {
            get {
                return ResourceManager.GetString("InsertGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT insert_settings(&apos;{0}&apos;,&apos;{1}&apos;);.
        /// </summary>
        internal static string InsertSettings {
            get {
                return ResourceManager.GetString("InsertSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на INSERT INTO tag (name_id, name, type) VALUES (&apos;{0}&apos;,&apos;{1}&apos;,{2}) RETURNING id;.
        /// </summary>
        internal static string InsertTag {
            get {
                return ResourceManager.GetString("InsertTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT select_tag_ts_range({0}, &apos;{1}&apos;, &apos;{2}&apos;,&apos;{3}&apos;,&apos;{4}&apos,&apos;{5}&apos);.
        /// </summary>
        internal static string SelectHistoricalDataByTag {
            get {
                return ResourceManager.GetString("SelectHistoricalDataByTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT get_id_tags(&apos;TrendStorage.{0}&apos;).
        /// </summary>
        internal static string SelectIdTags {
            get {
                return ResourceManager.GetString("SelectIdTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SELECT insert_tag_ts_array({0},{1},{2},&apos;{3}&apos;);.
        /// </summary>
        internal static string WriteDataArray {
            get {
                return ResourceManager.GetString("WriteDataArray", resourceCulture);
            }
        }
    }
}
