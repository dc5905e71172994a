using System.ServiceModel;

namespace KactusDiscovery
{
    // Abre el canal WCF (net.tcp, con sesión) hacia el servidor de aplicaciones Kactus.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            var address = new EndpointAddress("net.tcp://" + host + ":" + port + "/KBpTipbeWCF");
            // Both the /KBpTipbeWCF path and SecurityMode.None have to match what the server
            // endpoint uses.
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}
