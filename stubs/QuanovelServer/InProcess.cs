// Stand-in for the game's multiplayer servers: started inside another program (a test, the player).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace QuanovelServer
{
    /// <summary>
    /// Loads the named assemblies of a folder afresh, so that their static state is this context's
    /// own; everything else comes from the default context.
    /// </summary>
    public sealed class IsolatedLoadContext : AssemblyLoadContext
    {
        readonly string m_directory;
        readonly string[] m_names;

        public IsolatedLoadContext(string directory, params string[] names) : base("isolated " + string.Join(",", names))
        {
            m_directory = directory;
            m_names = names;
        }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(m_directory, name.Name + ".dll");
            return m_names.Contains(name.Name) && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }

    /// <summary>
    /// The servers running in this process. They get their own copy of the library, whose message
    /// classes keep static caches and pools made for one thread, so a client in the same process
    /// does not share them.
    /// </summary>
    public sealed class InProcessServer : IDisposable
    {
        readonly IDisposable m_server;

        InProcessServer(IDisposable server)
        {
            m_server = server;
            Func<string, int> port = name => (int)server.GetType().GetProperty(name).GetValue(server);
            ResolverPort = port("ResolverPort");
            ProxyPort = port("ProxyPort");
            RoomPort = port("RoomPort");
        }

        public int ResolverPort { get; private set; }
        public int ProxyPort { get; private set; }
        public int RoomPort { get; private set; }

        /// <summary>Starts the servers on host; a resolver port of 0 takes a free one.</summary>
        public static InProcessServer Start(string host = "127.0.0.1", int resolverPort = 0)
        {
            string location = typeof(Server).Assembly.Location;
            IsolatedLoadContext context = new IsolatedLoadContext(Path.GetDirectoryName(location), "QuanovelServer", "Quanovel", "Mrs", "UnityEngine");
            Type server = context.LoadFromAssemblyPath(location).GetType(typeof(Server).FullName);
            return new InProcessServer((IDisposable)Activator.CreateInstance(server, host, resolverPort, 0, 0));
        }

        public void Dispose()
        {
            m_server.Dispose();
        }
    }
}
