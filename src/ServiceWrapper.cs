using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a sessionful channel of contract T to the application server at
    /// net.tcp://{valueA}:{valueB}/{T's name}, over a NetTcpBinding with no security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Channel to the service; it is neither closed nor reused here.
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// valueA is the application server's host name or address, valueB its TCP port.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            EndpointAddress address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", valueA, valueB, typeof(T).Name));
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address);
            Channel = factory.CreateChannel();
        }
    }
}
