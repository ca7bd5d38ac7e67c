using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    // Canal de sesion hacia el servidor de aplicaciones: valueA es el servidor y valueB el puerto.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String valueA, String valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/KEdMetinWCF");
            ChannelFactory<T> fabrica = new ChannelFactory<T>(binding, direccion);
            Channel = fabrica.CreateChannel();
        }
    }
}
