using System;
using System.Linq;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using BoardSharedStructures;
using System.Collections.ObjectModel;
using BoardUtilities.Globalization;

namespace BoardUtilities.WcfExceptionManagement {
    /// <summary>
    /// Attribute that adds exception marshalling behavior to your WCF service/client.
    /// </summary>
    public class ExceptionMarshallingBehavior : Attribute, IServiceBehavior, IEndpointBehavior, IContractBehavior {
        #region IContractBehavior Members

        /// <summary>
        /// Nothing to add or check here; only the Apply methods do work.
        /// </summary>
        void IContractBehavior.AddBindingParameters(ContractDescription contract,
          ServiceEndpoint endpoint, BindingParameterCollection parameters) {
        }

        void IContractBehavior.ApplyClientBehavior(ContractDescription contract,
          ServiceEndpoint endpoint, ClientRuntime runtime) {
            this.ApplyClientBehavior(runtime);
        }

        void IContractBehavior.ApplyDispatchBehavior(ContractDescription contract,
          ServiceEndpoint endpoint, DispatchRuntime runtime) {
            this.ApplyDispatchBehavior(runtime.ChannelDispatcher);
        }

        void IContractBehavior.Validate(ContractDescription contract,
          ServiceEndpoint endpoint) {
        }

        #endregion // IContractBehavior Members

        #region IEndpointBehavior Members

        void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint,
          BindingParameterCollection parameters) {
        }

