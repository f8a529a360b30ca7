using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Crea el canal de sesión WCF hacia un servicio de un servidor
    /// (net.tcp://servidor/servicio).
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + servidor + "/" + servicio));
            Channel = factory.CreateChannel();
        }
    }
}
