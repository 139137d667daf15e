using System;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.DataSources;
using Strings = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
    /// <summary>
    /// Представляет модуль скрипта для скриптового источника данных.
    /// </summary>
    [Serializable]
    public sealed class DataSourceScriptModule : BoundValueBasedScriptModule
    {
        /// <summary>
        /// Written after the base state and checked again on load. Reading and writing must stay in
        /// the same order.
        /// </summary>
        const int Version = 1;

        public DataSourceScriptModule()
            : base(new ArgumentEngineWithBoundValues())
        {
            // Namespaces the script can use without its own using directives.
            AddImport("System.Data");
            AddImport("Ralvatix.Tools");
            AddImport("Ralvatix.Tools.DataSources");
            AddImport("Ralvatix.Tools.Parameters");
            AddImport("Ralvatix.ObjectModel");
            AddImport("Ralvatix.ObjectModel");
            AddImport("Ralvatix.ObjectModel.DataSources.ScriptDataSource");
        }

        /// <summary>
        /// Needed for runtime serialization. All state is restored by the base class.
        /// </summary>
        private DataSourceScriptModule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DataSourceScriptModule"/> на основе указанного
        /// объекта, реализующего интерфейс <see cref="ICustomDeserializer"/>.
        /// </summary>
        /// <param name="deserializer">
        /// Объект, реализующий интерфейс <see cref="ICustomDeserializer"/>, и позволяющий
        /// установить состояние текущего экземпляра модуля скрипта
        /// на основе имеющихся в нем сведений.
        /// </param>
        public DataSourceScriptModule(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // Read after the base constructor has consumed its own data, matching the write order
            // in Serialize.
            Constraints.CheckVersion(deserializer.ReadInt32(), Version);
        }

        /// <summary>
        /// Осуществляет запись состояния текущего объекта в указанный объект, реализующих интерфейс
        /// <see cref="ICustomSerializer"/>.
        /// </summary>
        /// <param name="serializer">
        /// Объект, реализующий интерфейс <see cref="ICustomSerializer"/>, которому будут переданы
        /// сведения о состоянии текущего объекта.
        /// </param>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
        }

        /// <summary>
        /// Создает новый экземпляр класса, реализующего интерфейс <see cref="IScriptChecker"/>,
        /// для выполнения проверки скрипта.
        /// </summary>
        /// <returns>
        /// Экземпляр класса, реализующего интерфейс <see cref="IScriptChecker"/>.
        /// </returns>
        public override IScriptChecker CreateScriptChecker()
        {
            return new ScriptChecker(this);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="DataSourceScriptModule"/> на основе указанного
        /// объекта, реализующего интерфейс <see cref="ICustomDeserializer"/>.
        /// </summary>
        /// <param name="deserializer">
        /// Объект, реализующий интерфейс <see cref="ICustomDeserializer"/>, для инициализации
        /// создаваемого объекта.
        /// </param>
        /// <returns>Новый экземпляр класса <see cref="DataSourceScriptModule"/>.</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            DataSourceScriptModule module = new DataSourceScriptModule(deserializer);
            // Runs the deserialization completion step that runtime serialization would trigger,
            // so both load paths end in the same state.
            module.OnDeserialization(null);
            return module;
        }

        /// <summary>
        /// Возвращает источник тела класса скриптового модуля.
        /// </summary>
        protected override ScriptInResource ClassBodyCode
        {
            get
            {
                // This name must match the embedded resource exactly, or the class body cannot be
                // found.
                return new ScriptInResource(typeof(DataSourceScriptModule).Assembly,
                    @"Ralvatix.ObjectModel.Resources.Code.CSScriptDataSourceScriptModuleClass.txt");
            }
        }

        /// <summary>
        /// Возвращает список имен функций, предназначенных для замены шаблонного скрипта.
        /// </summary>
        /// <returns>Список имен функций, предназначенных для замены шаблонного скрипта.</returns>
        public override List<ScriptName> GetScriptsName()
        {
            List<ScriptName> list = new List<ScriptName>();

            // The label is put before every occurrence of the client's text in its full name.
            // Example: "Project.Sources.Orders" with client "Orders" becomes "Project.Sources." +
            // label + "Orders".
            string name = NameUtilities.GetFullName(Client);
            name = name.Replace(Client.ToString(), Strings.DataSourceLabel + Client.ToString());

            // A new Id is made on every call, so two calls never return the same Id.
            ScriptName scriptName = new ScriptName
            {
                FullName = name,
                Id = Guid.NewGuid(),
                Client = Client
            };

            list.Add(scriptName);
            return list;
        }

        #region ISerializable Members

        /// <summary>
        /// Заполняет объект <see cref="SerializationInfo"/> данными, необходимыми
        /// для сериализации состояния объекта, на котором основывается текущий экземпляр.
        /// </summary>
        /// <param name="info">Объект, содержащий информацию, которая будет сериализована.</param>
        /// <param name="context">Объект, содержащий контекст сериализации.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds nothing beyond the base state. Version is written only by the custom serializer
            // path.
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
