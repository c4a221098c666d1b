/*
 * Builds WCF bindings with large size limits and long timeouts: net.tcp bindings for client and
 * server ends, and a WSHttp binding for web-service calls. The client and server factories both
 * delegate to CreateBinding. They differ only in that the client's listen backlog defaults to 10.
 * BindingSecurityMode decides transport security, protection level and credential type;
 * unrecognised modes are treated as no security.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.Xml;

namespace BoardSharedStructures.Security
{
    public class BindingFactory
    {
        public static NetTcpBinding CreateClientBinding(TransferMode transferMode,
                                                        BindingSecurityMode bindingSecurityMode, int listenBacklog = 10)
        {
            return CreateBinding(transferMode, bindingSecurityMode, listenBacklog);
        }

        public static NetTcpBinding CreateServerBinding(TransferMode transferMode,
                                                        BindingSecurityMode bindingSecurityMode, int listenBacklog)
        {
            return CreateBinding(transferMode, bindingSecurityMode, listenBacklog);
        }

        private static NetTcpBinding CreateBinding(TransferMode transferMode, BindingSecurityMode bindingSecurityMode, int listenBacklog)
        {
            // TimeSpan(2, 0, 0) is two hours; the send timeout below uses the same value.
            var binding = new NetTcpBinding { ReceiveTimeout = new TimeSpan(2, 0, 0) };
            binding.SendTimeout = new TimeSpan(2, 0, 0);
            // In buffered mode WCF requires MaxReceivedMessageSize to equal MaxBufferSize, which
            // is an int, so it is capped at Int32.MaxValue; streamed mode allows Int64.MaxValue.
            binding.MaxReceivedMessageSize = transferMode == TransferMode.Buffered ? Int32.MaxValue : Int64.MaxValue;
            binding.MaxBufferSize = Int32.MaxValue;
            // The one listenBacklog value sets both the connection limit and the listen backlog.
            binding.MaxConnections = listenBacklog;
            binding.MaxBufferPoolSize = Int32.MaxValue;
            // This is a process-wide static affecting all ServicePointManager connections, not
            // just this binding, and it is set again on every call.
            ServicePointManager.DefaultConnectionLimit = Int32.MaxValue;
            // Lifts every reader quota (depth, string length, array length, bytes per read, name
            // table size) to its maximum.
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            binding.ListenBacklog = listenBacklog;
            binding.TransferMode = transferMode;

            if (bindingSecurityMode == BindingSecurityMode.Windows)
            {
                // Windows mode uses transport security with Windows credentials, encrypting and
                // signing the stream.
                binding.Security.Mode = SecurityMode.Transport;
                binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
            }
            else if (bindingSecurityMode == BindingSecurityMode.WindowsNoEncryption)
            {
                binding.Security.Mode = SecurityMode.Transport;
                // WindowsNoEncryption still authenticates with Windows credentials but applies no
                // protection to the stream.
                binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
            }
            else if (bindingSecurityMode == BindingSecurityMode.SSL)
            {
                // SSL uses transport security with encryption and signing but asks for no client
                // credentials.
                binding.Security.Mode = SecurityMode.Transport;
                binding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            }
            else
            { // None
                // Every mode not matched above, including None, ends up here without security.
                binding.Security.Mode = SecurityMode.None;
                binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            }
            return binding;
        }

        public static WSHttpBinding CreateWebServiceBinding(BindingSecurityMode securityMode)
        {
            WSHttpBinding binding=null;

            // Only SSL gets transport security; every other mode gets none.
            if (securityMode == BindingSecurityMode.SSL)
            {
                binding = new WSHttpBinding(SecurityMode.Transport);
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            }
            else // None
            {
                binding = new WSHttpBinding(SecurityMode.None);
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.None;
                binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            }
            // Applied after either branch: two-hour send timeout, messages and array or string
            // content up to Int32.MaxValue. Other reader quotas and the receive timeout keep their
            // WCF defaults.
            binding.SendTimeout = new TimeSpan(2, 0, 0);
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            return binding;
        }
    }
}