        void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint,
          ClientRuntime runtime) {
            this.ApplyClientBehavior(runtime);
        }

        void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint,
          EndpointDispatcher dispatcher) {
            this.ApplyDispatchBehavior(dispatcher.ChannelDispatcher);
        }

        void IEndpointBehavior.Validate(ServiceEndpoint endpoint) {
        }

        #endregion // IEndpointBehavior Members

        #region IServiceBehavior Members

        void IServiceBehavior.AddBindingParameters(ServiceDescription service,
          ServiceHostBase host, Collection<ServiceEndpoint> endpoints,
          BindingParameterCollection parameters) {
        }

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription service,
          ServiceHostBase host) {
            // At service level every channel dispatcher of the host gets the handler, whatever
            // contract its endpoints serve.
            foreach (ChannelDispatcher cd in host.ChannelDispatchers) {
                this.ApplyDispatchBehavior(cd);
            }
        }

        void IServiceBehavior.Validate(ServiceDescription service,
          ServiceHostBase host) {
        }

        #endregion // IServiceBehavior Members

        #region Private methods

        /// <summary>
        /// The same attribute can be applied as service, endpoint and contract behavior at once.
        /// The scan keeps one inspector per client runtime however many of those paths call in.
        /// </summary>
        private void ApplyClientBehavior(ClientRuntime runtime) {
            foreach (IClientMessageInspector mi in runtime.MessageInspectors) {
                if (mi is ExceptionMarshallingMessageInspector) {
                    return;
                }
            }

            runtime.MessageInspectors.Add(new ExceptionMarshallingMessageInspector());
        }

        /// <summary>
        /// Keeps a single error handler per channel dispatcher, for the same reason as the client
        /// side.
        /// </summary>
        private void ApplyDispatchBehavior(ChannelDispatcher dispatcher) {
            foreach (IErrorHandler eh in dispatcher.ErrorHandlers) {
                if (eh is ExceptionMarshallingErrorHandler) {
                    return;
                }
            }

            dispatcher.ErrorHandlers.Add(new ExceptionMarshallingErrorHandler());
        }

        #endregion
    }

    /// <summary>
    /// Generic behavior extension element that can be specified in the app.config.
    /// </summary>
    public class ExceptionMarshallingElement : BehaviorExtensionElement {
        /// <summary>
        /// These two members let the behavior be registered from configuration. Each use in
        /// configuration gets a new instance.
        /// </summary>
        public override Type BehaviorType {
            get { return typeof(ExceptionMarshallingBehavior); }
        }

        protected override object CreateBehavior() {
            return new ExceptionMarshallingBehavior();
        }
    }

    /// <summary>
    /// Makes sure the exception's information is serialized correctly to the client since the exception
    /// its coming from the server - this means we can't do throw because it does a full serialization of
    /// the exception. 
    /// 
    /// I know we could define catch bocks for Board errors in the actual service but we also want any 
    /// general Exception to make it to the client corrently...
    /// </summary>
    public class ExceptionMarshallingErrorHandler : IErrorHandler {
        #region IErrorHandler Members

        /// <summary>
        /// Returning true for ordinary exceptions tells WCF the error is handled, so the session
        /// and instance context are kept. A FaultException returns false and gets the default
        /// treatment.
        /// </summary>
        bool IErrorHandler.HandleError(Exception error) {
            // Abort all faults.
            return !(error is FaultException);
        }

        void IErrorHandler.ProvideFault(Exception error, MessageVersion version, ref Message fault) {

            // A FaultException already carries its own fault message, so the one WCF built is left
            // unchanged.
            if (error is FaultException) {
                // Don't marshal faults.
                return;
            }

            // Add detail to a new fault message.
            var mf = MessageFault.CreateFault(
              new FaultCode("Sender"), new FaultReason(error.Message),
              error, new System.Runtime.Serialization.NetDataContractSerializer()
            );
            // The detail is the exception itself, written by NetDataContractSerializer with its
            // CLR type names. The client can only read it if it can load those types.
            fault = Message.CreateMessage(version, mf, null);
        }

        #endregion // IErrorHandler Members
    }

    /// <summary>
    /// Receives any exception that happens on the server and re throws it from the
    /// client.
    /// </summary>
    public class ExceptionMarshallingMessageInspector : IClientMessageInspector {
        #region IClientMessageInspector Members

        void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState) {

            // Non-fault replies pass through untouched.
            if (reply.IsFault) {
                Exception error;
                try {
                    // First perform a copy of the message, since you can only
                    // extract the detail from the fault exception once.
                    var buffer = reply.CreateBufferedCopy(int.MaxValue);
                    var message = buffer.CreateMessage();
                    // The original reply is consumed by the buffered copy, so it must be replaced
                    // with a fresh message for the rest of the pipeline.
                    reply = buffer.CreateMessage();

                    var detail = ReadFaultDetail(message);
                    // A missing detail, or a detail that is not an Exception, leaves error null.
                    // Nothing is thrown here and the fault reply continues to the caller's default
                    // handling.
                    error = detail as Exception;
                } catch (MissingMethodException) {
                    // Version control between server and client is out of sync. Let the user know this is not 
                    // a server error but an issue with the client...
                    error = new BoardServerException(Localize.Me("This version of the Board Client is not compatible with the server you are using."), BoardErrorCodes.GenericError);
                } catch (Exception) {
                    // If all fails to generate an exception that makes sense to the client then pass the original unreadable
                    // one with a notification that one happened. This sometimes happens with private exceptions...
                    error = new BoardServerException(Localize.Me("Cannot perform the requested operation."), BoardErrorCodes.GenericError);
                }
                if (error != null)
                    throw error;
            }
        }

        object IClientMessageInspector.BeforeSendRequest(
          ref Message request, IClientChannel channel) {
            return null;
        }

        #endregion // IClientMessageInspector Members

        #region Private methods

        /// <summary>
        /// Returns null when the body has no Detail element, when Detail has nothing after it, or
        /// when an assembly named in the detail cannot be found.
        /// </summary>
        private static object ReadFaultDetail(Message reply) {
            using (var reader = reply.GetReaderAtBodyContents()) {

                // Go to fault detail.
                while (reader.Read()) {
                    // The loop stops on the first Detail element, or runs the reader to the end of
                    // the body.
                    if ((reader.NodeType == System.Xml.XmlNodeType.Element) &&
                        (reader.LocalName == "Detail")) {
                        break;
                    }
                }
                // After the loop the reader is either on Detail or exhausted; this tells the two
                // apart.
                if ((reader.NodeType != System.Xml.XmlNodeType.Element) ||
                    (reader.LocalName != "Detail")) {
                    return null;
                }
                // Steps onto Detail's first child, which is the root of the serialized object.
                if (!reader.Read()) {
                    return null;
                }

                // Read detail object.
                var serializer =
                  new System.Runtime.Serialization.NetDataContractSerializer();
                // The binder limits which types can be created. Any other type throws
                // SerializationException, which AfterReceiveReply turns into a generic
                // BoardServerException.
                serializer.Binder = new FaultDetailBinder();
                try {
                    return serializer.ReadObject(reader);
                } catch (System.IO.FileNotFoundException)
                {
                    return null;
                }
            }
        }

        private sealed class FaultDetailBinder : System.Runtime.Serialization.SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                // "0" stands for mscorlib in the serializer's shared-type format.
                var type = assemblyName == "0" ? typeof(object).Assembly.GetType(typeName, true) : Type.GetType(typeName + ", " + assemblyName, true);
                // throwOnError is true, so a type that cannot be loaded has already thrown. A
                // loaded type outside the allowed set is refused below.
                if (IsAllowed(type)) {
                    return type;
                }
                throw new System.Runtime.Serialization.SerializationException("Type not allowed in fault detail: " + type.FullName);
            }

            /// <summary>
            /// Allowed are exceptions, primitives, enums, string, DateTime, decimal, Guid and
            /// arrays of these. Arrays recurse, so int[][] is checked as int.
            /// </summary>
            private static bool IsAllowed(Type type) {
                if (type.IsArray) {
                    return IsAllowed(type.GetElementType());
                }
                return typeof(Exception).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum ||
                    type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) || type == typeof(Guid) ||
                    type.FullName.StartsWith("System.Collections.ListDictionaryInternal");
            }
        }

        #endregion // Private methods
    }
}
