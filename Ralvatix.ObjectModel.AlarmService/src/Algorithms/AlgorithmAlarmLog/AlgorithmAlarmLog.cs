/*
 * Stores the settings of a script algorithm that opens the alarm log as a window or as a tab, and
 * turns them into one line of script. GenerateScript writes a call to the static
 * FunctionExpression carrying this algorithm's Id. At run time that call gets the alarm manager
 * from the client's owner, looks the algorithm up again by Id and reads IsWindow and
 * UsePrimitivePos to choose how to open the log. Both flags are saved through .NET serialization
 * and through the versioned custom serializer.
 */
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.Tools.Utilities;
using System.Text;

namespace Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog
{
	[Serializable]
	[ReactionSupport]
    [NeedToInteractWithUI]
    public class AlgorithmAlarmLog : Algorithm, ITuningControlHolder, IAlgorithmAlarmLog
    {
        public static Guid TabId = new Guid("{845C37F4-4F0F-465f-8300-A19FB9E8D5BA}");

		/// <summary>
		/// Written after the base data by Serialize; Deserialize reads the UsePrimitivePos flag
		/// only when the stored version is at least 4.
		/// </summary>
		private const int Version = 4;
		private bool m_isWindow;
		private bool m_usePrimitivePos;
		private AlgorithmAlarmLogTuningControl m_tuningControl;

        public AlgorithmAlarmLog()
		{
			m_isWindow = true;
			m_usePrimitivePos = true;
		}

        /// <summary>
        /// When the UsePrimitivePos entry is absent, the field keeps the bool default false, unlike
        /// the true that the public constructor sets.
        /// </summary>
        protected AlgorithmAlarmLog(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_isWindow = info.GetBoolean("isWindow");

            if (SerializationUtilities.IsValueExists(info, "UsePrimitivePos"))
                m_usePrimitivePos = info.GetBoolean("UsePrimitivePos");
        }

        /// <summary>
        /// The getter creates the control on first use and caches it. Setting null disposes the
        /// cached control, and any other value must be an AlgorithmAlarmLogTuningControl or the
        /// cast throws.
        /// </summary>
        public virtual Control TuningControl
        {
            get
            {
                if (m_tuningControl == null)
                    m_tuningControl = new AlgorithmAlarmLogTuningControl(this);

                return m_tuningControl;
            }
            set
            {
                if (m_tuningControl == value)
                    return;

                if (value == null)
                {
                    m_tuningControl.Dispose();
                    m_tuningControl = null;
                }
                else
                {
                    m_tuningControl = (AlgorithmAlarmLogTuningControl)value;
                }
            }
        }

		/// <summary>
		/// Only drops the cached reference, without disposing it, so the next TuningControl get
		/// builds a new control.
		/// </summary>
		public void OnDisposeTuningControl()
		{
            if (m_tuningControl != null)
            {
                m_tuningControl = null;
            }
        }

		public void InitTuningControl(Control parentControl)
		{
        }

		public void Commit()
		{
        }

        public override string DefaultName
        {
            get { return Strings.AlarmLogName; }
        }

        /// <summary>
        /// Both setters raise OnAlgorithmChanged and mark the owner dirty, so Owner must implement
        /// IDirtyState or the cast throws.
        /// </summary>
        public bool IsWindow
        {
            get { return m_isWindow; }
            set
            {
                m_isWindow = value;
                OnAlgorithmChanged();
                ((IDirtyState)Owner).IsDirty = true;
            }
        }

		public bool UsePrimitivePos
		{
			get { return m_usePrimitivePos; }
			set
			{
				m_usePrimitivePos = value;
				OnAlgorithmChanged();
				((IDirtyState)Owner).IsDirty = true;
			}
		}

		/// <summary>
		/// Yields a single statement ending in a newline that calls FunctionExpression with Client
		/// and a Guid parsed from this algorithm's Id string.
		/// </summary>
		public override string GenerateScript()
		{
            StringBuilder code = new StringBuilder();

            code.Append("Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog.AlgorithmAlarmLog.FunctionExpression(");
            code.Append("Client as IScriptModuleClient, new Guid(\"");
            code.Append(Id.ToString());
            code.Append("\"));\n");

            return code.ToString();
        }

        public static void FunctionExpression(IScriptModuleClient moduleClient, Guid algorithmGuid)
        {
            if (moduleClient == null)
                throw new ArgumentNullException("moduleClient", Strings.ArgumentNull);

            if (algorithmGuid == Guid.Empty) 
                throw new ArgumentNullException("algorithmGuid", Strings.ArgumentNull);
         
            IAlarmManager alarmManager = null;
            // If the owner object is not a service provider, the call throws. If IAlarmManager is
            // not registered, alarmManager stays null and is passed on as null.
            IServiceProvider serviceProvider = moduleClient.OwnerObject as IServiceProvider;
            if (serviceProvider != null)
            {
                alarmManager = (IAlarmManager)serviceProvider.GetService(typeof(IAlarmManager));
            }
            else
                throw new ArgumentNullException("moduleClient", Strings.ArgumentNull);

            // The client must be algorithm-based and the Guid must resolve to an AlarmLog
            // algorithm, or the casts throw. A Guid that resolves to null does nothing.
            IAlgorithmBasedScriptModuleClient algorithmBasedType = (IAlgorithmBasedScriptModuleClient)moduleClient;

            AlgorithmAlarmLog alg = (AlgorithmAlarmLog)algorithmBasedType.GetAlgorithm(algorithmGuid);

            if (alg != null)
            {
                Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), alg.Client);

                // With UsePrimitivePos the module client is passed along with the alarm manager;
                // otherwise only the alarm manager is given.
                if (alg.IsWindow)
                {
                    //open as window
                    if (alg.UsePrimitivePos)
                        AlgorithmHelper.OpenAlarmLogWindow(alarmManager, moduleClient);
                    else
						AlgorithmHelper.OpenAlarmLogWindow(alarmManager);
						
						
                }
                else
                {
                    //open as tab window
					AlgorithmHelper.OpenAlarmLogTab(alarmManager);
                }
            }
        }

        /// <summary>
        /// overwrite this function to store you algorithm parameter
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("isWindow", m_isWindow);
			info.AddValue("UsePrimitivePos", m_usePrimitivePos);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            if (serializer == null)
                throw new ArgumentNullException("serializer", Strings.ArgumentNull);

            base.Serialize(serializer);
            // The order of base data, version, IsWindow and UsePrimitivePos must match the reads
            // in Deserialize.
            serializer.Write(Version);

            serializer.Write(m_isWindow);
			serializer.Write(m_usePrimitivePos);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
		{
            if (deserializer == null)
                throw new ArgumentNullException("deserializer", Strings.ArgumentNull);

            base.Deserialize(deserializer);
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);

            m_isWindow = deserializer.ReadBoolean();

			// For a version 3 stream only IsWindow is read, and UsePrimitivePos keeps its current
			// value.
			if (version >= 4)
			{
				m_usePrimitivePos = deserializer.ReadBoolean();
			}
        }

        public override Algorithm CreateNew()
		{
            return new AlgorithmAlarmLog();
        }

        public override string ToString()
        {
            return DefaultName;
        }
	}
}
