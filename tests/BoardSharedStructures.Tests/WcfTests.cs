/*
 * Checks how a server-side board error reaches a WCF client, how the exception helpers sort
 * failures, and how a streamed capsule file copies its stream and stores credentials. The first
 * test hosts a service that always throws, sends a raw request over the same binding, and passes
 * the fault reply to the client inspector, which must rethrow a BoardServerException. The other
 * tests call ExceptionManagement and CapsuleFileInfo directly with exceptions and streams built in
 * the test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml.Linq;
using BoardUtilities.Globalization;
using BoardUtilities.WcfExceptionManagement;
using KeyFileController;
using Xunit;

namespace BoardSharedStructures.Tests
{
    [ServiceContract]
    public interface IFailingService
    {
        [OperationContract]
        void Fail(string text);
    }

    public class FailingService : IFailingService
    {
        /// <summary>
        /// Every call ends in this exception, so the only reply the service ever sends is a fault
        /// carrying this text and the generic code.
        /// </summary>
        public void Fail(string text) { throw new BoardServerException(text, BoardErrorCodes.GenericError); }
    }

    public class WcfTests
    {
        // Mono neither reads IServiceBehavior attributes of the service class (the behavior is added as the
        // config element would) nor runs client message inspectors on a fault reply (its typed proxy throws
        // first), so the call goes through a raw request channel and the reply is handed to the inspector.
        [Fact]
        public void FailingCallThroughHostedServiceReachesClientAsBoardServerException()
        {
            // Port 0 makes the OS pick a free port; the listener is stopped at once so the service
            // host can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string uri = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/fail";
            probe.Stop();
            var binding = new WSHttpBinding(SecurityMode.None);
            var host = new ServiceHost(typeof(FailingService));
            host.AddServiceEndpoint(typeof(IFailingService), binding, uri);
            // The behavior goes into the description before Open, because behaviors are applied
            // when the host opens.
            host.Description.Behaviors.Add(new ExceptionMarshallingBehavior());
            host.Open();
            try
            {
                var factory = binding.BuildChannelFactory<IRequestChannel>();
                factory.Open();
                IRequestChannel channel = factory.CreateChannel(new EndpointAddress(uri));
                channel.Open();
                // With no namespace on the contract, WCF uses tempuri.org, and the body element
                // and action must match the operation and parameter names for the dispatcher to
                // find Fail.
                var body = new XElement(XName.Get("Fail", "http://tempuri.org/"), new XElement(XName.Get("text", "http://tempuri.org/"), "disk full"));
                Message reply = channel.Request(Message.CreateMessage(binding.MessageVersion, "http://tempuri.org/IFailingService/Fail", body.CreateReader()));
                IClientMessageInspector inspector = new ExceptionMarshallingMessageInspector();

                // The reply is a fault message, and the inspector, given a null correlation state,
                // is expected to turn it back into the exception thrown on the server.
                var ex = Assert.Throws<BoardServerException>(() => inspector.AfterReceiveReply(ref reply, null));
                Assert.Equal("disk full", ex.Message);
                Assert.Equal((int)BoardErrorCodes.GenericError, ex.ErrorCode);
                // A BoardServerException handed to GetServerException comes back as the same
                // instance.
                Assert.Same(ex, ExceptionManagement.GetServerException(ex, Localize.Localizer));
                channel.Close();
                factory.Close();
            }
            finally
            {
                // Closing the host in finally releases the port even when an assertion throws.
                host.Close();
            }
        }

        [Fact]
        public void PackAndGetServerExceptionSortExceptions()
        {
            var noHost = new CommunicationException("x", new SocketException((int)SocketError.HostNotFound));
            Assert.Equal("could not find host 'srv'. Please check the hostname and try again.", ExceptionManagement.PackServerException(noHost, "srv").Message);
            Assert.StartsWith("the server refused", ExceptionManagement.PackServerException(new Exception("x", new EndpointNotFoundException("y")), "srv").Message);
            // a Board exception: its message, then the description of its code
            Assert.Equal("Login failed.\r\nInvalid password", ExceptionManagement.PackServerException(new BoardServerException("Login failed", 1003), "srv").Message);
            // Unlike code 1003, code 5009 adds no second line, so the packed message is only the
            // text plus a period.
            Assert.Equal("Bad admin password.", ExceptionManagement.PackServerException(new BoardServerException("Bad admin password", 5009), "srv").Message);

            // The fault code name "1024" is read back as the numeric error code.
            Exception fromFault = ExceptionManagement.GetServerException(new FaultException("denied", new FaultCode("1024")), Localize.Localizer);
            Assert.Equal(1024, Assert.IsType<BoardServerException>(fromFault).ErrorCode);
            // A communication failure with no board error inside becomes a BoardClientException.
            Assert.IsType<BoardClientException>(ExceptionManagement.GetServerException(new CommunicationException("down"), Localize.Localizer));
            var inner = new BoardServerException("inner", 1);
            // An outer exception is searched through its inner exception, and the board error
            // found there is returned unchanged.
            Assert.Same(inner, ExceptionManagement.GetServerException(new Exception("outer", inner), Localize.Localizer));
        }

        [Fact]
        public void StreamedFileCopiesItsStreamAndCarriesCredentials()
        {
            var source = new MemoryStream(new byte[] { 1, 2, 3 });
            var info = new CapsuleFileInfo(source, "Sales.cpn", 3, true);
            // After copying, Stream holds a new MemoryStream with the same bytes, and the source
            // stream is disposed.
            info.CopyStream();
            Assert.NotSame(source, info.Stream);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)info.Stream).ToArray());
            Assert.Throws<ObjectDisposedException>(() => source.ReadByte());

            // SetNewCredentials returns the same instance, so calls can be chained.
            Assert.Same(info, info.SetNewCredentials("ann", "pw"));
            Credentials cred = info.GetCredentials();
            Assert.Equal("ann", cred.Username);
            Assert.Equal("pw", cred.Password);
            // Credentials set from a user name and password get the Wpf license.
            Assert.Equal(LicenseEnum.Wpf, cred.ClientLicense);
            Assert.False(info.IsClaimBased);
            // Adding a JWT claim is what makes IsClaimBased true.
            info.SetCredentials(new Credentials("ann", null, LicenseEnum.Wpf, new JWTClaim { Token = "t" }));
            Assert.True(info.IsClaimBased);
            // a header holding other data than credentials is not built
            info.credentials = BoardUtilities.SerializationHelper.SerializeToBytes(new System.Collections.Generic.List<string> { "ann" });
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => info.GetCredentials());
        }
    }
}
