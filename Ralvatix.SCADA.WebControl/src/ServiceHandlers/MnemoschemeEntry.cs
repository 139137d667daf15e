/*
 * Keeps one running copy of a mnemoscheme on the server for a user session and exposes it to web
 * requests. It renders the scheme to PNG and lists clickable hot spots with their actions. It
 * passes clicks, value entry and alarm acknowledgement to the scheme's reactions, and reads or
 * writes its runtime parameters. The constructor finds the presentation through the project tree,
 * checks OpenPresentation permission, clones the scheme, marks reactions that need the server UI
 * as off, and gives the clone to a WindowlessHost. Work on the scheme and host runs through the
 * owning session's worker thread via Invoke, with results passed out through captured locals;
 * m_lastAccess is guarded by lock(this) and the parameter-update flag by Interlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Server;
using Ralvatix.SCADA.WebControl.Helpers;
using Ralvatix.SCADA.WebControl.HotSpots;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Security;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    internal partial class MnemoschemeEntry : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Parameterless delegate that gives the lambdas passed to the worker thread's Invoke a
        /// concrete delegate type.
        /// </summary>
        private delegate void Method();

        /// <summary>
        /// Owning session; its own m_owner supplies the worker thread that scheme operations are
        /// sent to, and UpdateRuntimeParameters locks on this object.
        /// </summary>
        private readonly UserSession m_owner;
        /// <summary>
        /// Project item, tree, node and presentation name together locate the presentation; they
        /// are kept so FindMnemoschemeAndCheckSecurity can find it again and check permissions
        /// again on later calls, such as each CreateBitmap.
        /// </summary>
        internal readonly Guid m_projectItemId;
        internal readonly Guid m_treeId;
        internal readonly Guid m_nodeId;
        internal readonly string m_name;

        /// <summary>
        /// Host that runs the cloned scheme; it is created on the worker thread in
        /// CreateHostAndStartMnemoscheme, and after Dispose its Mnemoscheme is null.
        /// </summary>
        internal WindowlessHost m_host;
        /// <summary>
        /// The 10x10 ARGB bitmap the host's Graphics was created from; kept only so Dispose can
        /// release it.
        /// </summary>
        private Bitmap m_standardBitmap;
        /// <summary>
        /// UTC time of last use; read and written only under lock(this).
        /// </summary>
        private DateTime m_lastAccess;
        /// <summary>
        /// 0/1 flag raised by SetValueParameters and read-and-cleared by GetParameters through
        /// Interlocked.Exchange.
        /// </summary>
        internal int m_needUpdateParameters = 0;


        /// <summary>
        /// The order of steps matters: lookup, security check and cloning come first, then
        /// reactions that need the server UI are switched off while the clone is not yet running,
        /// and only then is it given to the host and started. A failed lookup or permission check
        /// throws from here, so no entry is built.
        /// </summary>
        public MnemoschemeEntry(UserSession owner, Guid projectItemId, Guid treeId, Guid nodeId, string name)
        {
            m_owner = owner;
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_nodeId = nodeId;
            m_name = name;
            // Starts the idle clock at creation, so a new entry counts as just used.
            m_lastAccess = DateTime.UtcNow;
            var mnemoscheme = GetMnemoscheme();
            TurnOffUiInteractiveAlgorithms(mnemoscheme);
            CreateHostAndStartMnemoscheme(mnemoscheme);
        }

        public DateTime LastAccess
        {
            get
            {
                // Paired with the lock in UpdateLastAccess so a read never sees a DateTime half
                // written by another thread.
                lock (this)
                    return m_lastAccess;
            }
        }

        public void UpdateLastAccess()
        {
            lock (this)
                m_lastAccess = DateTime.UtcNow;
        }

        /// <summary>
        /// Renders the whole scheme at its own size into a PNG byte array. The stream is filled
        /// inside the worker-thread delegate and read once Invoke returns; if the host has no
        /// scheme, nothing is written and an empty array is returned.
        /// </summary>
        public byte[] CreateBitmap()
        {
            using (var res = new MemoryStream())
            {
                m_owner.m_owner.m_workerThread.Invoke(new Method(() =>
                                                                     {
                                                                         // Finds the presentation and checks permission and
                                                                         // server state again on every render, so access that
                                                                         // was revoked makes this call throw instead of
                                                                         // returning an image.
                                                                         var mnemoscheme = GetMnemoschemeAndCheckServer();
                                                                         if (mnemoscheme == null)
                                                                             return;

                                                                         // Width and Height are cast to int, so a fractional
                                                                         // size such as 800.7 gives an 800-pixel bitmap.
                                                                         using (var renderTarget = new Bitmap((int)mnemoscheme.Width, (int)mnemoscheme.Height))
                                                                         using (var renderContext = Graphics.FromImage(renderTarget))
                                                                         {
                                                                             // The clip region covers the full scheme so Draw
                                                                             // paints every area of it.
                                                                             using (var clipRegion = new Region(new Rectangle(0, 0, (int)mnemoscheme.Width, (int)mnemoscheme.Height)))
                                                                                 mnemoscheme.Draw(renderContext, clipRegion);
                                                                             renderTarget.Save(res, ImageFormat.Png);
                                                                         }
                                                                     }), null);

                return res.ToArray();
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // Отключает протухание экземпляра мнумосхемы на сервере,
            // это слишком дорого.
            return null;
        }

        /// <summary>
        /// Получить мнемосхему и сразу проверить состояние серера.
        /// </summary>
        private Mnemoscheme GetMnemoschemeAndCheckServer()
        {
            // Only the side effects of the lookup are used here: it throws on a missing node or
            // denied access, and CheckServer runs on the resolved presentation. The scheme
            // returned is this session's clone held by the host, not the presentation's own.
            FindMnemoschemeAndCheckSecurity().CheckServer();
            return m_host.Mnemoscheme;
        }

        /// <summary>
        /// Works in two phases: hot spots are collected on the worker thread, then each one gets
        /// its actions from GetActions, and hot spots with no acceptable action are dropped and
        /// traced. An empty array is returned when the host has no scheme.
        /// </summary>
        public HotSpotBase[] GetHotSpots(RequestParams requestParams)
        {
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            List<HotSpotBase> hotSpots = null;
            m_owner.m_owner.m_workerThread.Invoke(new Method(() =>
            {
                var mnemoscheme = m_host.Mnemoscheme;
                if (mnemoscheme == null)
                    return;

                // The top-level item count is only a starting capacity; nested primitives can add
                // more entries.
                hotSpots = new List<HotSpotBase>(mnemoscheme.Items.Count);

                GetHotSpotsFromPrimitive(mnemoscheme, hotSpots);
            }), null);
            if (hotSpots == null)
                return new HotSpotBase[0];
            // Iterates a copy so that items can be removed from hotSpots inside the loop.
            foreach (var item in hotSpots.ToArray())
            {
                // Each GetActions call looks up the primitive again through its own worker-thread
                // Invoke.
                var actions = GetActions(requestParams, item.PrimitiveFullName).ToList();
                if (actions.Count < 1)
                {
                    hotSpots.Remove(item);
                    WebControlLog.Trace.TraceInformation(Strings.HotSpotCouldNotPerformed, item.PrimitiveFullName);
                }
                else
                {
                    item.Actions = actions;
                }
            }

            return hotSpots.ToArray();
        }

        /// <summary>
        /// Finds a reaction's algorithm from the primitive's full path and the reaction id parsed
        /// as a Guid. A malformed id makes the Guid constructor throw FormatException; a missing
        /// primitive or algorithm throws WebControlException naming the scheme.
        /// </summary>
        private static Algorithm GetAlgorithmFromReactionId(Mnemoscheme mnemoscheme, string primitiveFullName, string reactionId)
        {
            string primitiveId = primitiveFullName;
            var algorithmId = new Guid(reactionId);

            var primitive = mnemoscheme.GetPrimitiveByFullPath(primitiveId);
            if (primitive == null)
            {
                throw new WebControlException(
                    string.Format("Не найден примитив c идентификатором:{0} для мнемосхемы:{1}",
                                  primitiveId, mnemoscheme.Name));
            }
            var algorithm = primitive.GetAlgorithm(algorithmId);
            if (algorithm == null)
            {
                throw new WebControlException(
                    string.Format("Не найден алгоритм реакции c идентификатором:{0} для примитива:{1} для мнемосхемы:{2}",
                                  algorithmId, primitive.FullName + "-" + primitive.GetType(),
                                  mnemoscheme.Name));
            }
            return algorithm;
        }

        /// <summary>
        /// Does nothing when no InputField is found; otherwise checks StartReaction permission
        /// before passing the entered text to the field.
        /// </summary>
        public void DoEnterValue(string primitiveFullName, string reactionId, string enteredValue)
        {
            m_owner.m_owner.m_workerThread.Invoke(
                new SimpleAction(() =>
                                     {
                                         var inputField = GetAlgorithm<InputField>(primitiveFullName, reactionId);
                                         if (inputField == null)
                                             return;

                                         CheckPremissions(inputField);
                                         try
                                         {
                                             inputField.DoEnterValue(enteredValue);
                                         }
                                         catch (ArgumentOutOfRangeException error)
                                         {
                                             // An out-of-range value becomes a message listing the
                                             // field's minimum, the rejected value and the
                                             // maximum, in that order.
                                             throw new Exception(string.Format(Strings.InputField_CheckValue_Message,
                                                                               inputField.MinValue.AsString,
                                                                               error.ActualValue,
                                                                               inputField.MaxValue.AsString));
                                         }
                                     }),
                null);
        }

        /// <summary>
        /// Describes an input field for the client: its type comes from the field's current
        /// attribute value, the default is converted to that type, a list of choices is optional,
        /// and bounds are included only when value checking is on. Returns null if the field is not
        /// found.
        /// </summary>
        public IWebParameter GetInputValue(string primitiveFullName, string reactionId)
        {
            WebInputField parameter = null;
            m_owner.m_owner.m_workerThread.Invoke(
                new SimpleAction(() =>
                                     {
                                         var inputField = GetAlgorithm<InputField>(primitiveFullName, reactionId);
                                         if (inputField == null)
                                             return;

                                         object defaultValue = inputField.GetDefaultAttributeValue().AsObject;
                                         // The value type comes from the current value, not the
                                         // default, so the default is converted to match what the
                                         // field holds now.
                                         Type valueType = inputField.GetAttributeValue().AsObject.GetType();
                                         var source = inputField.GetSourceValue().CreateStrategy();
                                         DataTable availableValues = null;
                                         // Choices come only from a source whose value is a
                                         // DataTable; any other value becomes null through the as
                                         // cast, so no list is sent.
                                         if (source != null)
                                             availableValues = RegulateDataTable(source.GetValue() as DataTable);

                                         object value;
                                         try
                                         {
                                             // If the default cannot be converted, a neutral value
                                             // of the type is used: an empty string, the current
                                             // local time for DateTime, or a parameterless
                                             // instance of the type. For example, a default of
                                             // "abc" for an int field throws FormatException, and
                                             // the value becomes 0.
                                             value = Convert.ChangeType(defaultValue, valueType);
                                         }
                                         catch (Exception)
                                         {
                                             if (valueType == typeof (string))
                                                 value = string.Empty;
                                             else if (valueType == typeof (DateTime))
                                                 value = DateTime.Now;
                                             else
                                                 value = Activator.CreateInstance(valueType);
                                         }

                                         parameter = new WebInputField
                                                         {
                                                             IsMultivalue = false,
                                                             AvailableValue = availableValues,
                                                             DefaultValue = value,
                                                             Value = value,
                                                             DataType = valueType
                                                         };
                                         // When CheckValue is off, Min and Max stay unset and the
                                         // client gets no bounds.
                                         if (inputField.Settings.CheckValue)
                                         {
                                             parameter.Max = inputField.MaxValue.AsDouble;
                                             parameter.Min = inputField.MinValue.AsDouble;
                                         }
                                     }),
                null);

            return parameter;
        }

        /// <summary>
        /// Turns a choice table into a two-column list. A null table or a table with no columns
        /// gives null. A one-column table gets a second column filled with the text of the first,
        /// and wider tables pass through unchanged. Example: a single column holding 5 and 7 gets a
        /// second column holding "5" and "7". The table passed in is changed in place.
        /// </summary>
        private static DataTable RegulateDataTable(DataTable table)
        {
            if (table == null)
                return null;

            if (table.Columns.Count == 0)
                return null;

            if (table.Columns.Count == 1)
            {
                // A DataColumn built with no arguments holds strings, which matches the ToString
                // values copied into it.
                table.Columns.Add(new DataColumn());
                foreach (DataRow row in table.Rows)
                {
                    row[1] = row[0].ToString();
                }
            }
            return table;
        }

        /// <summary>
        /// Acknowledges conditions through the reaction's algorithm after the StartReaction check;
        /// a ProjectSecurityException from the acknowledgement becomes AccessDeniedException with
        /// the ack-error text and keeps the original as inner exception. Does nothing if the
        /// algorithm is not found.
        /// </summary>
        public void DoAckCondition(string primitiveFullName, string reactionId, string userName, string comment)
        {
            m_owner.m_owner.m_workerThread.Invoke(
                new SimpleAction(() =>
                                     {
                                         var algorithm = GetAlgorithm<AlarmAcknowledgementAlgorithm>(primitiveFullName, reactionId);
                                         if (algorithm == null)
                                             return;

                                         CheckPremissions(algorithm);
                                         try
                                         {
                                             algorithm.AckConditions(userName, comment);
                                         }
                                         catch (ProjectSecurityException error)
                                         {
                                             throw new AccessDeniedException(Strings.AckConditionError, error);
                                         }
                                     }),
                null);
        }

        public bool GetNeedCommentState(string reactionId)
        {
            // Stays false when the algorithm lookup finds nothing.
            var needComment = false;
            m_owner.m_owner.m_workerThread.Invoke(
                new SimpleAction(() =>
                                     {
                                         // The lookup is made with an empty primitive name and
                                         // only the reaction id.
                                         var algorithm = GetAlgorithm<AlarmAcknowledgementAlgorithm>(string.Empty, reactionId);
                                         if (algorithm != null)
                                             needComment = algorithm.NeedComment;
                                     }),
                null);
            return needComment;
        }

        /// <summary>
        /// Checks StartReaction permission for the reaction that owns the algorithm. The check is
        /// skipped, and the call returns normally, when the owner is not a Reaction, there is no
        /// project instance, or the project has no ISecurityPremissions service.
        /// </summary>
        private static void CheckPremissions(Algorithm algorithm)
        {
            var reaction = algorithm.Owner as Reaction;
            Project project = Project.Instance;

            if (reaction != null && project != null)
            {
                var security =
                    (ISecurityPremissions)
                    project.GetService(typeof (ISecurityPremissions));
                if (security != null &&
                    !security.CheckPremission(reaction.SecurityObjects, "StartReaction",
                                              reaction.Client.OwnerObject))
                {
                    throw new AccessDeniedException(string.Format(Strings.ReactionAccessDenied, reaction.Name));
                }
            }
        }


        /// <summary>
        /// Simulates a left-button press at the primitive's own X and Y. A name that matches no
        /// primitive raises nothing, but the host message is still checked.
        /// </summary>
        public void DoClick(string primitiveFullName)
        {
            m_owner.m_owner.m_workerThread.Invoke(new Method(() =>
                                                    {
                                                        var mnemoscheme = m_host.Mnemoscheme;
                                                        if (mnemoscheme == null)
                                                            return;

                                                        var primitiveByFullName = mnemoscheme.GetPrimitiveByFullPath(primitiveFullName);

                                                        if (primitiveByFullName != null)
                                                            primitiveByFullName.RaiseMouseLeftButtonDown(new PointF(primitiveByFullName.X, primitiveByFullName.Y));

                                                        // A reaction can leave text in the host's Message;
                                                        // it is cleared before throwing so the next click
                                                        // does not raise the same text again.
                                                        var strMessage = m_host.Message;

                                                        if (!string.IsNullOrEmpty(strMessage))
                                                        {
                                                            m_host.Message = string.Empty;

                                                            throw new AccessDeniedException(strMessage);
                                                        }
                                                    }), null);
        }

        /// <summary>
        /// Hit-tests each top-level item from last to first at the given point and raises a remote
        /// button press on every item that reports a hit primitive, not just the first one.
        /// </summary>
        public void DoCoordinatedClick(int x, int y)
        {
            m_owner.m_owner.m_workerThread.Invoke(new Method(() =>
                                                    {
                                                        var mnemoscheme = m_host.Mnemoscheme;
                                                        // With no scheme on the host, the click is ignored
                                                        // and no message is checked.
                                                        if (null == mnemoscheme) return;

                                                        var p = new PointF(x, y);
                                                        for (var i = mnemoscheme.Items.Count - 1; 0 <= i; i--)
                                                        {
                                                            var primitive = mnemoscheme.Items[i].BaseHitTest(p).Primitive;

                                                            if (primitive != null)
                                                                primitive.RaiseRemoteMouseLeftButtonDown(p);
                                                        }

                                                        // Same message handling as DoClick: the text is
                                                        // cleared, then thrown as AccessDeniedException.
                                                        string strMessage = m_host.Message;

                                                        if (!string.IsNullOrEmpty(strMessage))
                                                        {
                                                            m_host.Message = string.Empty;

                                                            throw new AccessDeniedException(strMessage);
                                                        }
                                                    }), null);
        }

        /// <summary>
        /// The timer is stopped first, on the calling thread, before the teardown is queued to the
        /// worker thread. The scheme and host are switched to design mode before disposal, and the
        /// host's scheme reference is cleared; other methods test that reference for null.
        /// </summary>
        public void Dispose()
        {
            m_host.StopTimer();
            m_owner.m_owner.m_workerThread.Invoke(
                new Method(() =>
                               {
                                   Mnemoscheme mnemoscheme = m_host.Mnemoscheme;

                                   if (mnemoscheme != null)
                                   {
                                       mnemoscheme.DesignMode = true;
                                       mnemoscheme.Dispose();
                                       m_host.Mnemoscheme = null;
                                   }

                                   m_host.DesignMode = true;
                                   m_host.Dispose();

                                   // Releases the small bitmap the host's Graphics was created
                                   // from.
                                   if (m_standardBitmap != null)
                                   {
                                       m_standardBitmap.Dispose();
                                   }
                               }), null);
        }

        /// <summary>
        /// Depth-first walk that adds a hot spot for each dynamic primitive that allows scripts and
        /// handles mouse buttons. A parent is added before its children, and children are visited
        /// in reverse Items order. If the builder throws, the error is logged and the walk still
        /// goes on into the children.
        /// </summary>
        private static void GetHotSpotsFromPrimitive(Primitive primitive, ICollection<HotSpotBase> hotSpots)
        {
            var dynamicPrimitive = primitive as DynamicPrimitive;
            if (dynamicPrimitive != null && (!dynamicPrimitive.NoScriptInvoke && dynamicPrimitive.ReactionsManager.IsMouseButtonHandled))
            {
                try
                {
                    var hotSpot = PrimitiveHotSpotBuilder.Build(dynamicPrimitive);

                    // Null or invalid builds are dropped without logging.
                    if (hotSpot != null && hotSpot.IsValid)
                    {
                        hotSpots.Add(hotSpot);
                    }
                }
                catch (Exception error)
                {
                    Log.TraceError(WebControlLog.Trace, error);
                }
            }

            if (primitive.IsContainer)
            {
                // Reverses a copy, so the primitive's own Items order is not changed.
                var reversed = new List<Primitive>(primitive.Items);
                reversed.Reverse();
                foreach (Primitive item in reversed)
                {
                    GetHotSpotsFromPrimitive(item, hotSpots);
                }
            }
        }

        /// <summary>
        /// Security and server checks run on the calling thread before cloning, so a user without
        /// permission never gets a copy. Cloning gives each session its own running scheme;
        /// ResetDirty and OnOpen are applied to the clone on the worker thread.
        /// </summary>
        private Mnemoscheme GetMnemoscheme()
        {
            IMnemoSchemePresentation mp = FindMnemoschemeAndCheckSecurity();
            Mnemoscheme res = null;
            m_owner.m_owner.m_workerThread.Invoke(
                new Method( () => {
                                                res = (Mnemoscheme) mp.Mnemoscheme.Clone();
                                                res.ResetDirty();
                                                res.OnOpen();
                                            }),
                null);
            return res;
        }

        /// <summary>
        /// Walks from project item to object tree, node, the node's stored object and the
        /// presentation named m_name, throwing WebControlException that names the first step that
        /// is missing. A missing project or item collection throws ServerException. After
        /// CheckServer, OpenPresentation permission is required, or AccessDeniedException is
        /// thrown.
        /// </summary>
        private MnemoschemePresentationProxy FindMnemoschemeAndCheckSecurity()
        {
            MnemoschemePresentationProxy mp;
            Project project = Project.Instance;
            if (project != null)
            {
                ProjectItemCollection projectItems = project.ProjectItems;
                if (projectItems != null)
                {
                    // The project item is cast to RemoteProjectItem, so an item of another type
                    // throws InvalidCastException here.
                    var node =
                        (ITaggedObjectTreeNode)
                        ((RemoteProjectItem)projectItems[m_projectItemId]).GetTreeByTreeId(m_treeId).NodeMap[m_nodeId];
                    if (node == null)
                    {
                        throw new WebControlException(string.Format(Strings.ObjectTreeNodeNotFound, m_nodeId));
                    }
                    var o = node.StoredObject;
                    if (o == null)
                    {
                        throw new WebControlException(string.Format(Strings.StoredObjectNotLoaded, ((ObjectTreeNode)node).FullName));
                    }
                    // The presentation is looked up by name among the stored object's
                    // presentations and cast to the proxy type.
                    mp = (MnemoschemePresentationProxy) o.Presentations[m_name];
                    if (mp == null)
                    {
                        throw new WebControlException(string.Format(Strings.PresentationNotFound, m_name, ((ObjectTreeNode)node).FullName));
                    }
                    mp.CheckServer();
                    if (!((ISecurityPremissions)project.GetService(typeof (ISecurityPremissions))).CheckPremission(mp.SecurityObjects, "OpenPresentation", mp))
                    {
                        throw new AccessDeniedException(string.Format(Strings.MnemoSchemeAccessDenied, m_name));
                    }
                }
                else
                {
                    throw new ServerException(Properties.Resources.ErrorWhenConnectToRemoteProject);
                }
            }
            else
            {
                throw new ServerException(Properties.Resources.ErrorWhenConnectToRemoteProject);
            }
            return mp;
        }

        /// <summary>
        /// The host is built on the worker thread and started before the scheme is attached, and
        /// DesignMode is turned off on both the host and the scheme.
        /// </summary>
        private void CreateHostAndStartMnemoscheme(Mnemoscheme mnemoscheme)
        {
            m_owner.m_owner.m_workerThread.Invoke(new Method(() =>
                                                    {
                                                        // The host needs a Graphics, and this small bitmap
                                                        // supplies one; CreateBitmap draws into its own
                                                        // full-size bitmap instead.
                                                        var image = new Bitmap(10, 10, PixelFormat.Format32bppArgb);

                                                        m_host = new WindowlessHost(m_owner.m_owner.m_workerThread, Graphics.FromImage(image));
                                                        m_standardBitmap = image;
                                                        m_host.DesignMode = false;
                                                        m_host.Start();
                                                        m_host.Mnemoscheme = mnemoscheme;
                                                        m_host.Mnemoscheme.DesignMode = false;
                                                    }), null);
        }

        /// <summary>
        /// Отключает реакции примитивов, взаимодействующих с системой пользовательского интерфейса сервера.
        /// 
        /// Нужен для того чтобы когда мнемосхема загружена на сервере она не запускала
        /// свои реакции, которые требуют взаимодейтсвия с основным окном, иначе
        /// получается взаимная блокировка.
        /// 
        /// Метод обходит все примитивы и отключает реакции тех алгоритмов,
        /// в которых установлен атрибут NeedToInteractWithUIAttribute.
        /// </summary>
        /// <param name="primitive">Примитив, реакции примитивов которого будут проанализированы.</param>
        private static void TurnOffUiInteractiveAlgorithms(Primitive primitive)
        {
            var dynamicPrimitive = primitive as DynamicPrimitive;
            if (dynamicPrimitive != null)
            {
                foreach (Reaction reaction in dynamicPrimitive.Reactions)
                {
                    if (reaction.Algorithm != null)
                    {
                        // GetCustomAttribute returns null when the algorithm's type does not carry
                        // the attribute, and then the reaction is left as it is.
                        var attributes = reaction.Algorithm.GetType().GetCustomAttribute(typeof (NeedToInteractWithUIAttribute));
                        if (attributes != null)
                        {
                            reaction.TurnOffUIInteractive = true;
                        }
                    }
                }
            }
            if (primitive.IsContainer)
            {
                // Items is enumerated without generics, and each element is cast to Primitive in
                // the foreach.
                foreach (Primitive item in (IEnumerable)primitive.Items)
                {
                    TurnOffUiInteractiveAlgorithms(item);
                }
            }
        }

        /// <summary>
        /// Null or empty text is ignored and does not raise the update flag. Otherwise the values
        /// are applied on the worker thread and the flag is raised afterwards, even if the host had
        /// no scheme, so the next GetParameters reports needUpdate as true.
        /// </summary>
        public void SetValueParameters(string valueParameters)
        {
            if (string.IsNullOrEmpty(valueParameters))
                return;

            m_owner.m_owner.m_workerThread.Invoke(new Method(() =>
            {
                Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
                if (mnemoscheme == null)
                    return;
                PresentationValueParametersHelper.SetValueParameters(mnemoscheme.OwnerObject as IPresentation, mnemoscheme,
                                                                     valueParameters);
            }), null);
            Interlocked.Exchange(ref m_needUpdateParameters, 1);
        }

        /// <summary>
        /// Reads the scheme's runtime parameters on the worker thread and converts each one with
        /// WebParameterBuilder; a null collection gives an empty list.
        /// </summary>
        public List<IWebParameter> GetParameters(out bool needUpdate)
        {
            IRuntimeParametersCollection collection = null;
            m_owner.m_owner.m_workerThread.Invoke(
                new Method(() =>
                               {
                                   Mnemoscheme mnemoscheme = m_host.Mnemoscheme;

                                   try
                                   {
                                       collection = mnemoscheme.GetRuntimeParameters();
                                   }
                                   catch (ProjectSecurityException error)
                                   {
                                       throw new AccessDeniedException(Ralvatix.SCADA.WebControl.Resources.Strings.AckConditionError, error);
                                   }
                               }), null);
            // Exchange reads the flag and resets it to 0 in one step, so needUpdate is true once
            // per SetValueParameters call. The flag is read only after the parameters are fetched,
            // so if fetching throws it stays raised.
            needUpdate = Interlocked.Exchange(ref m_needUpdateParameters, 0) == 1;
            return collection != null
                       ? collection.Select(parameter => WebParameterBuilder.CreateWebParameter(parameter)).Cast<IWebParameter>().ToList()
                       : new List<IWebParameter>();
        }

        /// <summary>
        /// Builds one action for each reaction that HotSpotBuilderBase accepts and skips reactions
        /// that give a null action. A name that matches no primitive, or a primitive that is not
        /// dynamic, gives an empty list.
        /// </summary>
        public IEnumerable<Action> GetActions(RequestParams requestParams, string primitiveFullName)
        {
            var actions = new List<Action>();
            var dynamicPrimitive = GetPrimitiveByFullName(primitiveFullName);
            if (dynamicPrimitive == null)
            {
                return actions;
            }

            ReactionCollection reactions = dynamicPrimitive.Reactions;
            actions.AddRange(from Reaction reaction in reactions
                             where HotSpotBuilderBase.IsAcceptableReaction(reaction)
                             select HotSpotsHelper.BuildAction(reaction, dynamicPrimitive, requestParams)
                             into action where action != null select action);

            return actions;
        }

        /// <summary>
        /// Unlike GetActions, this considers every reaction without the acceptability filter and
        /// keeps only actions of type ClickApplyActionNow, which are run at once.
        /// </summary>
        public void ApplyNowTypeActions(RequestParams requestParams, string primitiveFullName)
        {
            var actions = new List<Action>();
            var dynamicPrimitive = GetPrimitiveByFullName(primitiveFullName);
            if (dynamicPrimitive == null)
            {
                return;
            }
            ReactionCollection reactions = dynamicPrimitive.Reactions;
            actions.AddRange(from Reaction reaction in reactions
                select HotSpotsHelper.BuildAction(reaction, dynamicPrimitive, requestParams)
                into action where action != null select action);

            // This query is lazy and is enumerated twice by HandleActionNowReaction; actions is
            // already a list, so BuildAction is not called again.
            var reactionsNow = from reaction in actions
                               select reaction into action where action is ClickApplyActionNow
                               select action;

            HandleActionNowReaction(reactionsNow, requestParams.UserName);
        }

        /// <summary>
        /// The first ClickApplyActionNow is clicked through its PrimitiveFullName parameter. Then
        /// every action is tested for ClickAckConditionWithoutComment and acknowledged with an
        /// empty comment. The input holds only ClickApplyActionNow items, so the second test can
        /// match only types derived from it.
        /// </summary>
        private void HandleActionNowReaction(IEnumerable<Action> actionsNow, string userName)
        {
            ClickApplyActionNow openDesktop = actionsNow.OfType<ClickApplyActionNow>().FirstOrDefault();

            if (openDesktop != null)
                DoClick((string)openDesktop.Parameters["PrimitiveFullName"]);

            foreach (var actionNow in actionsNow)
            {
                if (actionNow is ClickAckConditionWithoutComment)
                {
                    DoAckCondition((string) actionNow.Parameters["PrimitiveFullName"],
                                   actionNow.Parameters["ReactionId"].ToString(), userName,
                                   string.Empty);
                }
            }
        }

        /// <summary>
        /// Returns null when the name matches no primitive or the match is not a DynamicPrimitive;
        /// a ProjectSecurityException during the lookup becomes AccessDeniedException.
        /// </summary>
        private DynamicPrimitive GetPrimitiveByFullName(string primitiveFullName)
        {
            DynamicPrimitive dynamicPrimitive = null;
            m_owner.m_owner.m_workerThread.Invoke(
                new Method(() =>
                {
                    var mnemoscheme = m_host.Mnemoscheme;
                    try
                    {
                        var primitiveByFullName = mnemoscheme.GetPrimitiveByFullPath(primitiveFullName);

                        dynamicPrimitive = primitiveByFullName as DynamicPrimitive;
                    }
                    catch (ProjectSecurityException error)
                    {
                        throw new AccessDeniedException(Strings.AckConditionError, error);
                    }
                }), null);
            return dynamicPrimitive;
        }

        /// <summary>
        /// Fetches the runtime parameters and applies the incoming values on the worker thread,
        /// turning a security error into AccessDeniedException.
        /// </summary>
        public void SetParameters(IEnumerable<IWebParameter> parameters)
        {
            m_owner.m_owner.m_workerThread.Invoke(
                new Method(() =>
                                                    {
                                                        Mnemoscheme mnemoscheme = m_host.Mnemoscheme;

                                                        try
                                                        {
                                                            var collection = mnemoscheme.GetRuntimeParameters();
                                                            UpdateRuntimeParameters(collection, parameters);
                                                        }
                                                        catch (ProjectSecurityException error)
                                                        {
                                                            throw new AccessDeniedException(Strings.AckConditionError,
                                                                                            error);
                                                        }
                                                    }), null);
        }

        /// <summary>
        /// Gathers the resolved parameters of an AlgorithmCrossing reaction and skips those with an
        /// empty Value or already present under CrossingViewParam equality. Their formatted texts
        /// are joined with no separator. Returns an empty string when the algorithm is not found.
        /// </summary>
        public string GetParameterValues(string primitiveFullName, string reactionId)
        {
            var valuesParameters = string.Empty;
            m_owner.m_owner.m_workerThread.Invoke(
                new SimpleAction(() =>
                {
                    var reaction = GetAlgorithm<AlgorithmCrossing>(primitiveFullName, 
                        reactionId) as AlgorithmCrossing;

                    if (reaction != null)
                    {
                        var sb = new StringBuilder();

                        var paramsViews = new List<CrossingViewParam>();
                        foreach (
                            PresentationValueParameters par in
                                reaction.GetResolveParameters())
                        {
                            var newParam = new CrossingViewParam(par.Binding, par.Id);
                            if (!paramsViews.Contains(newParam) && !string.IsNullOrEmpty(newParam.Value))
                                paramsViews.Add(newParam);
                        }

                        foreach (var param in paramsViews)
                        {
                            // The formatted text is appended as is, so braces inside a value
                            // are kept literally.
                            sb.Append(param.FormatToString());
                        }

                        valuesParameters = sb.ToString();
                    }
                    
                }), null);
            return valuesParameters;
        }

        /// <summary>
        /// Matches runtime parameters to web parameters by Id, using the first web parameter with
        /// that Id. Runtime parameters with no match keep their value, and web parameters with no
        /// match are ignored. Example: runtime ids A and B with web values A=5 and C=9 set only A
        /// to 5.
        /// </summary>
        private void UpdateRuntimeParameters(IEnumerable<IRuntimeParameter> parametersCollection,
                                             IEnumerable<IWebParameter> parameters)
        {
            lock (m_owner)
            {
                // Copies the incoming sequence once so the Find lookups do not enumerate it again
                // for each runtime parameter.
                var parametersList = new List<IWebParameter>(parameters);
                foreach (IRuntimeParameter runtimeParameter in parametersCollection)
                {
                    var parameter = parametersList.Find(par => par.Id == runtimeParameter.ParameterID);
                    if (parameter != null)
                    {
                        runtimeParameter.SetValue(parameter.Value);
                    }
                }
            }
        }

        public bool CheckPermitionsByReaction(string primitiveFullName, string reactionId, out string message)
        {
            // message is set before the lookup so the out parameter has a value on every return
            // path.
            message = string.Empty;
            var reaction = GetAlgorithm<InputField>(primitiveFullName, reactionId);

            if (reaction == null) return false;

            return false;
        }
    }
}
