/*
 * Locator that carries only a UserAction filter and resolves, whatever the context, to a display
 * string made of the current project name and the action. Absolute and relative forms differ only
 * in path type. ISerializable data stores the action under "Action", and a missing key reads as
 * Login. The custom stream is written as version 2, and version 1 data is read as Login.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    public sealed class LastLoginUserLocator:Locator
    {
        /// <summary>
        /// Written by Serialize; the custom-deserializer constructor maps version 1 data to Login.
        /// </summary>
        private const int Version=2;

        private LastLoginUserLocator(UserAction action, PathType pathType)
            : base(pathType)
        {
            Action = action;
        }

        private LastLoginUserLocator(SerializationInfo info, StreamingContext context)
            :base(info,context)
        {

            // Data without the "Action" key reads as Login.
            Action = SerializationUtilities.IsValueExists(info, "Action") ? (UserAction)info.GetInt32("Action") : UserAction.Login;
        }

        private LastLoginUserLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            int localVersion=deserializer.ReadInt32();
            Constraints.CheckVersion(localVersion,Version);

            // An int is read in both versions; for version 1 it is consumed and replaced by Login.
            int action = deserializer.ReadInt32();
            Action = localVersion == 1 ? UserAction.Login : (UserAction) action;
        }
    #region Валидные методы для сохранения запуска   ---  Будет работать только при вызове через рефлексию. Нужно для более простого создания и проверки
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Action", Action);
        }
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            // Written after the version, in the order the custom-deserializer constructor reads.
            serializer.Write((int)Action);
        }
        /// <summary>
        /// Entry point for the custom deserializer, since every constructor is private.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            return new LastLoginUserLocator(deserializer);
        }
    #endregion

        public static LastLoginUserLocator Load(UserAction action, PathType pathType)
        {
            LastLoginUserLocator locator = new LastLoginUserLocator(action, pathType);
            return locator;
        }




    #region Locator
        /// <summary>
        /// Can pass both the Login and Logoff checks at once; GetHintPathFromItem handles that case
        /// first.
        /// </summary>
        public UserAction Action { get; private set; }
        public override Type ValidContextType
        {
            get { return typeof(object); }
        }
        public override Type GetObjectType(object context)
        {
            return typeof(string);
        }
        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            Project project = Project.Instance;

            if (project != null)
            {
                string projectName = project.Name;
                // The combined check must come first, or an action matching both would fall into
                // the Login branch; for project "Proj" the result is "Proj." followed by the
                // login-logoff resource text.
                if (UserActionHelper.Is(Action, UserAction.Login) && UserActionHelper.Is(Action, UserAction.Logoff))
                {
                    return string.Format("{0}.{1}", projectName, Strings.UserLoginLogoff);
                }
                if (UserActionHelper.Is(Action, UserAction.Login))
                {
                    return string.Format("{0}.{1}", projectName, Strings.UserLogin);
                }
                if (UserActionHelper.Is(Action, UserAction.Logoff))
                {
                    return string.Format("{0}.{1}", projectName, Strings.UserLogoff);
                }
            }
            // No current project, or an action matching neither Login nor Logoff, gives an empty
            // string.
            return string.Empty;
        }

        protected override object FindAbsolute(object context)
        {
            // The located object is the hint string itself, which matches the string type reported
            // by GetObjectType; the context is not used.
            return GetHintPathFromItem(null,context);
        }

        /// <summary>
        /// Relative lookup gives the same result because nothing here depends on position.
        /// </summary>
        protected override object FindRelative(object context)
        {
            return FindAbsolute(context);
        }

        protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
        {
            return Load(Action, PathType.Absolute);
        }

        protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
        {
            return Load(Action, PathType.Relative);
        }

        public override string GetNameForScript(object context)
        {
            string action = Action.ToString();
            // Runs of spaces and commas become one underscore, so a text like "A, B" becomes
            // "A_B".
            Regex spaceRemove = new Regex(@"(\s|,)+"); //убираем пробелы из названий = таг может быть только как имя переменной.
            string rename = spaceRemove.Replace(action, "_");
            return rename;
        }
        public override string GetName(object context)
        {
            string action = Action.ToString();
            return action;
        }

        #endregion
   }
}
