/*
 * Gives each WCF operation its own BoardContext. BoardSilverlightOperationContextAttribute,
 * applied as a service behavior, registers itself as a message inspector on every endpoint. After
 * each request arrives it adds a new BoardSilverlightOperationContext extension to the current
 * OperationContext, whose Attach callback creates the context with BoardContext.CreateNew. Before
 * the reply is sent it removes that extension, and the Detach callback clears the context. Service
 * code reads it through BoardSilverlightOperationContext.Current while the call runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace BoardSharedStructures {
    public class BoardSilverlightOperationContext : IExtension<OperationContext> {

        public global::BoardBaseClasses.BoardContext CurrentBoardContext { get; set; }

        /// <summary>
        /// Returns null outside a WCF operation, and also when no extension was added for the
        /// current one.
        /// </summary>
        public static BoardSilverlightOperationContext Current {
            get {
                if (OperationContext.Current == null) return null;
                return OperationContext.Current.Extensions.Find<BoardSilverlightOperationContext>();
            }
        }

        /// <summary>
        /// Needs an active OperationContext; adding the extension is what triggers Attach and so
        /// creates the BoardContext.
        /// </summary>
        public static void AddToOperationContext() {
            OperationContext.Current.Extensions.Add(new BoardSilverlightOperationContext());
        }

        /// <summary>
        /// Removes whatever Current finds, which triggers Detach and sets CurrentBoardContext to
        /// null.
        /// </summary>
        public static void RemoveFromOperationContext() {
            OperationContext.Current.Extensions.Remove(Current);
        }

        public void Attach(OperationContext owner) {
            CurrentBoardContext = global::BoardBaseClasses.BoardContext.CreateNew();
        }

        public void Detach(OperationContext owner) {
            CurrentBoardContext = null;
        }
    }

    public class BoardSilverlightOperationContextAttribute : Attribute, IServiceBehavior,
        IDispatchMessageInspector {
        #region IDispatchMessageInspector Members

        /// <summary>
        /// Logs before adding the extension, so the logged Current is normally null; returning null
        /// hands null to BeforeSendReply as correlationState, which it ignores.
        /// </summary>
        public object AfterReceiveRequest(ref Message request, 
                                          IClientChannel channel,
                                          InstanceContext instanceContext) {
            Console.WriteLine("ApplicationRequestContextAttribute.AfterReceiveRequest(): {0}", BoardSilverlightOperationContext.Current);
            BoardSilverlightOperationContext.AddToOperationContext();
            return null;
        }

        /// <summary>
        /// Logs the extension while it still exists, then removes it so the context does not
        /// outlive the request.
        /// </summary>
        public void BeforeSendReply(ref Message reply, object correlationState) {
            Console.WriteLine("ApplicationRequestContextAttribute.BeforeSendReply(): {0}", BoardSilverlightOperationContext.Current);
            BoardSilverlightOperationContext.RemoveFromOperationContext();
        }

        #endregion

        #region IServiceBehavior Members

        public void AddBindingParameters(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters) {
            // no implementation
        }

        /// <summary>
        /// Runs when the host opens and adds this one attribute instance to every endpoint's
        /// inspector list, so a single instance serves all requests; it keeps no per-request state
        /// of its own.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase) {
            foreach (ChannelDispatcher dispatcher in serviceHostBase.ChannelDispatchers) {
                foreach (EndpointDispatcher epDispatcher in dispatcher.Endpoints) {
                    epDispatcher.DispatchRuntime.MessageInspectors.Add(this);
                }
            }
        }

        public void Validate(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase) {
            //no implementation
        }

        #endregion
    }


}
