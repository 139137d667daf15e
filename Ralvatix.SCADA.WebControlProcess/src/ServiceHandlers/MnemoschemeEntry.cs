/*
 * Runs one mimic diagram (Mnemoscheme) for a web session inside a windowless host and answers
 * client requests against it. The constructor finds the stored presentation and checks that the
 * user may open it. It then clones the diagram, marks reactions whose algorithms need a UI, and
 * starts the clone in a WindowlessHost. Later calls render the clone to PNG, list clickable hot
 * spots with their actions, replay clicks, enter input values, acknowledge alarms, and read or
 * write runtime parameters. Most work on the clone and host is passed as a delegate to the owner's
 * _workerThread.Invoke, and results are read from captured locals after Invoke returns. Dispose
 * stops the host and releases the clone, the host and its bitmap.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField.Interfaces;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core;
using Ralvatix.SCADA.Core.Desktops;
using Ralvatix.SCADA.Core.Server;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Process.Helpers;
using Ralvatix.SCADA.WebControl.Process.HotSpots;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Security;
using Action = Ralvatix.SCADA.WebControl.Lib.HotSpots.Action;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    /// <summary>
    /// Описывает запись в службе ApplicationService 
    /// об отображаемой в данный момент мнемосхеме.
    /// </summary>
    internal partial class MnemoschemeEntry : MarshalByRefObject, IDisposable
    {
        #region Поля

        /// <summary>
        /// The owning ApplicationService. Its _workerThread runs the delegates that touch the
        /// mimic, and UpdateRuntimeParameters locks on this object.
        /// </summary>
        private readonly ApplicationService m_owner;
        /// <summary>
        /// These three ids locate the tree node that holds the stored object, and m_name selects
        /// its presentation. FindMnemoschemeAndCheckSecurity resolves them again on every call, not
        /// only during construction.
        /// </summary>
        internal readonly Guid m_projectItemId;
        internal readonly Guid m_treeId;
        internal readonly Guid m_nodeId;
        internal readonly string m_name;
        /// <summary>
        /// Created on the worker thread by CreateHostAndStartMnemoscheme. It holds the running
        /// clone, and its Message property carries text that the click methods turn into
        /// AccessDeniedException.
        /// </summary>
        internal WindowlessHost m_host;
        /// <summary>
        /// The 10 by 10 bitmap behind the host's Graphics object. It is kept so that Dispose can
        /// release it after the host.
        /// </summary>
        private Bitmap m_standardBitmap;
        /// <summary>
        /// Filled lazily by the SecurityPermissions property and reused once it is set.
        /// </summary>
        private ISecurityPremissions m_securityPermissionService;
        /// <summary>
        /// UTC time of the last request. It is read and written only under lock (this).
        /// </summary>
        private DateTime m_lastAccess;
        /// <summary>
        /// Flag set to 1 by SetValueParameters and swapped back to 0 by GetParameters through
        /// Interlocked.Exchange. Each change is therefore reported as needUpdate only once.
        /// </summary>
        internal int m_needUpdateParameters;
        #endregion Поля

        #region Конструкторы

        public MnemoschemeEntry(ApplicationService owner, Guid projectItemId, Guid treeId, Guid nodeId, string name)
        {
            m_owner = owner;
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_nodeId = nodeId;
            m_name = name;
            m_lastAccess = DateTime.UtcNow;

            // Order matters here. GetMnemoscheme checks access and returns an opened clone.
            // UI-bound reactions are then marked on that clone before it is handed to the host,
            // which runs with DesignMode off. If the presentation is missing or access is denied,
            // the constructor throws and no host is created.
            var mnemoscheme = GetMnemoscheme();
            TurnOffUiInteractiveAlgorithms(mnemoscheme);
            CreateHostAndStartMnemoscheme(mnemoscheme);
        }
        #endregion Конструкторы

        #region Свойства


        public DateTime LastAccess
        {
            get
            {
                // Shares the lock with UpdateLastAccess, so reads and writes of the timestamp do
                // not overlap.
                lock (this)
                {
                    return m_lastAccess;
                }
            }
        }
        #endregion Свойства

        #region Методы

        /// <summary>
        /// Обновляет метку с датой последнего обращения
        /// </summary>
        public void UpdateLastAccess()
        {
            lock (this)
                m_lastAccess = DateTime.UtcNow;
        }

        public byte[] CreateBitmap()
        {
            // The stream is filled inside the delegate and read only after Invoke returns. If the
            // host holds no mimic, the stream stays empty and an empty array is returned.
            var stream = new MemoryStream();
            m_owner._workerThread.Invoke(new Method(delegate
            {
                // Resolves the presentation again, so a removed presentation or revoked access
                // throws here. The image drawn is the host's running clone, not the stored
                // presentation.
                var mnemoscheme = GetMnemoschemeAndCheckServer();
                if (mnemoscheme == null) return;
                // The bitmap size is the mimic's Width and Height truncated to int. For example,
                // 1024.7 by 768.2 gives 1024 by 768, and the clip region below uses the same
                // truncated size.
                using (var tempBitmap = new Bitmap((int)mnemoscheme.Width, (int)mnemoscheme.Height, PixelFormat.Format32bppArgb))
                using (var g = Graphics.FromImage(tempBitmap))
                {                    
                    g.InterpolationMode = InterpolationMode.High;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;  
                    using (var clipRegion = new Region(new System.Drawing.Rectangle(0, 0, (int) mnemoscheme.Width, (int) mnemoscheme.Height)))
                        mnemoscheme.Draw(g, clipRegion);
                    // The PNG is written into the stream before the using blocks dispose the
                    // bitmap and its Graphics.
                    tempBitmap.Save(stream, ImageFormat.Png);
                }  

                // The timestamp is stored in UTC and converted to local time only for this trace
                // line.
                WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0,
                    "Отрисовка мнемосхемы на хосте " + mnemoscheme.FullName + " " + LastAccess.ToLocalTime());

            }), null);

            return stream.ToArray();
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // Returning null gives this remoting object no lease, so it is never dropped by lease
            // expiry.
            return null;
        }
        #region Взаимодействие с мнемосхемой

        /// <summary>
        /// Возвращает мнемосхему после того, как убедится, что на сервере еще есть мнемосхема и пользователь 
        /// имеет право на её создание
        /// </summary>
        /// <returns>Мнемосхема</returns>
        private Mnemoscheme GetMnemoschemeAndCheckServer()
        {
            // The lookup is called only for its checks and the exceptions they throw. Its proxy
            // result is discarded, and the host's clone is returned instead.
            FindMnemoschemeAndCheckSecurity();
            return m_host.Mnemoscheme;
        }

        /// <summary>
        /// Метод для получения активных областей. (Кликабельные объекты мнемосхемы и т.д.)
        /// </summary>
        /// <param name="requestParams">Информация о сессии пользователя</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Требуется только для WEB")]
        public HotSpotBase[] GetHotSpots(RequestParams requestParams)
        {
            // The host's mimic is read here on the calling thread, while GetActions below goes
            // through the worker thread once for each hot spot.
            ConstraintUtilities.NotNull(requestParams, "requestParams");
            var mnemoscheme = m_host.Mnemoscheme;
            // Get the ones we need to localy display
            if (mnemoscheme != null)
            {
                var hotSpots = new List<HotSpotBase>(mnemoscheme.Items.Count);
                //Рекурсивное получение активных областей по мнемосхеме.
                GetHotSpotsFromPrimitive(mnemoscheme, hotSpots);
                // The loop walks a copy because hot spots without actions are removed from the
                // list while it runs.
                var hotSpotsArray = hotSpots.ToArray();
                // Locally detect if the hotspot has no active actions.
                foreach (HotSpotBase hotSpot in hotSpotsArray)
                {
                    // A hot spot is kept only if at least one acceptable reaction of its primitive
                    // builds an action. Otherwise it is dropped and its name is traced.
                    var actionsSet = GetActions(requestParams, hotSpot.PrimitiveFullName).ToList();
                    if (actionsSet.Count < 1)
                    {
                        // No actions, remove the hotspot.
                        hotSpots.Remove(hotSpot);
                        WebControlProcessLog.Trace.TraceInformation(Strings.HotSpotCouldNotPerformed, hotSpot.PrimitiveFullName);
                    }
                    else
                    {
                        hotSpot.Actions = actionsSet;
                    }
                }

                return hotSpots.ToArray();
            }
            // With no mimic in the host, callers get an empty array rather than null.
            return new HotSpotBase[0];
        }
        /// <summary>
        /// The algorithm of the reaction <paramref name="reactionId"/> of a primitive of the shown
        /// mimic, or null when no mimic is shown or the algorithm is of another type.
        /// </summary>
        private T GetAlgorithm<T>(string primitiveFullName, string reactionId) where T : Algorithm
        {
            Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
            if (mnemoscheme == null)
            {
                return null;
            }
            // The as T cast yields null when the algorithm has another type. A missing primitive
            // or a missing algorithm throws inside GetAlgorithmFromReactionId instead.
            return GetAlgorithmFromReactionId(mnemoscheme, primitiveFullName, reactionId) as T;
        }

        /// <summary>
        /// Получает указанный алгоритм, проверяя его на вхождение во все доступные мнемосхемы.
        /// </summary>
        /// <param name="mnemoscheme">Мнемосхема, в которой необходимо искать алгоритм.</param>
        /// <param name="primitiveFullName">Имя примитива, к которому привязан алгоритм</param>
        /// <param name="reactionId">Идентификатор алгоритма</param>
        /// <returns>Алгоритм с указанным идентификатором</returns>
        private static Algorithm GetAlgorithmFromReactionId(Mnemoscheme mnemoscheme,
            string primitiveFullName, string reactionId)
        {
            var fullName = primitiveFullName;
            // reactionId must be GUID text. new Guid throws FormatException on anything else,
            // before any lookup is made.
            var guid = new Guid(reactionId);
            Primitive primitive = mnemoscheme.GetPrimitiveByFullPath(fullName);
            if (primitive == null)
            {
                throw new WebControlException(string.Format("Не найден примитив c идентификатором:{0} для мнемосхемы:{1}", fullName, mnemoscheme.Name));
            }
            // Only primitives that implement IAlgorithmBasedScriptModuleClient hold algorithms.
            // Any other primitive type ends in the same not-found exception as an unknown GUID.
            var client = primitive as IAlgorithmBasedScriptModuleClient;
            Algorithm algorithm = client == null ? null : client.GetAlgorithm(guid);
            if (algorithm == null)
            {
                throw new WebControlException(string.Format("Не найден алгоритм реакции c идентификатором:{0} для примитива:{1} для мнемосхемы:{2}", guid, primitive.FullName + "-" + primitive.GetType(), mnemoscheme.Name));
            }
            return algorithm;
        }

        /// <summary>
        /// Выполняет ввод значения в алгоритм поля ввода. Тип примитива не имеет значения.
        /// </summary>
        public void DoEnterValue(string primitiveFullName, string reactionId, string enteredValue)
        {
            // The lookup, the permission check and the entry of the value all run together in this
            // delegate on the worker thread.
            SimpleAction a = delegate
                       {
                           InputField input = GetAlgorithm<InputField>(primitiveFullName, reactionId);
                           if (input == null)
                           {
                               return;
                           }
                           // Permission to start the owning reaction is checked before the value
                           // is written.
                           CheckPremissions(input);
                           try
                           {
                               input.DoEnterValue(enteredValue);
                           }
                           catch (ArgumentOutOfRangeException ax)
                           {
                               // An out-of-range value is rethrown as a plain Exception. Its text
                               // gives the allowed range from MinValue and MaxValue together with
                               // the rejected value.
                               throw new Exception(String.Format(Ralvatix.SCADA.WebControl.Process.Resources.Strings.InputField_CheckValue_Message, input.MinValue.AsString, ax.ActualValue, input.MaxValue.AsString));
                           }
                       };
            m_owner._workerThread.Invoke(a, null);

        }

        /// <summary>
        /// Получение информации о необходимом вводе
        /// </summary>
        public IWebParameter GetInputValue(string primitiveFullName, string reactionId)
        {
            // Stays null when no input field of that type is found, so the method then returns
            // null.
            WebInputField parameter = null;
            SimpleAction a = delegate
                       {
                           InputField input = GetAlgorithm<InputField>(primitiveFullName, reactionId);
                           if (input == null)
                           {
                               return;
                           }
                           // The default is taken from the default attribute value, but the target
                           // type is the runtime type of the current value. For example, a default
                           // of "5" with a current Int32 value converts to 5.
                           object value = input.GetDefaultAttributeValue().AsObject;
                           Type valueType = input.GetAttributeValue().AsObject.GetType();
                           // When the source yields a strategy, its value supplies the choice
                           // list, which RegulateDataTable shapes into two columns.
                           ISourceArgumentValue args = input.GetSourceValue().CreateStrategy();
                           DataTable table = null;
                           if (args != null)
                           {
                               table = RegulateDataTable(args.GetValue() as DataTable);
                           }
                           object defVal;
                           try
                           {
                               defVal = Convert.ChangeType(value, valueType);
                           }
                           catch (Exception)
                           {
                               if (valueType == typeof(string))
                               {
                                   defVal = String.Empty;
                               }
                               else if (valueType == typeof(DateTime))
                               {
                                   defVal = DateTime.Now;
                               }
                               else
                               {
                                   defVal = Activator.CreateInstance(valueType);
                               }
                           }
                           // The field is single-valued, and its default and current value start
                           // out equal.
                           parameter = new WebInputField
                                       {
                                           IsMultivalue = false,
                                           AvailableValue = table,
                                           DefaultValue = defVal,
                                           Value = defVal,
                                           DataType = valueType
                                       };
                           // Min and Max are sent only when the field checks its range. Otherwise
                           // they keep WebInputField's own defaults.
                           if (input.Settings.CheckValue)
                           {
                               parameter.Max = input.MaxValue.AsDouble;
                               parameter.Min = input.MinValue.AsDouble;
                           }
                       };
            m_owner._workerThread.Invoke(a, null);
            return parameter;
        }

        /// <summary>
        /// Функция приведения таблицы, которая пришла с элемента ActiveComboBox
        /// Если таблица пуста - то возвращаем Null
        /// Если таблица состоит из одного стлобца - то добавляем второй столбец, который будет дублировать первый
        /// </summary>
        /// <param name="table">Исходная таблицы</param>
        /// <returns>Приведенная таблица</returns>
        private static DataTable RegulateDataTable(DataTable table)
        {
            // A null table passes through unchanged, and a table with no columns becomes null.
            if (table == null) return table;
            if (table.Columns.Count == 0)
            {
                return null;
            }
            if (table.Columns.Count == 1)
            {
                // A single-column table is changed in place. It gets a second, unnamed column that
                // holds each row's first value as text, so a row holding 7 becomes 7 and "7".
                table.Columns.Add(new DataColumn());
                foreach (DataRow row in table.Rows)
                {
                    row[1] = row[0].ToString();
                }
            }
            return table;
        }

        /// <summary>
        /// Выполняет квитирование алгоритма АлгоритмКвитированияСигналКПАЛ указанного проекта, указанной мнемосхемы и указанного примитива.
        /// </summary>
        /// <param name="primitiveFullName"></param>
        /// <param name="reactionId"></param>
        /// <param name="userName"></param>
        /// <param name="comment"></param>
        public void DoAckCondition(string primitiveFullName, string reactionId, string userName, string comment)
        {
            // Runs on the worker thread. Permission is checked first, and a
            // ProjectSecurityException raised by the acknowledgement becomes AccessDeniedException
            // with the acknowledgement error text.
            SimpleAction a = delegate
                       {
                           AlarmAcknowledgementAlgorithm alg = GetAlgorithm<AlarmAcknowledgementAlgorithm>(primitiveFullName, reactionId);
                           if (alg == null)
                           {
                               return;
                           }
                           CheckPremissions(alg);
                           try
                           {
                               alg.AckConditions(userName, comment);
                           }
                           catch (ProjectSecurityException ex)
                           {
                               throw new AccessDeniedException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.AckConditionError, ex);
                           }
                       };
            m_owner._workerThread.Invoke(a, null);
        }

        public bool GetNeedCommentState(string reactionId)
        {
            var needComment = false;
            SimpleAction a = delegate
                       {
                           // The lookup is made with an empty primitive path. needComment stays
                           // false unless an acknowledgement algorithm is found.
                           AlarmAcknowledgementAlgorithm alg = GetAlgorithm<AlarmAcknowledgementAlgorithm>(string.Empty, reactionId);
                           if (alg != null)
                           {
                               needComment = alg.NeedComment;
                           }
                       };
            m_owner._workerThread.Invoke(a, null);
            return needComment;
        }

        private void CheckPremissions(Algorithm algorithm)
        {
            // Without an owning Reaction or a loaded project, no check is made and the call goes
            // ahead.
            var reaction = algorithm.Owner as Reaction;
            Project project = Project.Instance;
            if (reaction == null || project == null)
            {
                return;
            }

            // Check premission. If not permitted then throw an exception.
            ISecurityPremissions securityPermissions = SecurityPermissions;

            // A missing permission service also lets the call through. Only an explicit refusal of
            // StartReaction for the reaction's client owner throws.
            if (securityPermissions != null && !securityPermissions.CheckPremission(reaction.SecurityObjects, "StartReaction", reaction.Client.OwnerObject))
            {
                throw new AccessDeniedException(string.Format(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ReactionAccessDenied, reaction.Name));
            }
        }

        /// <summary>
        /// Производит нажатия ЛКМ на мнемосхеме
        /// </summary>
        public void DoClick(string primitiveFullName)
        {
            // Simulates a left click at the primitive's own X and Y by raising button down and
            // then button up. An unknown path clicks nothing.
            m_owner._workerThread.Invoke(new Method(delegate
                                         {
                                             Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
                                             if (mnemoscheme == null)
                                             {
                                                 return;
                                             }
                                             Primitive primitive = mnemoscheme.GetPrimitiveByFullPath(primitiveFullName);
                                             if (primitive != null)
                                             {
                                                 var pt = new PointF(primitive.X, primitive.Y);

                                                 primitive.RaiseMouseLeftButtonDown(pt);
                                                 primitive.RaiseMouseLeftButtonUp(pt);
                                             }
                                             // The host may leave a message during the click. The
                                             // message is cleared before it is thrown as
                                             // AccessDeniedException, so it is reported only once.
                                             // This check also runs when no primitive was found.
                                             if (!String.IsNullOrEmpty(m_host.Message))
                                             {
                                                 var message = m_host.Message;
                                                 m_host.Message = String.Empty;
                                                 throw new AccessDeniedException(message);
                                             }
                                         }), null);
        }

        public void DoCoordinatedClick(int x, int y)
        {
            m_owner._workerThread.Invoke(new Method(delegate
                                         {
                                             Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
                                             if (mnemoscheme == null)
                                             {
                                                 return;
                                             }
                                             var ptPrimitive = new PointF(x, y);
                                             // Top-level items are hit-tested from last to first,
                                             // and every item that reports a hit gets a remote
                                             // mouse-down, not just the topmost one. No mouse-up
                                             // is raised.
                                             for (var index = mnemoscheme.Items.Count - 1; index >= 0; index--)
                                             {
                                                 Primitive hPrimitive = mnemoscheme.Items[index].BaseHitTest(ptPrimitive).Primitive;
                                                 if (hPrimitive != null)
                                                 {
                                                     hPrimitive.RaiseRemoteMouseLeftButtonDown(ptPrimitive);
                                                 }
                                             }
                                             if (!String.IsNullOrEmpty(m_host.Message))
                                             {
                                                 var message = m_host.Message;
                                                 m_host.Message = String.Empty;
                                                 throw new AccessDeniedException(message);
                                             }
                                         }), null);
        }

        /// <summary>
        /// Освобождает ресурса хоста занимаемые мнемосхемой.
        /// </summary>
        public void Dispose()
        {
            // The host timer is stopped before the teardown on the worker thread. The mimic and
            // the host are switched to design mode before disposal, and the host's reference to
            // the mimic is cleared.
            m_host.StopTimer();
            m_owner._workerThread.Invoke(new Method(delegate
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
                                             if (m_standardBitmap != null)
                                             {
                                                 m_standardBitmap.Dispose();
                                             }
                                         }), null);
        }
#endregion


        /// <summary>
        /// Рекурсивно обрабатывает указанный примитив, добавляя в hotSpots все, 
        /// что подходит по признаку "интерактивный примитив".
        /// </summary>
        /// <param name="primitive">Примитив, для которого требуется определить интерактивность</param>
        /// <param name="hotSpots">Список, содержащий интерактивные примитивы</param>
        private static void GetHotSpotsFromPrimitive(Primitive primitive, ICollection<HotSpotBase> hotSpots)
        {
            var dynamicPrimitive = primitive as DynamicPrimitive;
            // Уточняем, что примитив динамичен, что на него наложен реактор на нажатие мышью, и что он не находится в режиме подавления скриптов
            if (dynamicPrimitive != null && !dynamicPrimitive.NoScriptInvoke && dynamicPrimitive.ReactionsManager.IsMouseButtonHandled)
            {
                // A build error for one primitive is logged and skipped, so the rest of the tree
                // is still scanned.
                try
                {
                    //  Создаём интерактивную область в соответствии с типом примитива
                    var hotSpot = PrimitiveHotSpotBuilder.Build(dynamicPrimitive);
                    // Если интерактивная область есть
                    if (hotSpot != null && hotSpot.IsValid)
                    {
                        hotSpots.Add(hotSpot);
                    }
                }
                catch (Exception ex)
                {
                    // У одного из интерактивных объектов или у пакета примитив-название-скрипт 
                    // возникла ошибка и её следует просмотреть
                    Log.TraceError(WebControlProcessLog.Trace, ex, null, false);
                }
            }

            // Если примитив - контейнер с другими примитивами, то рекурсивно просматриваем и их
            // но в обратном порядке, так как для одного примитива возможно наличие нескольких интерактивных областей,
            // а у слоёв - наоборот - не могут быть расположены несколько примитивов.
            if (primitive.IsContainer)
            {
                // A reversed copy is walked, which leaves primitive.Items itself in its original
                // order.
                var reversedListOfPrimitiveItems = new List<Primitive>(primitive.Items);
                reversedListOfPrimitiveItems.Reverse();
                foreach (Primitive innerPrimitive in reversedListOfPrimitiveItems)
                {
                    GetHotSpotsFromPrimitive(innerPrimitive, hotSpots);
                }
            }
        }

        /// <summary>
        /// Возвращает мнемосхему указанного примитива из указанного проекта
        /// </summary>
        /// <returns></returns>
        private Mnemoscheme GetMnemoscheme()
        {
            // The security check runs on the calling thread. Cloning, the dirty reset and OnOpen
            // happen on the worker thread, so the host runs a private copy and not the stored
            // presentation's mimic.
            MnemoschemePresentationProxy mp = FindMnemoschemeAndCheckSecurity();
            Mnemoscheme mnemoscheme = null;
            //Клонирование и инициализация рантайм алгоритмов мнемосхем выполняется в потоке, обрабатывающем запросы WEB
            m_owner._workerThread.Invoke(new Method(delegate
            {
                mnemoscheme = (Mnemoscheme)((Primitive)mp.Mnemoscheme).Clone();
                mnemoscheme.ResetDirty();
                mnemoscheme.OnOpen();
            }), null);
            return mnemoscheme;
        }

        private MnemoschemePresentationProxy FindMnemoschemeAndCheckSecurity()
        {
            // Throws ServerException when there is no project or no project items. Throws
            // WebControlException when the node, its stored object or the named presentation is
            // missing, and AccessDeniedException when OpenPresentation is refused.
            Project project = Project.Instance;
            if (project == null)
            {
                throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);
            }
            MnemoschemePresentationProxy mnemoschemePresentationProxy;
            ProjectItemCollection items = project.ProjectItems;
            if (items != null)
            {
                var item = (RemoteProjectItem)items[m_projectItemId];
                ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)item.GetTreeByTreeId(m_treeId).NodeMap[m_nodeId];
                if (node == null)
                {
                    throw new WebControlException(String.Format(Strings.ObjectTreeNodeNotFound, m_nodeId));
                }
                var storedObject = node.StoredObject;
                if (storedObject == null)
                {
                    throw new WebControlException(String.Format(Strings.StoredObjectNotLoaded, ((ObjectTreeNode)node).FullName));
                }
                mnemoschemePresentationProxy = (MnemoschemePresentationProxy)storedObject.Presentations[m_name];
                if (mnemoschemePresentationProxy == null)
                {
                    WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0, "Мнемосхема не получена");
                    throw new WebControlException(String.Format(Strings.PresentationNotFound, m_name, ((ObjectTreeNode)node).FullName));
                }
                WebControlProcessLog.Trace.TraceData(TraceEventType.Information, 0, "Получена мнемосхема: " + mnemoschemePresentationProxy.FullName);
                mnemoschemePresentationProxy.CheckServer();

                // Opening requires the OpenPresentation permission on the presentation proxy's
                // security objects.
                if (!SecurityPermissions.CheckPremission(mnemoschemePresentationProxy.SecurityObjects, "OpenPresentation", mnemoschemePresentationProxy))
                {
                    throw new AccessDeniedException(String.Format(Strings.MnemoSchemeAccessDenied, m_name));
                }
            }
            else
            {
                throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);
            }
            return mnemoschemePresentationProxy;
        }

        /// <summary>
        /// Создаёт и запускает хост для указанной мнемосхемы
        /// </summary>
        private void CreateHostAndStartMnemoscheme(Mnemoscheme mnemoscheme)
        {
            m_owner._workerThread.Invoke(new Method(delegate
                                         {

                                             //Инициализация оконного(в терминах .Net Windows.Form) HOST для мнемосхемы, в нем будут выполняться все динамические реакции
                                             //"Отключение интерактивных алгоритмов" будет отключено только в клонированной мнемосхеме  
                                             var bmp = new Bitmap(10, 10, PixelFormat.Format32bppArgb);
                                             Graphics g = Graphics.FromImage(bmp);
                                             m_host = new WindowlessHost(m_owner._workerThread, g);
                                             m_standardBitmap = bmp;

                                             // The host is started with design mode off before the
                                             // mimic is attached, and the mimic is then switched
                                             // out of design mode as well.
                                             m_host.DesignMode = false; // Run alghoritms
                                             m_host.Start();

                                             m_host.Mnemoscheme = mnemoscheme;
                                             m_host.Mnemoscheme.DesignMode = false;
                                         }), null);
        }

        /// <summary>
        /// Рекурсивно обрабатывает примитив, проставляя значение <see cref="PrimitiveReaction.TurnOffUIInteractive" /> 
        /// в значение True для тех примитивов реакций, чей алгоритм требует / ассоциировался с <see cref="NeedToInteractWithUIAttribute"/>.
        /// 
        /// </summary>
        /// <param name="primitive"></param>
        private static void TurnOffUiInteractiveAlgorithms(Primitive primitive)
        {
            var dynamicPrimitive = primitive as DynamicPrimitive;

            // Если этот примитив особенный - то выключаем алгоритмы, которые требуют UI
            if (dynamicPrimitive != null)
            {
                ReactionCollection reactions = dynamicPrimitive.Reactions;

                // Each reaction whose algorithm's runtime type carries
                // NeedToInteractWithUIAttribute is marked TurnOffUIInteractive. Reactions without
                // an algorithm are left as they are.
                foreach (object behavior in reactions)
                {
                
                        Reaction react = behavior as Reaction;
                        if (react.Algorithm != null)
                        {
                            if (Attribute.GetCustomAttribute(react.Algorithm.GetType(), typeof(NeedToInteractWithUIAttribute)) != null)
                            {
                                react.TurnOffUIInteractive = true;
                            }
                        }
                }
            }

            // Если примитив содержит другие примитивы - обрабатываем их тоже
            if (primitive.IsContainer)
            {
                // ReSharper disable LoopCanBeConvertedToQuery
                foreach (object item in primitive.Items)
                    // ReSharper restore LoopCanBeConvertedToQuery
                {
                        Primitive prm = item as Primitive;
                        // Child primitives are handled the same way, at every depth of nesting.
                        TurnOffUiInteractiveAlgorithms(prm);
                }
            }
        }

        /// <summary>
        /// Записывает в открытую на клиенте мнемосхему значения из хранилища значений Х
        /// </summary>
        public void SetValueParameters(string valueParameters)
        {
            // Null or empty text does nothing and leaves the update flag unchanged.
            if (string.IsNullOrEmpty(valueParameters))
            {
                return;
            }
            Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
            // The values are written into the host's mimic on the calling thread, with the mimic's
            // owner passed as IPresentation. The flag is then raised so that the next
            // GetParameters reports a change.
            PresentationValueParametersHelper.SetValueParameters(mnemoscheme.OwnerObject as IPresentation, mnemoscheme, valueParameters);

            Interlocked.Exchange(ref m_needUpdateParameters, 1);
        }

        public List<IWebParameter> GetParameters(out bool needUpdate)
        {
            IRuntimeParametersCollection collection = null;
            // Runtime parameters are read on the worker thread, and a security failure becomes
            // AccessDeniedException.
            m_owner._workerThread.Invoke(((System.Action)(() =>
                                                     {
                                                         Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
                                                         try
                                                         {
                                                             collection = mnemoscheme.GetRuntimeParameters();
                                                         }
                                                         catch (ProjectSecurityException ex)
                                                         {
                                                             throw new AccessDeniedException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.AckConditionError, ex);
                                                         }
                                                     })), null);

            // The flag is read and reset in a single step, so only the first GetParameters after
            // SetValueParameters reports needUpdate as true.
            needUpdate = Interlocked.Exchange(ref m_needUpdateParameters, 0) == 1;
            if (collection != null)
            {
                // Each runtime parameter becomes an IWebParameter through WebParameterBuilder. A
                // null collection gives an empty list.
                return (collection
                  .Select(parameter => WebParameterBuilder.CreateWebParameter(parameter))
                  .Cast<IWebParameter>()).ToList();
            }
            else
                return new List<IWebParameter>();
        }

        public IEnumerable<Action> GetActions(RequestParams requestParams, string primitiveFullName)
        {
            var actions = new List<Action>();
            var primitive = GetPrimitiveByFullName(primitiveFullName);
            // An unknown path, or a primitive that is not a DynamicPrimitive, gives an empty list
            // of actions.
            if (primitive == null) return actions;
            ReactionCollection collection = primitive.Reactions;
            // Only reactions that HotSpotBuilderBase.IsAcceptableReaction accepts are built into
            // actions, and reactions for which BuildAction returns null are skipped.
            actions.AddRange(
                collection.Cast<Reaction>()
                    .Where(HotSpotBuilderBase.IsAcceptableReaction)
                    .Select(reaction => HotSpotsHelper.BuildAction(reaction, primitive, requestParams))
                    .Where(action => action != null));
            return actions;
        }

        public void ApplyNowTypeActions(RequestParams requestParams, string primitiveFullName)
        {
            var actions = new List<Action>();
            var primitive = GetPrimitiveByFullName(primitiveFullName);
            if (primitive == null) return;
            ReactionCollection collection = primitive.Reactions;
            // Unlike GetActions, every reaction is built here without the IsAcceptableReaction
            // filter. Only actions that are ClickApplyActionNow or derive from it are kept.
            actions.AddRange(
                collection.Cast<Reaction>()
                          .Select(reaction => HotSpotsHelper.BuildAction(reaction, primitive, requestParams))
                          .Where(action => action != null));

            var actionsNow = actions.Select(reaction => reaction).Where(action => action is ClickApplyActionNow).ToList();
                HandleActionNowReaction(actionsNow, requestParams.UserName);
        }

        /// <summary>
        /// Обработка реакции ClickApplyActionNow
        /// </summary>
        /// <param name="actionsNow"></param>
        /// <param name="userName"></param>
        private void HandleActionNowReaction(IList<Ralvatix.SCADA.WebControl.Lib.HotSpots.Action> actionsNow, string userName)
        {
            // Если это является реакцией необходимо произвести клик левой кнопкой мыши на примитив
            Ralvatix.SCADA.WebControl.Lib.HotSpots.ClickApplyActionNow clickApplyActionNow = actionsNow.OfType<Ralvatix.SCADA.WebControl.Lib.HotSpots.ClickApplyActionNow>().FirstOrDefault();
            // Only the first ClickApplyActionNow is clicked, using its PrimitiveFullName
            // parameter.
            if (clickApplyActionNow != null)
            {
                DoClick((string)clickApplyActionNow.Parameters["PrimitiveFullName"]);
            }

            // Если это является реакцией необходимо произвести квитирование сингальной ситуации без комментирования
            foreach (var clickAckConditionWithoutComment in actionsNow.OfType<Ralvatix.SCADA.WebControl.Lib.HotSpots.ClickAckConditionWithoutComment>())
            {
                // Every ClickAckConditionWithoutComment in the list is acknowledged with an empty
                // comment. Its ReactionId parameter is turned into text for the GUID lookup.
                DoAckCondition(
                    (string)clickAckConditionWithoutComment.Parameters["PrimitiveFullName"],
                    clickAckConditionWithoutComment.Parameters["ReactionId"].ToString(),
                    userName, string.Empty);
            }
        }

        private DynamicPrimitive GetPrimitiveByFullName(string primitiveFullName)
        {
            DynamicPrimitive primitive = null;
            m_owner._workerThread.Invoke(((System.Action)(() =>
            {
                Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
                try
                {
                    var returnObject = mnemoscheme.GetPrimitiveByFullPath(primitiveFullName);
                    // The as cast gives null for primitives of other types, and callers treat that
                    // as not found.
                    primitive = returnObject as DynamicPrimitive;
                }
                catch (ProjectSecurityException ex)
                {
                    throw new AccessDeniedException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.AckConditionError, ex);
                }
            })), null);
            return primitive;
        }

        public void SetParameters(IEnumerable<IWebParameter> parameters)
        {
            m_owner._workerThread.Invoke(((System.Action)(() =>
            {
                Mnemoscheme mnemoscheme = m_host.Mnemoscheme;
                try
                {

                    // The parameter collection is fetched and updated together on the worker
                    // thread.
                    var collection = mnemoscheme.GetRuntimeParameters();
                    UpdateRuntimeParameters(collection, parameters);
                }
                catch (ProjectSecurityException ex)
                {
                    throw new AccessDeniedException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.AckConditionError, ex);
                }
            })), null);
        }

        /// <summary>
        /// Используется для заполнения значений в среде доступа расширяемых в просмотр параметров.
        /// </summary>
        /// <param name="primitiveFullName"></param>
        /// <param name="reactionId"></param>
        /// <returns></returns>
        public string GetParameterValues(string primitiveFullName, string reactionId)
        {
            string stringValuesParameters = String.Empty;

            SimpleAction action = delegate
            {
                // Returns an empty string when no AlgorithmCrossing is found.
                AlgorithmCrossing algorithm = this.GetAlgorithm<AlgorithmCrossing>(primitiveFullName, reactionId);
                if (algorithm == null)
                {
                    return;
                }

                var valueStringBuilder = new StringBuilder();
                var crossingViewParamList = new List<CrossingViewParam>();

                ValueParametersCollection collection = algorithm.GetResolveParameters();

                foreach (PresentationValueParameters valueParameters in collection)
                {
                    // Duplicates are detected with Contains, so CrossingViewParam equality decides
                    // what counts as a repeat. Entries with an empty Value are skipped, and the
                    // kept ones are joined in first-seen order through FormatToString.
                    var viewParameters = new CrossingViewParam(valueParameters.Binding, valueParameters.Id);
                    if (!crossingViewParamList.Contains(viewParameters))
                    {
                        if (String.IsNullOrEmpty(viewParameters.Value)) continue;
                        crossingViewParamList.Add(viewParameters);
                    }
                }
                foreach (var viewParameters in crossingViewParamList)
                {
                    valueStringBuilder.Append(viewParameters.FormatToString());
                }

                stringValuesParameters = valueStringBuilder.ToString();
            };

            m_owner._workerThread.Invoke(action, null);
            return stringValuesParameters;
        }


        /// <summary>
        /// Сравнение параметров и обновление значений в алгоритме ввода значений
        /// </summary>
        /// <param name="parametersCollection"></param>
        /// <param name="parameters"></param>
        private void UpdateRuntimeParameters(IEnumerable<IRuntimeParameter> parametersCollection, IEnumerable<IWebParameter> parameters)
        {
            // Matching happens under the owner's lock. Each runtime parameter takes the value of
            // the web parameter with the same Id, and a parameter with no match keeps its value.
            // If two web parameters share an Id, Find uses the first one.
            lock (m_owner)
            {
                var paramList = new List<IWebParameter>(parameters);

                foreach (var par in parametersCollection)
                {
                    IWebParameter parameter = paramList.Find(webParameter => webParameter.Id == par.ParameterID);
                   if (parameter != null)
                    {
                        par.SetValue(parameter.Value);
                    }
                    
                }
            }
        }

        public bool CheckPermitionsByReaction(string primitiveFullName, string reactionId, out string message)
        {
            message = string.Empty;

            // This runs on the calling thread, not through the worker thread.
            var algorithm = GetAlgorithm<Algorithm>(primitiveFullName, reactionId);

            if (algorithm == null)
            {
                return false;
            }

            var reaction = algorithm.Owner as Reaction;
            Project project = Project.Instance;
            if (reaction == null || project == null)
            {
                return false;
            }

            // Check premission. If not permitted then throw an exception.
            ISecurityPremissions securityPermissions = SecurityPermissions;

            // Returns false with an empty message when the reaction, the project or the permission
            // service is missing. Only a refusal fills message, using the reaction name without
            // trailing semicolons, so "Start;" gives "Start".
            if (securityPermissions != null)
            {

                if (!securityPermissions.CheckPremission(reaction.SecurityObjects, "StartReaction", reaction.Client.OwnerObject))
                {
                    message = String.Format(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ReactionAccessDenied, reaction.Name.TrimEnd(';'));
                    return false;
                }
            }
            else return false;
            return true;
        }

        private ISecurityPremissions SecurityPermissions
        {
            get
            {
                // The service is fetched and cached once a project exists. While there is no
                // project, or the service is not found, it returns null and tries again on the
                // next read.
                if (m_securityPermissionService == null)
                {
                    Project project = Project.Instance;
                    if (project != null)
                    {
                        m_securityPermissionService = (ISecurityPremissions)project.GetService(typeof(ISecurityPremissions));
                    }
                }
                return m_securityPermissionService;
            }
        }
        #endregion Методы

        #region Делегаты

        /// <summary>
        /// Parameterless delegate used to pass work to the worker thread's Invoke.
        /// </summary>
        delegate void Method();
        #endregion Делегаты
    }
}
