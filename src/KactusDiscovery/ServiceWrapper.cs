using System.ServiceModel;

namespace KactusDiscovery
{
    //Canal WCF hacia el servicio del servidor (host:puerto), cifrado y autenticado con las credenciales de Windows
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            Channel = new ChannelFactory<T>(new NetTcpBinding(), new EndpointAddress("net.tcp://" + servidor + "/" + servicio)).CreateChannel();
        }
    }
}
