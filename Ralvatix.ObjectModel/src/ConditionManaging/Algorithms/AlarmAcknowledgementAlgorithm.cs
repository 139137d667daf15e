/*
 * Configures and runs the script action that acknowledges alarm conditions for the presentation
 * that owns the calling script. GenerateScript emits a call to the static FunctionExpression with
 * the algorithm's Id. At run time that call finds this instance through the client, and DoIt
 * checks whether anything needs acknowledging and asks the user for a name and comment.
 * AckConditions then hands the work to a BackgroundWorker, whose completion handler reports
 * failures. Four settings steer the work: the acknowledgement area, the server or local service,
 * whether inactive conditions are included, and whether a comment is required. Areas come from a
 * static id-to-factory map shared by all instances and filled through Register; settings persist
 * in two formats, each with defaults for values that older data lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ConditionManaging.Design;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.ConditionManaging.Algorithms
{
    /// <summary>
    /// Алгоритм для квитирования условий сигнализации.
    /// </summary>
    [ReactionSupport]
    [Serializable]
    public sealed class AlarmAcknowledgementAlgorithm : Tools.Scripting.Algorithms.Algorithm, ITuningControlHolder
    {
        #region Constructors

        /// <summary>
        /// Создает новый алгоритм для квитирования условий сигнализации.
        /// </summary>
        public AlarmAcknowledgementAlgorithm()
        {
            // New algorithms start with the tagged-object area, no comment prompt, the server
            // service and only active conditions. The serialization constructor falls back to the
            // same two flag values when older data lacks them.
            this.m_areaID = TaggedObjectAcknowledgementArea.Id;
            this.m_needComment = false;
            m_isServerAcknowledgement = true;
            this.m_needAckUnactiveAlarms = false;
        }
        #endregion

        #region Serialization

        private AlarmAcknowledgementAlgorithm(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // AreaID and NeedComment are read without an existence check, so data lacking either
            // key makes SerializationInfo throw SerializationException.
            this.m_areaID = (Guid)info.GetValue("AreaID", typeof(Guid));
            this.m_needComment = info.GetBoolean("NeedComment");
            // Data written before the server/local choice existed has no such key and keeps the
            // server path.
            m_isServerAcknowledgement = SerializationUtilities.IsValueExists(info, "IsServerAcknowledgement") ? info.GetBoolean("IsServerAcknowledgement") : true;
            m_needAckUnactiveAlarms = SerializationUtilities.IsValueExists(info, "NeedAckUnactiveAlarms") ? info.GetBoolean("NeedAckUnactiveAlarms") : false;

        }

        /// <summary>
        /// NeedAckUnactiveAlarms is written here. Data saved without it restores the flag as false.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("AreaID", this.m_areaID);
            info.AddValue("NeedComment", this.m_needComment);
            info.AddValue("IsServerAcknowledgement", m_isServerAcknowledgement);
            info.AddValue("NeedAckUnactiveAlarms", m_needAckUnactiveAlarms);
        }

        /// <summary>
        /// Writes the base state, then the format version, the area id and the three flags.
        /// Deserialize reads them back in exactly this order, so a new field has to go at the end
        /// and be guarded by a higher Version.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            CustomSerializerHelper.WriteGuid(serializer, this.m_areaID);
            serializer.Write(this.m_needComment);
            serializer.Write(m_isServerAcknowledgement);
            serializer.Write(m_needAckUnactiveAlarms);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            // The version decides which trailing flags are present. Version 1 stops after
            // NeedComment and gets the server path with active conditions only; version 2 adds the
            // server flag; version 3 adds the inactive-conditions flag.
            int version = deserializer.ReadInt32();
            this.m_areaID = CustomSerializerHelper.ReadGuid(deserializer);
            this.m_needComment = deserializer.ReadBoolean();
            m_isServerAcknowledgement = (version > 1)? deserializer.ReadBoolean() : true;
            m_needAckUnactiveAlarms = (version > 2) ? deserializer.ReadBoolean() : false;
        }

        #endregion

        public override Algorithm CreateNew()
        {
            return new AlarmAcknowledgementAlgorithm();
        }

        public override bool CheckUserFunctionPremission()
        {
            //разрешаем всем пользователям выполнить квитирование. Задача заказчика обеспечить только просмотр подсистемы квитирования для группы квитировщиков.
            return false;
        }

        #region ITuningControlHolder Members

        /// <summary>
        /// Lazily creates the settings editor bound to this algorithm and keeps it until it is
        /// cleared.
        /// </summary>
        public Control TuningControl
        {
            get
            {
                if (this.m_tuningControl == null)
                    m_tuningControl = new AlarmAcknowledgementAlgoritmControl(this);
                return this.m_tuningControl;
            }
            set
            {
                if (m_tuningControl == value)
                    return;
                else
                {
                    // Assigning null disposes the current editor. A non-null value must be an
                    // AlarmAcknowledgementAlgoritmControl, or the cast throws
                    // InvalidCastException.
                    if (value == null)
                    {
                        m_tuningControl.Dispose();
                        m_tuningControl = null;
                    }
                    else m_tuningControl = (AlarmAcknowledgementAlgoritmControl)value;
                }
            }
        }

        public void InitTuningControl(Control parentControl)
        {
            
        }

        /// <summary>
        /// Drops the reference without disposing it, so the next TuningControl read builds a fresh
        /// editor.
        /// </summary>
        public void OnDisposeTuningControl()
        {
            if (this.m_tuningControl != null)
                m_tuningControl = null;
        }

        public void Commit()
        {
            
        }

        #endregion

        #region Static
        
        /// <summary>
        /// Calls every registered factory, so each call yields new area objects bound to the given
        /// algorithm, in the dictionary's enumeration order; the list is empty when nothing is
        /// registered.
        /// </summary>
        public static IList<IAcknowledgementArea> GetAreas(Algorithm algorithm)
        {
            return s_acknowledgementAreasMap.Values.Select(item => item(algorithm)).ToList();
        }

        /// <summary>
        /// Unknown ids throw ArgumentException. The AcknowledgementArea getter relies on this, so
        /// an algorithm saved with an area id that is not registered fails when its area is first
        /// read.
        /// </summary>
        public static IAcknowledgementArea GetArea(Guid id, Algorithm algorithm)
        {
            Func<Algorithm, IAcknowledgementArea> factory;
            if (s_acknowledgementAreasMap.TryGetValue(id, out factory))
                return factory(algorithm);
            else
                throw new ArgumentException(string.Format("Область квитирования с идентификатором {0} не найдена", id));
        }

        /// <summary>
        /// Dictionary.Add rejects a duplicate id with ArgumentException, so each area id can be
        /// registered only once in the process.
        /// </summary>
        static public void Register(Guid id, Func<Algorithm, IAcknowledgementArea> createArea)
        {
            s_acknowledgementAreasMap.Add(id, createArea);
        }
        /// <summary>
        /// Static, so it is shared by every instance; keys are area ids and values build an area
        /// for a given algorithm.
        /// </summary>
        static private readonly IDictionary<Guid, Func<Algorithm, IAcknowledgementArea>> s_acknowledgementAreasMap = new Dictionary<Guid, Func<Algorithm, IAcknowledgementArea>>();
        
        #endregion

        #region Public properties

        /// <summary>
        /// The area object is cached and rebuilt from m_areaID on the first read after a change.
        /// The setter stores only the id, so a later read returns a factory-made instance, not the
        /// one assigned.
        /// </summary>
        public IAcknowledgementArea AcknowledgementArea
        {
            get
            {
                if (m_area == null)
                    m_area = GetArea(this.m_areaID, this);
                return m_area;
            }
            set
            {
                // Null, or an area with the current id, is ignored, so no change event fires and
                // the owner is not marked dirty.
                if (value == null || m_areaID == value.ID)
                    return;
                this.m_areaID = value.ID;
                m_area = null;
                // After the change event, the owner is cast to IHasOwner and IDirtyState. An owner
                // lacking either interface throws InvalidCastException, and at that point the
                // change has already been applied and announced.
                this.OnAlgorithmChanged();
                ((IDirtyState)(IHasOwner)this.Owner).IsDirty = true;
            }
        }

        public override string DefaultName
        {
            get
            {
                return Resources.Strings.AlarmAcknowledgement;
            }
        }

        public bool NeedComment
        {
            get
            {
                return m_needComment;
            }
            set
            {
                // Same pattern as the other settings: equal values are ignored; otherwise the
                // change event fires and the owner is marked dirty.
                if (this.m_needComment == value)
                    return;
                m_needComment = value;
                this.OnAlgorithmChanged();
                ((IDirtyState)(IHasOwner)this.Owner).IsDirty = true;
            }
        }

        /// <summary>
        /// Selects the with-inactive-conditions variants both in NeedAckConditions and in the
        /// background acknowledgement.
        /// </summary>
        public bool NeedAckUnactiveAlarms
        {
            get
            {
                return m_needAckUnactiveAlarms;
            }
            set
            {
                if (this.m_needAckUnactiveAlarms == value)
                    return;
                m_needAckUnactiveAlarms = value;
                this.OnAlgorithmChanged();
                ((IDirtyState)(IHasOwner)this.Owner).IsDirty = true;
            }
        }

        /// <summary>
        /// True routes checks and acknowledgement to IAlarmAcknowledgementService; false routes
        /// them to ILocalAlarmAcknowledgementService.
        /// </summary>
        public bool IsServerAcknowledgement
        {
            get
            {
                return m_isServerAcknowledgement;
            }
            set
            {
                if (m_isServerAcknowledgement == value)
                    return;
                m_isServerAcknowledgement = value;
                this.OnAlgorithmChanged();
                ((IDirtyState)(IHasOwner)this.Owner).IsDirty = true;

            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The emitted line passes the script's Client and this algorithm's Id as a Guid literal,
        /// so at run time the script finds this exact instance again through FunctionExpression.
        /// </summary>
        public override string GenerateScript()
        {
            StringBuilder buffer = new StringBuilder();
           
            buffer.Append(@"Ralvatix.ObjectModel.ConditionManaging.Algorithms.AlarmAcknowledgementAlgorithm.FunctionExpression(");
            buffer.Append("Client as IScriptModuleClient, new Guid(\"");
            buffer.Append(this.Id.ToString());
            buffer.Append("\"));\n");
            
            return buffer.ToString();
        }

        /// <summary>
        /// Entry point for generated scripts. The client must implement
        /// IAlgorithmBasedScriptModuleClient. The algorithm found under the id must be an
        /// AlarmAcknowledgementAlgorithm, or the cast throws InvalidCastException before the null
        /// check is reached.
        /// </summary>
        public static void FunctionExpression(IScriptModuleClient client, Guid algorithmGuid)
        {
            Constraints.CheckNotNull(client, "client");
            if (algorithmGuid == Guid.Empty)
                throw new ArgumentNullException("algorithmGuid", Resources.Strings.ArgumentNull);
            var algorithmClient = client as IAlgorithmBasedScriptModuleClient;
            if (algorithmClient == null)
                throw new ArgumentException("Тип клиента не соответствует ожидаемому");
            var algorithm = (AlarmAcknowledgementAlgorithm)algorithmClient.GetAlgorithm(algorithmGuid);
            if (algorithm == null)
                throw new  ArgumentException(string.Format("Алгоритм {0} не найден", algorithmGuid));
            algorithm.DoIt(client);
        }

        public void DoIt(IScriptModuleClient client)
        {
            // Returns silently unless the client is a Primitive on a Mnemoscheme whose host is a
            // HostOnControl, so the action does nothing in any other hosting.
            Primitive primitive = client as Primitive;
            if (primitive == null)
                return;
            Mnemoscheme mnemoscheme = primitive.Mnemoscheme;
            if (mnemoscheme == null)
                return;
            HostOnControl hostOnControl = mnemoscheme.Host as HostOnControl;
            if (hostOnControl == null)
                return;

            // The user is not prompted when there is nothing to acknowledge. Exceptions from this
            // check are not caught here and reach the script.
            if (!this.NeedAckConditions())
                return;

            string userName;
            string comment;
            // If GetUserData returns false, the method throws instead of acknowledging.
            if (AckConditionsServiceHelper.GetUserData(NeedComment, out userName, out comment))
            {
                try
                {
                    // AckConditions lets only ProjectSecurityException escape, and that is shown
                    // to the user here; its other failures are traced inside it.
                    this.AckConditions(userName, comment);
                }
                //Тут надо обработать исключения, чтобы не было прерывания скрипта
                catch (ProjectSecurityException ex)
                {
                    using (var dlg = new SimpleMessageDialog(ex))
                    {
                        dlg.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(ObjectModelLog.Trace, ex, Ralvatix.InterfaceProvider.Shell.Instance.MainFrame);
                }
            }
            else
            {
                throw new ArgumentException("Не удалось получить данные клиента для квитирования");
            }
        }

        /// <summary>
        /// Needs Client.OwnerObject to be both an IServiceProvider and an IPresentation, and throws
        /// ArgumentException if either, or the selected service, is missing. The two flags choose
        /// one of four service calls; for example, the local service with NeedAckUnactiveAlarms
        /// true calls ILocalAlarmAcknowledgementService.NeedAckWithUnactiveConditions.
        /// </summary>
        public bool NeedAckConditions()
        {
            IServiceProvider objServiceProvider = Client.OwnerObject as IServiceProvider;
            if (objServiceProvider == null)
                throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "IServiceProvider"));

            IPresentation ownedPresentation = Client.OwnerObject as IPresentation;
            if (ownedPresentation == null)
                throw new ArgumentException(Resources.Strings.OwnedMnemoschemeNotFound);

            if (this.IsServerAcknowledgement)
            {
                IAlarmAcknowledgementService acknowledgementService = (IAlarmAcknowledgementService)objServiceProvider.GetService(typeof(IAlarmAcknowledgementService));
                if (acknowledgementService == null)
                    throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "IAlarmAcknowledgementService"));

                if (this.NeedAckUnactiveAlarms)
                    return acknowledgementService.NeedAckWithUnactiveConditions(ownedPresentation, this.AcknowledgementArea);
                else
                    return acknowledgementService.NeedAckConditions(ownedPresentation, this.AcknowledgementArea);
            }
            else
            {
                ILocalAlarmAcknowledgementService acknowledgementService = (ILocalAlarmAcknowledgementService)objServiceProvider.GetService(typeof(ILocalAlarmAcknowledgementService));
                if (acknowledgementService == null)
                    throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "ILocalAlarmAcknowledgementService"));

                if (this.NeedAckUnactiveAlarms)
                    return acknowledgementService.NeedAckWithUnactiveConditions(ownedPresentation, this.AcknowledgementArea);
                else
                    return acknowledgementService.NeedAckConditions(ownedPresentation, this.AcknowledgementArea);
            }
        }

        /// <summary>
        /// Returns once the background work has started, not when acknowledgement finishes.
        /// Failures before the start, such as a missing service, are traced and swallowed;
        /// ProjectSecurityException is the exception and is rethrown to the caller.
        /// </summary>
        public void AckConditions(string userName, string comment)
        {
            try
            {
                IPresentation ownedPresentation = (IPresentation)this.Client.OwnerObject;
                if (ownedPresentation == null)
                    throw new ArgumentException(Resources.Strings.OwnedMnemoschemeNotFound);

                // May be null; ServerAcknowledgement and LocalAcknowledgement then throw
                // ArgumentException, which is traced below.
                IServiceProvider objServiceProvider = this.Client.OwnerObject as IServiceProvider;
                
                if (this.IsServerAcknowledgement)
                {
                    this.ServerAcknowledgement(ownedPresentation, objServiceProvider, userName, comment);
                }
                else
                {
                    this.LocalAcknowledgement(ownedPresentation, objServiceProvider, userName, comment);
                }

            }
            catch (ProjectSecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exc);
            }
        }
        private void ServerAcknowledgement(IPresentation ownedPresentation, IServiceProvider owner, string userName, string comment)
        {
            IAlarmAcknowledgementService acknowledgementService = null;
            if (owner != null)
                acknowledgementService = (IAlarmAcknowledgementService)owner.GetService(typeof(IAlarmAcknowledgementService));
            if (acknowledgementService == null)
                throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "IAlarmAcknowledgementService"));

            // The acknowledgement runs on a background thread. Exceptions thrown inside DoWork do
            // not reach the catch blocks in AckConditions; the completion handler reports them.
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = false;
            // The lambda reads NeedAckUnactiveAlarms and AcknowledgementArea when the worker runs,
            // not when it is queued, so a change made in between is used. The first
            // AcknowledgementArea read may also create the area on the worker thread.
            bgWorker.DoWork += (_sender, _e) =>
            {
                if (this.NeedAckUnactiveAlarms)
                    acknowledgementService.AckWithUnactiveConditions(ownedPresentation, this.AcknowledgementArea, userName, comment);
                else
                    acknowledgementService.AckConditions(ownedPresentation, this.AcknowledgementArea, userName, comment);
            };
            bgWorker.RunWorkerCompleted += OnAckWorkerCompleted;
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Same flow as ServerAcknowledgement, but through ILocalAlarmAcknowledgementService and
        /// its Local methods, with the same completion handler.
        /// </summary>
        private void LocalAcknowledgement(IPresentation ownedPresentation, IServiceProvider owner, string userName, string comment)
        {
            ILocalAlarmAcknowledgementService acknowledgementService = null;

            if (owner != null)
                acknowledgementService = (ILocalAlarmAcknowledgementService)owner.GetService(typeof(ILocalAlarmAcknowledgementService));
            if (acknowledgementService == null)
                throw new ArgumentException(string.Format(Resources.Strings.ServiceNotFound, "IAlarmAcknowledgementService"));

            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.WorkerReportsProgress = false;
            bgWorker.DoWork += (_sender, _e) =>
            {
                if (this.NeedAckUnactiveAlarms)
                    acknowledgementService.LocalAckWithUnactiveConditions(ownedPresentation, this.AcknowledgementArea, userName, comment);
                else
                    acknowledgementService.LocalAckConditions(ownedPresentation, this.AcknowledgementArea, userName, comment);
            };
            bgWorker.RunWorkerCompleted += OnAckWorkerCompleted;
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shared by both workers. BackgroundWorker raises this event on the synchronization
        /// context captured by RunWorkerAsync, so when work is started from the UI thread the
        /// dialog opens there. A security error is shown modally; any other error is traced.
        /// </summary>
        private static void OnAckWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
                return;
            ProjectSecurityException securityException = e.Error as ProjectSecurityException;
            if (securityException != null)
            {
                using (var dlg = new SimpleMessageDialog(securityException))
                {
                    dlg.ShowDialog();
                }
            }
            else
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e.Error);
            }
        }

        #endregion

        public override string ToString()
        {
            return DefaultName;
        }

        #region Private fields

        /// <summary>
        /// Format number written by Serialize. Deserialize treats lower numbers as data lacking the
        /// newer trailing flags.
        /// </summary>
        private const int Version = 3;
        private AlarmAcknowledgementAlgoritmControl m_tuningControl;
        /// <summary>
        /// Cache of the area built from m_areaID; it is not serialized and is reset whenever the id
        /// changes.
        /// </summary>
        private IAcknowledgementArea m_area;
        private bool m_needComment;
        private bool m_needAckUnactiveAlarms;
        private bool m_isServerAcknowledgement;
        private Guid m_areaID;
        #endregion
    }
}
