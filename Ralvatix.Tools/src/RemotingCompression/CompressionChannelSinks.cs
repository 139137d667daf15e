/*
 * Adds GZip compression to a .NET remoting channel through a pair of sinks. On the client, every
 * request is marked as accepting compressed replies, and a request over the threshold is
 * compressed and marked as compressed. The reply is unpacked when its headers carry that mark. On
 * the server, a marked request is unpacked before the next sink sees it. The client's acceptance
 * flag travels on the sink stack, so the reply, whether synchronous or asynchronous, is compressed
 * only for such a client and only above the threshold. Both sides read the same HeaderMarks names.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace Ralvatix.Tools.RemotingCompression {
    /// <summary>
    /// GZip packing of remoting message streams, shared by the client and server sinks.
    /// </summary>
    internal static class CompressionHelper {
        public static Stream Compress(Stream input) {
            var output = new MemoryStream();
            // leaveOpen is true, so output stays usable after the GZipStream is disposed.
            // Disposing writes the final GZip block, which is why the position is reset only after
            // the using block ends.
            using (var gzip = new GZipStream(output, CompressionMode.Compress, true)) {
                input.CopyTo(gzip);
            }
            output.Position = 0;
            return output;
        }

        public static Stream Decompress(Stream input) {
            var output = new MemoryStream();
            // leaveOpen is true, so the caller's input stream is not closed here.
            using (var gzip = new GZipStream(input, CompressionMode.Decompress, true)) {
                gzip.CopyTo(output);
            }
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// The stream as a seekable stream, so its length can be compared with the threshold.
        /// </summary>
        public static Stream Seekable(Stream stream) {
            // A stream that can't seek is copied into memory from its current position, and the
            // copy is returned in its place.
            if (stream == null || stream.CanSeek)
                return stream;
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            return copy;
        }

        public static bool IsMarked(ITransportHeaders headers, string mark) {
            // The header value must be the string "true", in any case. A missing header, or a
            // value that isn't a string, counts as unmarked.
            return headers != null && "true".Equals(headers[mark] as string, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Client sink: compresses requests longer than the threshold, tells the server it accepts
    /// compressed replies, and unpacks the replies that come compressed.
    /// </summary>
    public class CompressionClientChannelSink : BaseChannelSinkWithProperties, IClientChannelSink {
        private readonly IClientChannelSink m_nextSink;
        private readonly int m_compressionThreshold;

        public CompressionClientChannelSink(IClientChannelSink nextSink, int compressionThreshold) {
            m_nextSink = nextSink;
            m_compressionThreshold = compressionThreshold;
        }

        public IClientChannelSink NextChannelSink {
            get { return m_nextSink; }
        }

        private Stream PrepareRequest(ITransportHeaders requestHeaders, Stream requestStream) {
            // This is set on every request, even small ones, so the server may compress the reply
            // whatever the request's size.
            requestHeaders[HeaderMarks.CompressionSupported] = "true";
            requestStream = CompressionHelper.Seekable(requestStream);
            // The test is strictly greater than. With a threshold of 1024, a 1024-byte request
            // goes as is and a 1025-byte request is compressed. A null stream is never compressed.
            if (requestStream != null && requestStream.Length > m_compressionThreshold) {
                requestHeaders[HeaderMarks.CompressionEnabled] = "true";
                return CompressionHelper.Compress(requestStream);
            }
            return requestStream;
        }

        private static Stream ReadResponse(ITransportHeaders responseHeaders, Stream responseStream) {
            return CompressionHelper.IsMarked(responseHeaders, HeaderMarks.CompressionEnabled)
                ? CompressionHelper.Decompress(responseStream)
                : responseStream;
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
            out ITransportHeaders responseHeaders, out Stream responseStream) {
            requestStream = PrepareRequest(requestHeaders, requestStream);
            m_nextSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
            // The reply is checked only after the next sink returns, since its headers carry the
            // compression mark.
            responseStream = ReadResponse(responseHeaders, responseStream);
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream) {
            stream = PrepareRequest(headers, stream);
            // Pushing this sink with null state makes the stack call this sink's
            // AsyncProcessResponse when the reply arrives.
            sinkStack.Push(this, null);
            m_nextSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream) {
            // The unpacked stream goes on to the next sink up the response stack.
            sinkStack.AsyncProcessResponse(headers, ReadResponse(headers, stream));
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers) {
            // The whole request is needed to decide on compression, so no direct stream is given.
            return null;
        }
    }

    /// <summary>
    /// Server sink: unpacks compressed requests and compresses replies longer than the threshold
    /// for clients that accept them.
    /// </summary>
    public class CompressionServerChannelSink : BaseChannelSinkWithProperties, IServerChannelSink {
        private readonly IServerChannelSink m_nextSink;
        private readonly int m_compressionThreshold;

        public CompressionServerChannelSink(IServerChannelSink nextSink, int compressionThreshold) {
            m_nextSink = nextSink;
            m_compressionThreshold = compressionThreshold;
        }

        public IServerChannelSink NextChannelSink {
            get { return m_nextSink; }
        }

        private Stream PrepareResponse(bool clientSupportsCompression, ITransportHeaders headers, Stream stream) {
            stream = CompressionHelper.Seekable(stream);
            // Null headers also leave the reply uncompressed, because the compression mark could
            // not be set.
            if (clientSupportsCompression && headers != null && stream != null && stream.Length > m_compressionThreshold) {
                headers[HeaderMarks.CompressionEnabled] = "true";
                return CompressionHelper.Compress(stream);
            }
            return stream;
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg, ITransportHeaders requestHeaders,
            Stream requestStream, out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream) {
            // The request is unpacked before anything else, so every later sink reads plain data.
            if (CompressionHelper.IsMarked(requestHeaders, HeaderMarks.CompressionEnabled))
                requestStream = CompressionHelper.Decompress(requestStream);

            bool clientSupportsCompression = CompressionHelper.IsMarked(requestHeaders, HeaderMarks.CompressionSupported);
            // The project's remote services (the object model's SecurityServer) read the caller's address from the call context.
            CallContext.SetData("ClientIP", requestHeaders[CommonTransportKeys.IPAddress]);
            // The flag pushed here is the state that AsyncProcessResponse receives when the call
            // finishes asynchronously.
            sinkStack.Push(this, clientSupportsCompression);
            ServerProcessing processing = m_nextSink.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                out responseMsg, out responseHeaders, out responseStream);

            // Only a completed call has its reply at this point, so only then is it compressed and
            // this sink popped. For an asynchronous call, the sink stays on the stack and the
            // reply is handled in AsyncProcessResponse.
            if (processing == ServerProcessing.Complete) {
                responseStream = PrepareResponse(clientSupportsCompression, responseHeaders, responseStream);
                sinkStack.Pop(this);
            }
            return processing;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers, Stream stream) {
            // State that isn't a bool is treated as a client that doesn't accept compression.
            stream = PrepareResponse(state is bool && (bool)state, headers, stream);
            sinkStack.AsyncProcessResponse(msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg, ITransportHeaders headers) {
            // Returning null makes later sinks provide their own stream. The reply is compressed
            // only after it has been written completely.
            return null;
        }
    }
}
