/*
 * A client remoting sink that measures each call's traffic and reports it to the provider that
 * created it. Request stream lengths are reported as output traffic and response lengths as input
 * traffic. Calls are passed on to the next sink in the chain. Responses are buffered in memory so
 * their size can be measured and read again.
 */
namespace Ralvatix.SCADA.WebControl.Process
{
    using System.Collections;
    using System.IO;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Messaging;

    internal class CalculateTrafficChannelSink : IClientChannelSink
    {
        /// <summary>
        /// The provider that keeps the traffic totals this sink reports to.
        /// </summary>
        private readonly CalculateTrafficChannelSinkProvider m_owner;

        public CalculateTrafficChannelSink(CalculateTrafficChannelSinkProvider owner,IClientChannelSink sink)
        {
            this.m_owner = owner;
            Properties = new Hashtable();
            NextChannelSink = sink;
        }

        public IDictionary Properties { get; private set; }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            if (NextChannelSink != null)
            {
                this.m_owner.AddOutputTraffic(requestStream.Length, msg);
                NextChannelSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
                // The response is copied into memory so its length can be read, then rewound to 0
                // so the caller reads it from the start. The original stream is closed because the
                // copy replaces it.
                MemoryStream tempStream = new MemoryStream();
                CopyTo(responseStream, tempStream);
                tempStream.Position = 0;
                responseStream.Close();
                responseStream = tempStream;
                this.m_owner.AddInputTraffic(responseStream.Length, msg);
            }
            else
            {
                // With no next sink, the request headers and stream are returned as the response.
                responseHeaders = requestHeaders;
                responseStream = requestStream;
            }
            
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers,Stream stream)
        {
            this.m_owner.AddOutputTraffic(stream.Length, msg);
            if (NextChannelSink != null)
            {
                // Pushing this sink makes the stack call AsyncProcessResponse on it when the reply
                // arrives.
                sinkStack.Push(this, msg);
                NextChannelSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
            }
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream responseStream)
        {
            MemoryStream tempStream = new MemoryStream();
            CopyTo(responseStream, tempStream);
            tempStream.Position = 0;
            // The message is null here, and the provider returns early on a null message, so this
            // size is not added to any total.
            this.m_owner.AddInputTraffic(tempStream.Length, null);
            if (NextChannelSink != null)
            {
                sinkStack.AsyncProcessResponse(headers, tempStream);
            }
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            if (NextChannelSink == null)
            {
                return null;
            }
            return NextChannelSink.GetRequestStream(msg, headers);
        }

        public IClientChannelSink NextChannelSink { get; private set; }

        /// <summary>
        /// Copies in 1024-byte chunks until Read returns 0.
        /// </summary>
        private static void CopyTo(Stream copyFrom, Stream copyTo)
        {
            const int bufSize = 1024;
            byte[] buf = new byte[bufSize];
            int cnt;
            do
            {
                cnt = copyFrom.Read(buf, 0, bufSize);
                copyTo.Write(buf, 0, cnt);
            }
            while (cnt > 0);
        }
    }
}
