/*
 * A client channel sink that measures remoting traffic. It reports the request stream length to
 * its owning provider before passing the call on, and the response length after. Synchronous
 * responses are copied into a MemoryStream so their length can be read, and the copy replaces the
 * original, which is closed.
 */
using System.Runtime.Remoting.Messaging;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;

namespace Ralvatix.Tools.CalculateTraffic
{
    class CalculateTrafficChannelSink : IClientChannelSink
    {
        private readonly CalculateTrafficChannelSinkProvider m_owner;

        public CalculateTrafficChannelSink(CalculateTrafficChannelSinkProvider owner, IClientChannelSink sink)
		{
            m_owner = owner;
			Properties = new Hashtable();
			NextChannelSink = sink;
		}

		public IDictionary Properties { get; private set; }

		// Synchronous
		public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
		{
            // With no next sink there is no transport, so the request headers and stream are
            // handed back as the response and nothing is counted.
            if (NextChannelSink == null)
            {
                responseHeaders = requestHeaders;
                responseStream = requestStream;
                return;
            }

            m_owner.AddOutputTraffic(requestStream.Length, msg);
			NextChannelSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);

		    // A network response stream need not support Length. Buffering it into memory gives a
		    // seekable stream, rewound to 0 so the caller reads from the start.
		    var responseMemoryStream = new MemoryStream();
            CopyTo(responseStream, responseMemoryStream);
		    responseMemoryStream.Position = 0;
            responseStream.Close();
            responseStream = responseMemoryStream;

			m_owner.AddInputTraffic(responseStream.Length, msg);
		}
		
        // Async
		// Client-side Async Processing
        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
		{
            m_owner.AddOutputTraffic(stream.Length, msg);

            if (NextChannelSink != null)
            {
                // Pushing this sink onto the stack routes the reply back through
                // AsyncProcessResponse.
                sinkStack.Push(this, msg);
                NextChannelSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
            }
		}

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream responseStream)
		{
		    var responseMemoryStream = new MemoryStream();
		    CopyTo(responseStream, responseMemoryStream);
		    responseMemoryStream.Position = 0;

            // The message passed is null, so the provider's ProcessMessage returns at once and
            // asynchronous responses add nothing to any total.
            m_owner.AddInputTraffic(responseStream.Length, null);

            if (NextChannelSink != null)
            {
                sinkStack.AsyncProcessResponse(headers, responseMemoryStream);
            }
		}
		
        // Stream processing
        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            if (NextChannelSink != null)
            {
                return NextChannelSink.GetRequestStream(msg, headers);
            }

            return null;
        }

	    public IClientChannelSink NextChannelSink { get; private set; }

        /// <summary>
        /// Copies in 1024-byte chunks until Read returns 0, leaving the source positioned at its
        /// end.
        /// </summary>
        private static void CopyTo(Stream copyFrom, Stream copyTo)
        {
            int readCount;
            var buffer = new byte[1024];

            while ((readCount = copyFrom.Read(buffer, 0, 1024)) > 0)
            {
                copyTo.Write(buffer, 0, readCount);
            }
        }
	}
}
