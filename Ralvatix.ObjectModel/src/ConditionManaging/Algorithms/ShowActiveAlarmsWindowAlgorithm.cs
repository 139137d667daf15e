/*
 * Script action that opens the active alarms window through the ActiveAlarmsWindowManager service
 * of Project.Instance. GenerateScript chooses between two FunctionExpression overloads. With
 * UsePrimitivePos set, the generated call passes the script's Client and the algorithm Id, and the
 * window is shown for that client; otherwise the call goes to the parameterless overload, which
 * shows the window with no client. The flag persists both through the SerializationInfo path and
 * through a custom stream whose layout this class writes itself.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ConditionManaging.Design;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using System.Windows.Forms.Integration;

namespace Ralvatix.ObjectModel.ConditionManaging.Algorithms
{
    [ReactionSupportAttribute]
    [NeedToInteractWithUIAttribute]
    [Serializable]
    public sealed class ShowActiveAlarmsWindowAlgorithm : Tools.Scripting.Algorithms.Algorithm, ITuningControlHolder
    {
        #region Constructors

        public ShowActiveAlarmsWindowAlgorithm()
        {
            // The field initializer is false, and a deserialized object keeps that value when its
            // data has no UsePrimitivePos key, because this constructor does not run on the
            // deserialization path.
            m_usePrimitivePos = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Throws ArgumentException if there is no project or the project has no
        /// ActiveAlarmsWindowManager.
        /// </summary>
        public static void FunctionExpression()
        {
            Project project = Project.Instance;
            
            if (project == null)
                throw new ArgumentException(Resources.Strings.ProjectNotFound);

            ActiveAlarmsWindowManager awm = (ActiveAlarmsWindowManager)project.GetService(typeof(ActiveAlarmsWindowManager));
            if (awm == null)
                throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "ActiveAlarmsWindowManager"));
            awm.ShowWindow();
        }

        /// <summary>
        /// Example: with UsePrimitivePos true the script line is FunctionExpression(Client as
        /// IScriptModuleClient, new Guid("&lt;Id&gt;")); with false it is the call without
        /// arguments.
        /// </summary>
        public override string GenerateScript()
        {
            if (UsePrimitivePos)
            {
                StringBuilder buffer = new StringBuilder();
                buffer.Append(" Ralvatix.ObjectModel.ConditionManaging.Algorithms.ShowActiveAlarmsWindowAlgorithm.FunctionExpression(");
                buffer.Append("Client as IScriptModuleClient, new Guid(\"");
                buffer.Append(Id.ToString());
                buffer.Append("\"));\n");
                return buffer.ToString();
            }
            else return "Ralvatix.ObjectModel.ConditionManaging.Algorithms.ShowActiveAlarmsWindowAlgorithm.FunctionExpression();\n";
        }

        /// <summary>
        /// The Guid is only checked for being non-empty, and the window is shown for moduleClient.
        /// An owner object that is not an IServiceProvider is reported as ArgumentNullException for
        /// moduleClient.
        /// </summary>
        public static void FunctionExpression(IScriptModuleClient moduleClient, Guid algorithmGuid)
        {
            if (moduleClient == null)
                throw new ArgumentNullException("moduleClient", Resources.Strings.ArgumentNull);

            if (algorithmGuid == Guid.Empty)
                throw new ArgumentNullException("algorithmGuid", Resources.Strings.ArgumentNull);
            
            IAlarmManager alarmManager;
            IServiceProvider objServiceProvider = moduleClient.OwnerObject as IServiceProvider;
            if (objServiceProvider != null)
            {
                alarmManager = (IAlarmManager)objServiceProvider.GetService(typeof(IAlarmManager));
            }
            else throw new ArgumentNullException("moduleClient", Resources.Strings.ArgumentNull);

            Project project = Project.Instance;

            if (project == null)
                throw new ArgumentException(Resources.Strings.ProjectNotFound);

            ActiveAlarmsWindowManager awm = (ActiveAlarmsWindowManager)project.GetService(typeof(ActiveAlarmsWindowManager));
            if (awm == null)
                throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "ActiveAlarmsWindowManager"));
            awm.ShowWindow(moduleClient);
        }

        public override Algorithm CreateNew()
        {
            return new ShowActiveAlarmsWindowAlgorithm();
        }

        public override string ToString()
        {
            return DefaultName;
        }

        #endregion

        #region Serialization

        private ShowActiveAlarmsWindowAlgorithm(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (SerializationUtilities.IsValueExists(info, @"UsePrimitivePos"))
                m_usePrimitivePos = info.GetBoolean(@"UsePrimitivePos");
        }

        /// <summary>
        /// Writes the version, id, expression, property name and flag without calling
        /// base.Serialize, so Deserialize must read the same fields in the same order. The literal
        /// 2 equals CurrentVersion.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");
            serializer.Write(2);// == CurrentVersion
            CustomSerializerHelper.WriteGuid(serializer, m_id);
            serializer.Write(m_expression);
            serializer.Write(m_propertyName);
            serializer.Write(m_usePrimitivePos);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            // Version 0 or below cannot be read and throws NotImplementedException.
            int version = deserializer.ReadInt32();
            if (version >= 1)
            {
                m_id = CustomSerializerHelper.ReadGuid(deserializer);
                m_expression = deserializer.ReadString();
                m_propertyName = deserializer.ReadString();
            }
            else
            {
                throw new NotImplementedException(StringUtilities.Format(Resources.Strings.InvalidVersion, version));
            }

            // Version 1 data has no flag, so it is set to false.
            if (version >=2)
            {
                m_usePrimitivePos = deserializer.ReadBoolean();
            }
            else
            {
                m_usePrimitivePos = false;
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(@"UsePrimitivePos", m_usePrimitivePos);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Lazily creates an ActiveAlarmTurningControl. The setter disposes the current control
        /// when given null, and needs that type for any other value, or the cast throws.
        /// </summary>
        public Control TuningControl
        {
            get
            {
                if (m_tuningControl == null)
                    m_tuningControl = new ActiveAlarmTurningControl(this);
                return m_tuningControl;
            }
            set
            {
                if (m_tuningControl == value)
                    return;
                else
                {
                    if (value == null)
                    {
                        m_tuningControl.Dispose();
                        m_tuningControl = null;
                    }
                    else m_tuningControl = (ActiveAlarmTurningControl)value;
                }
            }
        }

        public void OnDisposeTuningControl()
        {
        }

        public void InitTuningControl(Control parentControl)
        {
        }

        public void Commit()
        {
        }

        public override string DefaultName
        {
            get
            {
                return Resources.Strings.ActiveAlarmsAlgorithmName;
            }
        }

        public bool UsePrimitivePos
        {
            get
            {
                return m_usePrimitivePos;
            }
            // There is no equality check, so every assignment, even of the same value, raises the
            // change event and marks the owner dirty. The owner must implement IHasOwner and
            // IDirtyState.
            set
            {
                m_usePrimitivePos = value;
                OnAlgorithmChanged();
                ((IDirtyState)(IHasOwner)Owner).IsDirty = true;
            }
        }

        #endregion

        #region Private fields

        private const int CurrentVersion = 2;
        private bool m_usePrimitivePos = false;
        private Control m_tuningControl = null;
        #endregion
    }
}
