// Stand-in for the maker's SOLRINEX.ServiceModel.Dispatcher (its WCF service host framework), which no registry
// serves: the error-handling behaviour that the services name with [ErrorHandlerBehaviour(...)], the fault detail
// and converter contracts, and the service host that applies the behaviour (Mono reads no custom behaviour
// attributes on a service class by itself).
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace SOLRINEX.ServiceModel.Dispatcher
{
    /// <summary>The detail a fault carries to the caller.</summary>
    public interface IFaultDetail
    {
    }

    /// <summary>Turns an exception into the fault detail the caller receives.</summary>
    public interface IExceptionToFaultConverter
    {
        IFaultDetail ConvertExceptionToFaultDetail(Exception exception);
    }

    /// <summary>
    /// Every exception of the service reaches its caller as FaultException&lt;TDetail&gt;, the detail made by the
    /// ExceptionToFaultConverter type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ErrorHandlerBehaviourAttribute : Attribute, IServiceBehavior, IErrorHandler
    {
        public Type ExceptionToFaultConverter { get; set; }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcherBase dispatcher in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)dispatcher).ErrorHandlers.Add(this);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (error is FaultException)
            {
                return;
            }
            var converter = (IExceptionToFaultConverter)Activator.CreateInstance(ExceptionToFaultConverter);
            IFaultDetail detail = converter.ConvertExceptionToFaultDetail(error);
            var faultType = typeof(FaultException<>).MakeGenericType(detail.GetType());
            var exception = (FaultException)Activator.CreateInstance(faultType, detail, new FaultReason(error.Message));
            MessageFault messageFault = exception.CreateMessageFault();
            fault = Message.CreateMessage(version, messageFault, exception.Action ?? "http://schemas.solrinex.local/fault");
        }
    }

    /// <summary>
    /// A ServiceHost that applies the service class's ErrorHandlerBehaviour attribute and gives each call its own
    /// service instance (as .NET does over a sessionless binding; Mono keeps one unless told).
    /// </summary>
    public class SolrinexServiceHost : ServiceHost
    {
        public SolrinexServiceHost(Type serviceType, params Uri[] baseAddresses) : base(serviceType, baseAddresses)
        {
        }

        protected override void OnOpening()
        {
            var service = Description.Behaviors.Find<ServiceBehaviorAttribute>();
            if (service == null)
            {
                Description.Behaviors.Add(service = new ServiceBehaviorAttribute());
            }
            service.InstanceContextMode = InstanceContextMode.PerCall;
            foreach (ErrorHandlerBehaviourAttribute behaviour in Description.ServiceType.GetCustomAttributes(typeof(ErrorHandlerBehaviourAttribute), true))
            {
                if (!Description.Behaviors.Contains(typeof(ErrorHandlerBehaviourAttribute)))
                {
                    Description.Behaviors.Add(behaviour);
                }
            }
            base.OnOpening();
        }
    }
}
