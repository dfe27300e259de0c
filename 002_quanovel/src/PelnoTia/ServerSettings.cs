using PelnoTia.Definitions;

namespace PelnoTia
{
    /// <summary>
    /// Where and how the library reaches its servers. ServerAddress and ServerPort point at the
    /// resolver; the default is this machine's loopback, and the start and the tests set the port
    /// of the servers they run. AppName and the limits go with every connect.
    /// </summary>
    public class ServerSettings
    {
        public enum QuanovelHostingOption
        {
            TestServer,
            SelfServer
        }

        public enum CustomAuthenticationType
        {
            None,
            WebServer_AppointClient,
            WebServer_AppointServer
        }

        public QuanovelHostingOption HostType = QuanovelHostingOption.SelfServer;
        public ConnectionProtocol HostProtocol = ConnectionProtocol.TCP;
        public string ServerAddress = "127.0.0.1";
        public ushort ServerPort = 19090;
        public string AppName = "quanovel";
        /// <summary>Milliseconds a connect may take.</summary>
        public uint ServerConnectWaitTime = 5000;
        /// <summary>Received payload bytes handled per frame and link.</summary>
        public uint ReceiveLimitBytesPerFrame = 65536;
        /// <summary>
        /// Bytes of reliable room traffic sent per frame, and the largest single request. A
        /// request's data must fit the relay's 1024-byte BinaryData.
        /// </summary>
        public int RpcSendLimitBytesPerFrame = 1024;
        /// <summary>The largest object stream request; one above RpcSendLimitBytesPerFrame is flushed alone.</summary>
        public int ObjectStreamSendLimitBytesPerFrame = 1024;
        public CustomAuthenticationType CustomAuthType = CustomAuthenticationType.None;
        public string CustomAuthServerAddress = string.Empty;
        public bool CustomAuth_IgnoreError = false;
    }

    /// <summary>The settings in use, under the name the link classes call.</summary>
    public static class QuanovelNetworkSettings
    {
        public static ServerSettings CurrentServerSettings = new ServerSettings();

        public static ServerSettings GetServerSettings()
        {
            return CurrentServerSettings;
        }
    }

    /// <summary>The same settings, under the name the client core calls.</summary>
    public static class NormerelNetworkSettings
    {
        public static ServerSettings NormerelServerSettings
        {
            get { return QuanovelNetworkSettings.CurrentServerSettings; }
        }
    }
}
