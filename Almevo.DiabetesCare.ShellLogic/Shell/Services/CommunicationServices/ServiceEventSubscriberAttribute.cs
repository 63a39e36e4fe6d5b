using System;

namespace Almevo.DiabetesCare.Shell.Services.CommunicationServices
{
    /// <summary>
    /// Marks a method (object sender, ServiceMessageEventArgs e) as a handler of a service's messages of one type
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ServiceEventSubscriberAttribute : Attribute
    {
        public ServiceEventSubscriberAttribute(Type serviceType, Type messageType)
        {
            ServiceType = serviceType;
            MessageType = messageType;
        }

        public Type ServiceType { get; private set; }

        public Type MessageType { get; private set; }
    }
}
