// Stand-in for ServiceFactory of the product's "Framework" service library (the WCF client
// factory), which is not available. Only the members 009 uses: ServiceFactory(string clientName),
// T ResolveService<T>(), IDisposable.
// Clients are WCF channels made by ChannelFactory<T> from the application's configuration
// (system.serviceModel/client): the client name is the endpoint configuration name.
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Framework.Common.ClientServices
{
    public class ServiceFactory : IDisposable
    {
        private readonly string _endpointConfigurationName;
        private readonly List<ICommunicationObject> _opened = new List<ICommunicationObject>();

        public ServiceFactory(string clientName)
        {
            _endpointConfigurationName = clientName;
        }

        public T ResolveService<T>()
        {
            var channelFactory = new ChannelFactory<T>(_endpointConfigurationName);
            _opened.Add(channelFactory);
            T channel = channelFactory.CreateChannel();
            var communicationObject = channel as ICommunicationObject;
            if (communicationObject != null)
            {
                _opened.Add(communicationObject);
            }
            return channel;
        }

        public void Dispose()
        {
            // Channels first, then their factories; a faulted object can only be aborted.
            for (int i = _opened.Count - 1; i >= 0; i--)
            {
                ICommunicationObject item = _opened[i];
                try
                {
                    if (item.State == CommunicationState.Faulted) { item.Abort(); }
                    else { item.Close(); }
                }
                catch (CommunicationException) { item.Abort(); }
                catch (TimeoutException) { item.Abort(); }
            }
            _opened.Clear();
        }
    }
}
