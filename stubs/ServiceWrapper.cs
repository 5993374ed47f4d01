// Stand-in for KactusDiscovery.ServiceWrapper<T> of the maker's own library: a WCF channel to
// net.tcp://{valueA}:{valueB}/{typeof(T).Name}, valueA being the application server's host and
// valueB its port.
namespace KactusDiscovery {
    using System.ServiceModel;
    
    
    public class ServiceWrapper<T> {
        
        public T Channel { get; private set; }
        
        public ServiceWrapper(string valueA, string valueB) {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name));
            KnownTypesBehavior.Apply(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }
}
