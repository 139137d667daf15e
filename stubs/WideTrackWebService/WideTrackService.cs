// Stand-in for the WideTrack web service (see Contracts.cs): a small tag catalogue (a node tree with tags, each
// tag with a writable "Value" and a read-only "Description" attribute) whose values are kept as timestamped points;
// a read returns the last point, an interval read the points between two times, a write adds a point. The result
// codes are the WideTrack codes that 041 knows (Errors/WtWebSvcErrorCode). Each request's "ProjectHoldingTime"
// header (namespace http://WebService.WideTrack/Projects) is kept, as the server takes the project's holding time
// from it. Open() hosts it on the address it is given, with one WSHttp endpoint (no security, as 041's binding factory makes it) per contract; in place of its
// WSDL (Mono's service answers no "?wsdl" request, and Mono's WsdlImporter drops out/ref parameters) WriteClientFiles()
// writes its client proxy and client configuration, as svcutil writes them, for that address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Ralvatix.TDS.Tools.WebValue;

namespace WideTrackWebService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WideTrackService : IWTWebServiceBrowse, IWTWebServiceRuntime, IReadService, IRefreshService, IWriteService,
        IConfigureService, IMapTags
    {
        public const string Namespace = "http://WebService.WideTrack/";
        public const string HoldingTimeHeader = "ProjectHoldingTime";
        public const string HoldingTimeNamespace = "http://WebService.WideTrack/Projects";

        public const int NoError = 0;
        public const int TagPathMoved = 0x6001000E;
        public const int NodeIdNoExist = unchecked((int)0xE001000C);
        public const int TagIdNoExist = unchecked((int)0xE001000D);
        public const int IsReadOnly = unchecked((int)0xE0020007);
        public const int AttributeNotExist = unchecked((int)0xE0020008);

        private const int TypeDouble = 5, TypeString = 8;

        private class Node
        {
            public readonly Guid Id = Guid.NewGuid();
            public string Name;
            public Node Parent;
            public readonly List<Node> Children = new List<Node>();
            public readonly List<Tag> Tags = new List<Tag>();
        }

        private class Tag
        {
            public readonly Guid Id = Guid.NewGuid();
            public string Name;
            public Node Node;
            public readonly Dictionary<string, List<WTWebValue>> Points = new Dictionary<string, List<WTWebValue>>();

            public string[] FullPath
            {
                get
                {
                    var parts = new List<string> { Name };
                    for (Node node = Node; node != null; node = node.Parent)
                        parts.Insert(0, node.Name);
                    return parts.ToArray();
                }
            }
        }

        private readonly object m_lock = new object();
        private readonly Node m_root;
        private readonly List<string> m_holdingTimes = new List<string>();

        /// <summary>The catalogue: root "Plant" with node "Area1" (tags Level, Flow), and "Area1\Line1" (tag Speed).</summary>
        public WideTrackService()
        {
            m_root = new Node { Name = "Plant" };
            Node area = AddNode(m_root, "Area1");
            AddTag(area, "Level");
            AddTag(area, "Flow");
            AddTag(AddNode(area, "Line1"), "Speed");
        }

        private static Node AddNode(Node parent, string name)
        {
            var node = new Node { Name = name, Parent = parent };
            parent.Children.Add(node);
            return node;
        }

        private static void AddTag(Node node, string name)
        {
            var tag = new Tag { Name = name, Node = node };
            tag.Points["Value"] = new List<WTWebValue>();
            tag.Points["Description"] = new List<WTWebValue> { new WTWebValue(DateTime.UtcNow, 192, name + " of " + node.Name) };
            node.Tags.Add(tag);
        }

        /// <summary>Hosts the service at the base address (http://host:port/path), its endpoints under it.</summary>
        public static ServiceHost Open(WideTrackService service, string baseAddress)
        {
            var host = new ServiceHost(service, new Uri(baseAddress));
            foreach (Type contract in Contracts)
                host.AddServiceEndpoint(contract, new WSHttpBinding(SecurityMode.None) { MaxReceivedMessageSize = 1 << 20 }, contract.Name.Substring(1));
            // Mono's WSHttp listener leaves a transaction scope current on the thread that opens it (completed at Close,
            // never disposed), and every later ambient-transaction check on that thread throws: the host opens on a thread of its own.
            Exception error = null;
            var opener = new Thread(() => { try { host.Open(); } catch (Exception e) { error = e; } });
            opener.Start();
            opener.Join();
            if (error != null)
                throw error;
            return host;
        }

        private static readonly Type[] Contracts = { typeof(IWTWebServiceBrowse), typeof(IWTWebServiceRuntime), typeof(IReadService),
            typeof(IRefreshService), typeof(IWriteService), typeof(IConfigureService), typeof(IMapTags) };

        /// <summary>The client proxy (WideTrackServiceClient.txt) and a client configuration naming one endpoint per contract at the base address
        /// (no binding configuration: Mono cannot apply a wsHttpBinding element; 041 makes the WSHttp binding itself).</summary>
        public static void WriteClientFiles(string proxyFile, string configFile, string baseAddress)
        {
            using (Stream proxy = typeof(WideTrackService).Assembly.GetManifestResourceStream("WideTrackServiceClient.cs"))
            using (var reader = new StreamReader(proxy))
                File.WriteAllText(proxyFile, reader.ReadToEnd());
            File.WriteAllText(configFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <system.serviceModel>
    <client>
" + string.Concat(Contracts.Select(contract => "      <endpoint address=\"" + baseAddress + "/" + contract.Name.Substring(1) + "\" binding=\"wsHttpBinding\" contract=\""
                + contract.Name + "\" name=\"WSHttpBinding_" + contract.Name + "\" />\n")) + @"    </client>
  </system.serviceModel>
</configuration>");
        }

        /// <summary>The holding times (ticks) the requests carried, in order.</summary>
        public string[] HoldingTimes
        {
            get { lock (m_lock) return m_holdingTimes.ToArray(); }
        }

        /// <summary>Adds a point to a tag's attribute, as the WideTrack server records one; the tag by its path ("Area1\Level").</summary>
        public Guid AddPoint(string tagPath, string attribute, DateTime timestamp, object value)
        {
            lock (m_lock)
            {
                Tag tag = AllTags(m_root).First(t => string.Join("\\", t.FullPath.Skip(1)) == tagPath);
                tag.Points[attribute].Add(new WTWebValue(timestamp, 192, value));
                return tag.Id;
            }
        }

        private static IEnumerable<Tag> AllTags(Node node)
        {
            return node.Tags.Concat(node.Children.SelectMany(AllTags));
        }

        private static IEnumerable<Node> AllNodes(Node node)
        {
            return new[] { node }.Concat(node.Children.SelectMany(AllNodes));
        }

        private Tag FindTag(Guid id)
        {
            return AllTags(m_root).FirstOrDefault(t => t.Id == id);
        }

        private void Enter()
        {
            OperationContext context = OperationContext.Current;
            int index = context == null ? -1 : context.IncomingMessageHeaders.FindHeader(HoldingTimeHeader, HoldingTimeNamespace);
            if (index >= 0)
                m_holdingTimes.Add(context.IncomingMessageHeaders.GetHeader<long>(index).ToString());
        }

        private static WTWebTagDescriptor Describe(Tag tag)
        {
            return new WTWebTagDescriptor(tag.Name, tag.Id, Attributes().ToList(), false);
        }

        private static WTWebTagAttributeDescriptor[] Attributes()
        {
            return new[] { new WTWebTagAttributeDescriptor("Value", TypeDouble, false), new WTWebTagAttributeDescriptor("Description", TypeString, true) };
        }

        private static bool Matches(string name, string filter)
        {
            return string.IsNullOrEmpty(filter) || filter == "*" || name.IndexOf(filter.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static WTWebNodeDescriptor Describe(Node node, string filter, bool deep, bool includeTags, bool isTop)
        {
            List<WTWebTagDescriptor> tags = node.Tags.Where(t => Matches(t.Name, filter)).Select(Describe).ToList();
            var children = deep || isTop ? node.Children.Select(child => Describe(child, filter, deep, includeTags, false)).ToList() : new List<WTWebNodeDescriptor>();
            return new WTWebNodeDescriptor(node.Name, node.Id, includeTags ? tags : new List<WTWebTagDescriptor>(), children) { TagsCount = tags.Count };
        }

        /// <summary>The points of the attribute inside [start, end] (bounds included when asked), the last countItems (0: all).</summary>
        private static WTWebTagAttributeValue ReadPoints(Tag tag, string attribute, DateTime? start, DateTime end, bool isIncludeBounds, int countItems)
        {
            List<WTWebValue> points;
            if (!tag.Points.TryGetValue(attribute, out points))
                return new WTWebTagAttributeValue(attribute, AttributeNotExist, new List<WTWebValue>());
            if (start == null)
                return new WTWebTagAttributeValue(attribute, NoError, points.Skip(points.Count - 1).ToList());
            List<WTWebValue> inside = points.Where(p => isIncludeBounds ? p.Timestamp >= start && p.Timestamp <= end : p.Timestamp > start && p.Timestamp < end).ToList();
            return new WTWebTagAttributeValue(attribute, NoError, countItems > 0 ? inside.Skip(Math.Max(0, inside.Count - countItems)).ToList() : inside);
        }

        private Dictionary<Guid, WTWebTagAttributeValue> Read(Guid[] tagIds, DateTime? start, DateTime end, bool isIncludeBounds, int countItems)
        {
            lock (m_lock)
            {
                Enter();
                return tagIds.Distinct().ToDictionary(id => id, id =>
                {
                    Tag tag = FindTag(id);
                    return tag == null ? new WTWebTagAttributeValue("Value", TagIdNoExist, new List<WTWebValue>()) : ReadPoints(tag, "Value", start, end, isIncludeBounds, countItems);
                });
            }
        }

        private WTWebTagValue[] Read(Dictionary<Guid, string[]> tagIdsToAttrs, DateTime? start, DateTime end, bool isIncludeBounds, int countItems)
        {
            lock (m_lock)
            {
                Enter();
                return tagIdsToAttrs.Select(pair =>
                {
                    Tag tag = FindTag(pair.Key);
                    if (tag == null)
                        return new WTWebTagValue(pair.Key, new List<WTWebTagAttributeValue>(), TagIdNoExist);
                    return new WTWebTagValue(pair.Key, pair.Value.Select(name => ReadPoints(tag, name, start, end, isIncludeBounds, countItems)).ToList(), NoError);
                }).ToArray();
            }
        }

        #region IWTWebServiceBrowse

        public int GetRootNode(out WTWebNodeDescriptor rootNode)
        {
            lock (m_lock)
            {
                Enter();
                rootNode = Describe(m_root, null, false, false, true);
                return NoError;
            }
        }

        public int GetNode(Guid nodeId, string filter, bool isDeepScanning, bool isIncludeTags, out WTWebNodeDescriptor node)
        {
            lock (m_lock)
            {
                Enter();
                Node found = AllNodes(m_root).FirstOrDefault(n => n.Id == nodeId);
                node = found == null ? null : Describe(found, filter, isDeepScanning, isIncludeTags, true);
                return found == null ? NodeIdNoExist : NoError;
            }
        }

        public int GetNodeTags(Guid nodeId, string filter, out WTWebTagDescriptor[] tags)
        {
            lock (m_lock)
            {
                Enter();
                Node found = AllNodes(m_root).FirstOrDefault(n => n.Id == nodeId);
                tags = found == null ? null : found.Tags.Where(t => Matches(t.Name, filter)).Select(Describe).ToArray();
                return found == null ? NodeIdNoExist : NoError;
            }
        }

        public int[] GetTagsAttributes(Guid[] tagsIds, out Dictionary<Guid, WTWebTagAttributeDescriptor[]> tagIdsToAttrs)
        {
            lock (m_lock)
            {
                Enter();
                tagIdsToAttrs = tagsIds.Distinct().ToDictionary(id => id, id => FindTag(id) == null ? new WTWebTagAttributeDescriptor[0] : Attributes());
                return tagsIds.Select(id => FindTag(id) == null ? TagIdNoExist : NoError).ToArray();
            }
        }

        /// <summary>A known id gives its path (WTWS_I_TAGPATHNOEXIST when the tag stands elsewhere than the path sent), an unknown one WTWS_E_TAGIDNOEXIST.</summary>
        public WTWebTagVerificationResult[] VerifyTags(Dictionary<Guid, string[]> tagIdsToNodes)
        {
            lock (m_lock)
            {
                Enter();
                return tagIdsToNodes.Select(pair =>
                {
                    Tag tag = FindTag(pair.Key);
                    if (tag == null)
                        return new WTWebTagVerificationResult(pair.Key, TagIdNoExist, new List<string>());
                    bool samePath = pair.Value != null && pair.Value.SequenceEqual(tag.FullPath);
                    return new WTWebTagVerificationResult(pair.Key, samePath ? NoError : TagPathMoved, tag.FullPath.ToList());
                }).ToArray();
            }
        }

        public string CheckConnectionWebServiceBrowse()
        {
            lock (m_lock)
            {
                Enter();
                return "WideTrack browse: " + AllTags(m_root).Count() + " tags";
            }
        }

        #endregion

        #region IWTWebServiceRuntime

        public Dictionary<Guid, WTWebTagAttributeValue> ReadSourceData(Guid[] tagIds, bool isRefresh)
        {
            return Read(tagIds, null, DateTime.MaxValue, false, 0);
        }

        public WTWebTagValue[] ReadSourceDataWithAttributes(Dictionary<Guid, string[]> tagIdsToAttrs, bool isRefresh)
        {
            return Read(tagIdsToAttrs, null, DateTime.MaxValue, false, 0);
        }

        /// <summary>Each attribute value becomes a new point at the time of the write; the codes come back in place.</summary>
        public int WriteSourceDataWithAttributes(ref Dictionary<Guid, WTWebTagAttributeValueWrite[]> tagIdsToAttrValues)
        {
            lock (m_lock)
            {
                Enter();
                int result = NoError;
                foreach (KeyValuePair<Guid, WTWebTagAttributeValueWrite[]> pair in tagIdsToAttrValues)
                {
                    Tag tag = FindTag(pair.Key);
                    foreach (WTWebTagAttributeValueWrite write in pair.Value)
                    {
                        write.ErrorCode = tag == null ? TagIdNoExist : !tag.Points.ContainsKey(write.Name) ? AttributeNotExist
                            : write.Name == "Description" ? IsReadOnly : NoError;
                        if (write.ErrorCode == NoError)
                            tag.Points[write.Name].Add(new WTWebValue(DateTime.UtcNow, 192, write.Value));
                        else
                            result = write.ErrorCode;
                    }
                }
                return result;
            }
        }

        public Dictionary<Guid, WTWebTagAttributeValue> ReadSourceDataByInterval(Guid[] tagIds, DateTime start, DateTime end, bool isIncludeBounds,
            int countItems, bool isRefresh)
        {
            return Read(tagIds, start.ToUniversalTime(), end.ToUniversalTime(), isIncludeBounds, countItems);
        }

        public WTWebTagValue[] ReadSourceDataWithAttributesByInterval(Dictionary<Guid, string[]> tagIdsToAttrs, DateTime start, DateTime end,
            bool isIncludeBounds, int countItems, bool isRefresh)
        {
            return Read(tagIdsToAttrs, start.ToUniversalTime(), end.ToUniversalTime(), isIncludeBounds, countItems);
        }

        public string[] CheckConnectionWebServiceRuntime()
        {
            lock (m_lock)
            {
                Enter();
                return new[] { "WideTrack runtime", "Plant" };
            }
        }

        #endregion
    }
}
