/*
 * Calls a live calculator service over loopback through the client channel wrappers. Call hosts
 * Calculator on a free port and builds either a channel factory or a client-class factory for the
 * given contract from small address and binding objects. It then opens the factory, wraps the
 * created channel, and runs the test's delegate before closing the channel and the factory; the
 * host is closed even when a step throws. The tests cover a synchronous call by name, a Begin/End
 * pair, and a call through a client class.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Ralvatix.Clients.WebServiceClient.Bindings;
using Ralvatix.Clients.WebServiceClient.Endpoints;
using Ralvatix.Clients.WebServiceClient.Runtime;
using Xunit;

namespace Ralvatix.Tests.WebServiceClient
{
    [ServiceContract]
    public interface ICalculator
    {
        [OperationContract]
        int Add(int a, int b);
    }

    // The client's view of the same service with the Begin/End pair of a generated async proxy.
    [ServiceContract(Name = "ICalculator")]
    public interface ICalculatorAsync
    {
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAdd(int a, int b, AsyncCallback callback, object state);

        int EndAdd(IAsyncResult result);
    }

    public class Calculator : ICalculator
    {
        public int Add(int a, int b) { return a + b; }
    }

    // A generated client class, as svcutil writes it for ICalculator.
    public class CalculatorClient : ClientBase<ICalculator>, ICalculator
    {
        /// <summary>
        /// Passes the binding and address to ClientBase, whose Channel carries each call.
        /// </summary>
        public CalculatorClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }
        public int Add(int a, int b) { return Channel.Add(a, b); }
    }

    public class WebSvcClientChannelTests
    {
        // The endpoint and binding that 037's endpoint objects hand in.
        private sealed class Address : IClientEndpointAddress
        {
            private readonly string m_Uri;
            public Address(string uri) { m_Uri = uri; }
            public Type NativeType { get { return typeof(EndpointAddress); } }
            /// <summary>
            /// Returns a new EndpointAddress on each call, built from the stored URI.
            /// </summary>
            public EndpointAddress UnWrap() { return new EndpointAddress(m_Uri); }
        }

        private sealed class BasicBinding : IClientBinding
        {
            public Type NativeType { get { return typeof(BasicHttpBinding); } }
            public Binding UnWrap() { return new BasicHttpBinding(); }
            /// <summary>
            /// Builds a CustomBinding from the same basic HTTP binding.
            /// </summary>
            public CustomBinding UnWrapCustom() { return new CustomBinding(UnWrap()); }
        }

        // A channel whose GetType() answers IClientChannel, as Mono's channel proxy does once it has been cast to that
        // first (DevEnv's case); each call is handed on to the factory's channel.
        private sealed class ClientChannelView : RealProxy, IRemotingTypeInfo
        {
            private readonly object m_Channel;
            /// <summary>
            /// The base type makes the transparent proxy present itself as IClientChannel.
            /// </summary>
            public ClientChannelView(object channel) : base(typeof(IClientChannel)) { m_Channel = channel; }
            public string TypeName { get; set; }
            /// <summary>
            /// Answers by the real channel's type, so casting the proxy to the contract interface
            /// succeeds whenever the factory's channel implements it.
            /// </summary>
            public bool CanCastTo(Type fromType, object o) { return fromType.IsInstanceOfType(m_Channel); }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                try
                {
                    // Runs the same method on the real channel with the message's arguments; the
                    // reply carries the return value and no out arguments.
                    return new ReturnMessage(call.MethodBase.Invoke(m_Channel, call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    // Unwraps the reflection wrapper, so the caller receives the channel's own
                    // exception.
                    return new ReturnMessage(e.InnerException, call);
                }
            }
        }

        private static int FreePort()
        {
            // Port 0 asks the system for any free port; the listener is stopped so the service
            // host can bind that port next.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static object Call(Type contract, Func<WebSvcClientChannel, object> run)
        {
            return Call(contract, false, run);
        }

        private static object Call(Type contract, bool clientClass, Func<WebSvcClientChannel, object> run)
        {
            string uri = "http://127.0.0.1:" + FreePort() + "/calc";
            var host = new ServiceHost(typeof(Calculator));
            host.AddServiceEndpoint(typeof(ICalculator), new BasicHttpBinding(), uri);
            host.Open();
            try
            {
                // Identifies the factory by a new Guid and the contract's assembly full name.
                var id = new FactoryEndpoint(Guid.NewGuid(), contract.Assembly.FullName);
                WebSvcClientChannelFactory factory = clientClass
                    ? new WebSvcClientFactory(id, new Address(uri), new BasicBinding(), null, contract.AssemblyQualifiedName,
                        new[] { typeof(Calculator), typeof(CalculatorClient) })
                    : new WebSvcClientChannelFactory(id, new Address(uri), new BasicBinding(), null, contract.AssemblyQualifiedName);
                factory.Open();
                Assert.Equal(WebSvcCommunicationState.Opened, factory.State);
                object native = factory.CreateChannel();
                WebSvcClientChannel channel = clientClass
                    ? new WebSvcClient(factory, WebSvcClient.GetChannel(native), native)
                    : new WebSvcClientChannel(factory, (IClientChannel)new ClientChannelView(native).GetTransparentProxy());
                channel.Open();
                // The delegate runs between Open and Close; if it throws, the finally block closes
                // only the host.
                object result = run(channel);
                channel.Close();
                factory.Close();
                return result;
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void RunMethod_CallsOperationOnLoopbackService()
        {
            object result = Call(typeof(ICalculator), channel =>
            {
                Assert.True(channel.IsMethodExists("Add"));
                object[] args = { 2, 3 };
                object sum;
                // The arguments go by reference, and the return value comes back in sum; 2 and 3
                // should give 5.
                channel.RunMethod("Add", ref args, out sum);
                return sum;
            });
            Assert.Equal(5, result);
        }

        [Fact]
        public void RunMethodBackground_CallsBeginEndPair()
        {
            object result = Call(typeof(ICalculatorAsync), channel =>
            {
                object[] outputs = new object[0];
                object sum;
                // Names the Begin and End methods; the inputs are 2 and 3, and the outputs array
                // starts empty.
                channel.RunMethodBackground("BeginAdd", "EndAdd", new object[] { 2, 3 }, ref outputs, out sum);
                return sum;
            });
            Assert.Equal(5, result);
        }

        [Fact]
        public void ClientFactory_CallsOperationThroughClientClass()
        {
            object result = Call(typeof(ICalculator), true, channel =>
            {
                // The client-class path must produce a WebSvcClient rather than a plain channel
                // wrapper.
                Assert.IsType<WebSvcClient>(channel);
                object[] args = { 2, 3 };
                object sum;
                channel.RunMethod("Add", ref args, out sum);
                return sum;
            });
            Assert.Equal(5, result);
        }
    }
}
