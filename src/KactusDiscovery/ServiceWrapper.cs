using System.ServiceModel;

namespace KactusDiscovery
{
    //Canal WCF hacia el servicio valueB del servidor valueA (host:puerto), cifrado y autenticado con las credenciales de Windows
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + valueA + "/" + valueB)).CreateChannel();
        }
    }
}
