/*
 * Sets up a TCP remoting pair in-process. On the client, the binary formatter feeds the
 * compression sink, then a recording sink, then the TCP transport. On the server, compression
 * feeds a binary formatter with the Full type filter, and both sides use a threshold of 1000.
 * EchoService is published at "echo" and called through a proxy. The recorder's entries show which
 * requests went out compressed. The finally block disconnects the service and unregisters both
 * channels so their names and the port are free again.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using Ralvatix.Tools.RemotingCompression;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The channel chains the project and the web-control processes build: binary formatter + compression on a TCP
    // channel, client and server.
    public class RemotingCompressionTests
    {
        /// <summary>
        /// Deriving from MarshalByRefObject makes the proxy's calls cross the channels rather than
        /// run locally.
        /// </summary>
        public class EchoService : MarshalByRefObject
        {
            public string Echo(string text) => text + "!";
            /// <summary>
            /// Returns whatever the server chain put into the call context under "ClientIP", or
            /// null.
            /// </summary>
            public string ClientIP() => CallContext.GetData("ClientIP")?.ToString();
        }

        // Records what the compression sink hands on towards the transport.
        private class RecordingProvider : IClientChannelSinkProvider
        {
            /// <summary>
            /// Holds one entry per synchronous call, in call order: the request stream's length and
            /// its CompEnabled header.
            /// </summary>
            public readonly ArrayList Requests = ArrayList.Synchronized(new ArrayList());
            public IClientChannelSinkProvider Next { get; set; }

            public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
            {
                // The TCP channel appends its transport provider after the last provider in the
                // chain, so Next is that transport here.
                return new RecordingSink(this, Next.CreateSink(channel, url, remoteChannelData));
            }

            private class RecordingSink : IClientChannelSink
            {
                private readonly RecordingProvider m_owner;
                public RecordingSink(RecordingProvider owner, IClientChannelSink next) { m_owner = owner; NextChannelSink = next; }
                public IClientChannelSink NextChannelSink { get; }
                public IDictionary Properties => null;
                public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream) => NextChannelSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
                public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream) => sinkStack.AsyncProcessResponse(headers, stream);
                /// <summary>
                /// Returning null leaves the sink in front to write the request into a stream of
                /// its own.
                /// </summary>
                public Stream GetRequestStream(IMessage msg, ITransportHeaders headers) => null;

                public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
                {
                    // Recorded before handing on, so the entry shows the stream exactly as the
                    // compression sink produced it.
                    m_owner.Requests.Add(new object[] { requestStream.Length, requestHeaders["CompEnabled"] });
                    NextChannelSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
                }
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is read back and released for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void CallsReturnTheRightResultAndOnlyLargeRequestsAreCompressed()
        {
            int port = FreePort();
            // The server sink decompresses before its formatter deserializes.
            var serverProvider = new CompressionServerChannelSinkProvider(new Hashtable { { "compressionThreshold", 1000 } }, null)
            {
                Next = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full },
            };
            // bindTo restricts the listener to loopback.
            var server = new TcpServerChannel(new Hashtable { { "port", port }, { "name", "compressionTestServer" }, { "bindTo", "127.0.0.1" } }, serverProvider);
            var recorder = new RecordingProvider();
            var client = new TcpClientChannel(new Hashtable { { "name", "compressionTestClient" } }, new BinaryClientFormatterSinkProvider
            {
                Next = new CompressionClientChannelSinkProvider(new Hashtable { { "compressionThreshold", 1000 } }, null) { Next = recorder },
            });
            ChannelServices.RegisterChannel(server, false);
            ChannelServices.RegisterChannel(client, false);
            var service = new EchoService();
            ObjRef published = RemotingServices.Marshal(service, "echo");
            try
            {
                var proxy = (EchoService)Activator.GetObject(typeof(EchoService), "tcp://127.0.0.1:" + port + "/echo");
                // 50000 identical characters: far above the threshold, and so repetitive that they
                // compress to very little.
                string large = new string('x', 50000);

                Assert.Equal("short!", proxy.Echo("short"));
                Assert.Equal(large + "!", proxy.Echo(large));
                // The server chain hands the caller's address on to the called service (019 SecurityServer).
                Assert.Equal("127.0.0.1", proxy.ClientIP());

                // Entry 0 is the short Echo call and entry 1 the long one; the ClientIP call comes
                // third.
                var small = (object[])recorder.Requests[0];
                var big = (object[])recorder.Requests[1];
                // The short request carries no CompEnabled header, so it went out uncompressed.
                Assert.Null(small[1]);
                Assert.Equal("true", big[1]);
                // The long request, which is at least 50000 bytes serialized, left the client at
                // under 5000 bytes.
                Assert.True((long)big[0] < 5000);
            }
            finally
            {
                // Disconnecting and unregistering free the "echo" URI, the channel names and the
                // port for any later test.
                RemotingServices.Disconnect(service);
                ChannelServices.UnregisterChannel(client);
                ChannelServices.UnregisterChannel(server);
            }
        }
    }
}
