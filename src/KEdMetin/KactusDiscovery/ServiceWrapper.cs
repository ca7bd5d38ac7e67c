using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    // Canal de sesion hacia el servidor de aplicaciones.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String servidor, String puerto)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/KEdMetinWCF");
            ChannelFactory<T> fabrica = new ChannelFactory<T>(binding, direccion);
            Channel = fabrica.CreateChannel();
        }
    }
}
