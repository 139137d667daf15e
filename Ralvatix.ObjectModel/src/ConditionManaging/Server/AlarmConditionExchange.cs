using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;

using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

using Res = Ralvatix.ObjectModel.Resources.Strings;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
  /// <summary>
  /// Интерфейс обменного класса остается неизменным,
  /// изменятеся только логика обработки обмена.
  /// 4 14.11.2011 Реализован переход от посылки целиком всех состояний к посылке измененных состояний.
  /// 3 Добавлено поке номера версии в пакет с данными.
  /// </summary>
  public class AlarmConditionExchange : MarshalByRefObject
  {
    /// <summary>
    /// 4 14.11.2011 Реализован переход от посылки целиком всех состояний к посылке измененных состояний.
    /// 3 Добавлено поке номера версии в пакет с данными.
    /// </summary>
    public const int Version = 3;

    /// <summary>
    /// Returning null gives the remoted object an infinite lease, so it is not collected between
    /// client calls.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
    public override object InitializeLifetimeService()
    {
      return null;
    }

    public bool IsAnyConditions(Guid projectItemId, Guid treeId)
    {
      HostConfiguration.Instance.ApplyLanguageToThread();

      var tree = ProjectStructure.GetTree(projectItemId, treeId) as TaggedObjectTree;
      if (tree == null)
        throw new ObjectModelServerException(Res.ServerTreeNodeInvalidType);
      // True when any tagged node stores an object whose tags declare at least one alarm condition
      // type.
      return tree.NodeMap.Values.OfType<ITaggedObjectTreeNode>().Any(item => item.StoredObject != null && item.StoredObject.TagDescriptors.Any(tag => tag.AlarmConditionTypes.Count > 0));
    }

    /// <summary>
    /// Задает переданные условия на сервере объекта с указанными projectItemId, treeId 
    /// </summary>
    /// <param name="projectItemId"></param>
    /// <param name="treeId"></param>
    /// <param name="input"></param>
    public void SetConditions(Guid projectItemId, Guid treeId, ref byte[] input)
    {
      HostConfiguration.Instance.ApplyLanguageToThread();

      var tree = ProjectStructure.GetTree(projectItemId, treeId) as TaggedObjectTree;
      if (tree == null)
        throw new ObjectModelServerException(Res.ServerTreeNodeInvalidType);

      using (var stream = new MemoryStream(input))
      {
        BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
        ParseSetQuery(tree, reader);
      }

      // Clearing the ref parameter drops the buffer on the caller's side as well, since it is
      // passed by reference.
      input = null;
    }

    /// <summary>
    /// Считывает пакет с данными.
    /// Отражает ход обработки.
    /// Записывает вывод.
    /// </summary>
    /// <param name="input">Пакет с данными.</param>
    /// <returns></returns>
    public byte[] GetConditions(Guid projectItemId, Guid treeId, ref byte[] input)
    {
      HostConfiguration.Instance.ApplyLanguageToThread();

      var tree = ProjectStructure.GetTree(projectItemId, treeId) as TaggedObjectTree;
      if (tree == null)
        throw new ObjectModelServerException(Res.ServerTreeNodeInvalidType);

      using (var stream = new MemoryStream(input))
      {
        using (var answerStream = new MemoryStream())
        {
          BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
          BinaryWriter writer = new BinaryWriter(answerStream, Encoding.Unicode);
          ParseQueryAndFormatAnswer(tree, reader, writer);
          writer.Flush();
          answerStream.Flush();
          // An answer with no changed nodes is only the 4-byte version plus the 16-byte empty-guid
          // terminator, 20 bytes in total. A timestamp is written only when some node has data, so
          // the length check treats any answer up to 24 bytes as having nothing to send, and null
          // is returned.
          if (answerStream.Length <= 24)
            return null;

          input = null;

          return answerStream.ToArray();
        }
      }
    }

    /// <summary>
    /// Метод парсит полученные данные и добавлят в модель
    /// </summary>
    /// <param name="tree"></param>
    /// <param name="reader"></param>
    private static void ParseSetQuery(ObjectTree tree, BinaryReader reader)
    {
      // Older versions are accepted; only versions newer than this server's are rejected.
      int version = reader.ReadInt32();

      // 4 14.11.2011 Пришлось изменить протокол обмена.
      if (version > Version)
      {
        throw new ObjectModelServerException(
          string.Format(System.Globalization.CultureInfo.CurrentUICulture,
            Res.ErrorInvalidAttributeValueExchangeVersion, version, Version));
      }

      // Input format: a sequence of node groups, each a node guid followed by (tag, condition,
      // enabled) records that end with an empty tag or condition string. An empty guid ends the
      // whole input.
      do
      {
        Guid nodeId = StreamUtilities.ReadGuid(reader);
        if (nodeId == Guid.Empty)
          return;

        var node = (IDirectConditionsAccessTreeNode)tree.NodeMap[nodeId];
        IDirectConditionsAccess accessor = node != null ? node.DirectConditionsAccess : null;
        while (true)
        {
          string tagName = reader.ReadString();
          string conditionName = reader.ReadString();
          if (tagName.Length == 0 || conditionName.Length == 0)
            break;
          // The enabled flag is read for every record, so a node without an accessor keeps the
          // stream in step.
          bool enabled = reader.ReadBoolean();
          if (accessor != null)
          {
            // GetCondition from the table returns a clone, so the changed copy is written back
            // with SetCondition.
            IAlarmCondition condition = accessor.GetCondition(tagName, conditionName);

            if (condition != null)
            {
              condition.Enabled = enabled;
              accessor.SetCondition(tagName, condition);
            }
          }
        }
      }
      while (true);
    }

    /// <summary>
    /// Метод парсит полученные данные и возвращает условия.
    /// 4 14.11.2011 Реализован переход от посылки, целиком всех состояний к посылке измененных состояний.
    /// 3 Добавлено поле номера версии.
    /// </summary>
    /// <param name="tree"></param>
    /// <param name="reader"></param>
    /// <param name="writer"></param>
    private static void ParseQueryAndFormatAnswer(ObjectTree tree, BinaryReader reader, BinaryWriter writer)
    {
      int version = reader.ReadInt32();
      if (version > Version)
      {
        throw new ObjectModelServerException(
          string.Format(System.Globalization.CultureInfo.CurrentUICulture,
            Res.ErrorInvalidAttributeValueExchangeVersion, version, Version));
      }

      // The answer starts with this server's version, not the client's.
      writer.Write(Version);

      DateTime clientLastGetConditionTime = StreamUtilities.ReadDateTime(reader);
      // Taken before the scan, so a change made during the scan has a later time and falls on or
      // after the next request's time, and is sent again rather than lost.
      DateTime lastGetConditionTime = DateTime.UtcNow;
      foreach (var node in tree.NodeMap.Values.OfType<IDirectConditionsAccessTreeNode>().AsQueryable())
      {
        var conditions = GetAllSendConditions(node, clientLastGetConditionTime).ToList();

        if (conditions.Any())
        {
          // Length 4 means only the version has been written so far, so the timestamp goes in
          // once, before the first node group. When no node has changes the timestamp is left out.
          if (writer.BaseStream.Length == 4)
          {
            StreamUtilities.Write(writer, lastGetConditionTime);
          }
          StreamUtilities.Write(writer, ((ObjectTreeNode)node).Id);
          writer.Write(conditions.Count);
          foreach (var pair in conditions)
          {
            writer.Write(pair.Key);
            writer.Write(pair.Value.Count());
            foreach (var alarmCondition in pair.Value)
            {
              ClientAlarmCondition.Write(writer, alarmCondition);
            }
          }
        }
      }
      // An empty guid marks the end of the node groups, the same terminator ParseSetQuery expects.
      StreamUtilities.Write(writer, Guid.Empty);
    }

    private static IEnumerable<KeyValuePair<string, IEnumerable<IAlarmCondition>>> GetAllSendConditions(IDirectConditionsAccessTreeNode node, DateTime clientLastGetConditionTime)
    {
      IDirectConditionsAccess conditionAccess = node.DirectConditionsAccess;

      if (conditionAccess == null)
      {
        yield break;
      }

      ITaggedObject storedObj = node.StoredObject;
      if (storedObj == null)
      {
        yield break;
      }

      foreach (var tag in storedObj.TagDescriptors.OfType<TagDescriptor>())
      {
        if (tag.AlarmConditionTypes.Count <= 0) continue;

        var tagName = tag.Name;
        var conditionsTmp = new List<IAlarmCondition>();
        foreach (var alarmConditionType in tag.AlarmConditionTypes.OfType<AlarmConditionType>())
        {
          var condition = GetCondition(conditionAccess, tagName, alarmConditionType.Name, node as INamed);
          if (condition != null)
          {
            conditionsTmp.Add(condition);
          }
        }

        // A condition is sent when it changed at or after the client's last time, or when it is
        // acknowledged and the acknowledgement is that recent. The comparison is inclusive, so an
        // item stamped exactly at that time is sent again rather than skipped.
        var conditions = conditionsTmp.Where(alarm => alarm.LastChangingTime >= clientLastGetConditionTime
          || alarm.LastAckTime >= clientLastGetConditionTime && alarm.Acked).ToList();

        if (conditions.Any())
        {
          yield return new KeyValuePair<string, IEnumerable<IAlarmCondition>>(tag.Name, conditions);
        }
      }
    }

    private static IAlarmCondition GetCondition(IDirectConditionsAccess conditionAccess, string tag, string condition, INamed owner)
    {
      IAlarmCondition result = conditionAccess.GetCondition(tag, condition);
      if (result != null)
        return result;

      string ownerPath = owner != null ? owner.FullName : string.Empty;
      // A declared condition type with no state in the table is traced as an error and left out of
      // the answer.
      ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0,
        string.Format(Res.ConditionNotFoundInObject, ownerPath, tag, condition));
      return null;
    }
  }
}
