// Stand-in for the native transport "mrs" that the library calls as Mrs.*: a managed replacement
// over real TCP (System.Net.Sockets), with the framing and cipher of MrsRecordLink. Callbacks are
// queued by the socket threads and delivered only inside mrs_update, on the caller's (frame) thread.
// UDP and WebSocket connects fail.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Each mrs_connect adds a Connection to s_connections and starts a background thread (Run) that
/// connects, wraps the stream in MrsRecordLink and queues one event per record read. Enqueue drops
/// every event after the first disconnect or error, and drops all events once the connection is
/// closed. Callbacks must be set before the mrs_update that delivers their event, because an event
/// whose callback is still null is consumed without a call. Delivering the disconnect or error
/// removes the connection from s_connections, so later calls with its handle find nothing and do
/// nothing.
/// </summary>
public static class Mrs
{
    public const string MRS_VERSION_KEY = "mrs";

    public enum MrsConnectionType { NONE, TCP, UDP, WS, WSS }

    public enum MrsCipherType { NONE, ECDH }

    public enum MrsLogLevel { EMERG, ALERT, CRIT, ERR, WARNING, NOTICE, INFO, DEBUG }

    public enum MrsConnectionError
    {
        NO_ERROR,
        UNSUPPORTED_CONNECTION_TYPE,
        CONNECT_FAILED,
        CONNECT_TIMEOUT,
        READ_FAILED,
        WRITE_FAILED,
        INVALID_RECORD,
        KEEPALIVE_TIMEOUT,
        PEER_CONNECTION_HARD_LIMIT_OVER,
    }

    public delegate void MrsConnectCallback(IntPtr connection, IntPtr connectionData);
    public delegate void MrsDisconnectCallback(IntPtr connection, IntPtr connectionData);
    public delegate void MrsKeyExchangeCallback(IntPtr connection, IntPtr connectionData);
    public delegate void MrsErrorCallback(IntPtr connection, IntPtr connectionData, MrsConnectionError status);
    public delegate void MrsReadRecordCallback(IntPtr connection, IntPtr connectionData, uint seqnum, ushort options, ushort payloadType, IntPtr payload, uint payloadLen);

    enum EventKind { Connect, KeyExchange, Record, Disconnect, Error }

    sealed class Event
    {
        public EventKind kind;
        public MrsConnectionError error;
        public uint seqnum;
        public ushort options;
        public ushort payloadType;
        public byte[] payload;
    }

    sealed class Connection
    {
        public IntPtr handle;
        public TcpClient client;
        public MrsRecordLink link;
        public MrsConnectCallback onConnect;
        public MrsDisconnectCallback onDisconnect;
        public MrsErrorCallback onError;
        public MrsReadRecordCallback onRead;
        public MrsKeyExchangeCallback onKeyExchange;
        public uint readbufMaxSize = uint.MaxValue;
        public readonly Queue<Event> events = new Queue<Event>();
        /// <summary>A disconnect or error is queued or delivered: no other is queued after it.</summary>
        public bool ended;
        public bool closed;
    }

    static readonly ConcurrentDictionary<string, uint> s_versions = new ConcurrentDictionary<string, uint>();
    static readonly List<Connection> s_connections = new List<Connection>();
    static long s_nextHandle;
    static MrsConnectionError s_lastError;

    public static void mrs_set_version(string key, uint version)
    {
        s_versions[key] = version;
    }

    public static uint mrs_get_version(string key)
    {
        uint version;
        return s_versions.TryGetValue(key, out version) ? version : 0;
    }

    /// <summary>Versions are not exchanged over this transport.</summary>
    public static uint mrs_connection_get_remote_version(IntPtr connection, string key)
    {
        return 0;
    }

    public static bool mrs_initialize()
    {
        return true;
    }

    /// <summary>
    /// Delivers the queued callbacks, connection by connection, in order. A connection's read
    /// records stop for this call once their payloads pass its readbuf limit; callbacks queued while
    /// delivering (such as the disconnect of mrs_close) wait for the next call.
    /// </summary>
    public static void mrs_update()
    {
        Connection[] connections;
        lock (s_connections)
        {
            connections = s_connections.ToArray();
        }
        foreach (Connection conn in connections)
        {
            int pending;
            lock (conn.events)
            {
                pending = conn.events.Count;
            }
            ulong bytes = 0;
            for (; pending > 0 && bytes < conn.readbufMaxSize; pending--)
            {
                Event ev;
                lock (conn.events)
                {
                    if (conn.events.Count == 0)
                    {
                        break;
                    }
                    ev = conn.events.Dequeue();
                }
                if (ev.payload != null)
                {
                    bytes += (ulong)ev.payload.Length;
                }
                Deliver(conn, ev);
            }
        }
    }

    /// <summary>Closes every connection without callbacks.</summary>
    public static void mrs_finalize()
    {
        Connection[] connections;
        lock (s_connections)
        {
            connections = s_connections.ToArray();
            s_connections.Clear();
        }
        foreach (Connection conn in connections)
        {
            conn.closed = true;
            conn.client.Dispose();
        }
    }

    /// <summary>
    /// Starts a TCP connect and returns its handle at once; the connect or error callback follows
    /// from mrs_update. Zero when the connect cannot start.
    /// </summary>
    public static IntPtr mrs_connect(MrsConnectionType type, string host, ushort port, uint timeoutMsec)
    {
        if (type != MrsConnectionType.TCP)
        {
            s_lastError = MrsConnectionError.UNSUPPORTED_CONNECTION_TYPE;
            return IntPtr.Zero;
        }
        Connection conn = new Connection { handle = new IntPtr(Interlocked.Increment(ref s_nextHandle)), client = new TcpClient() };
        conn.client.NoDelay = true;
        lock (s_connections)
        {
            s_connections.Add(conn);
        }
        Thread thread = new Thread(() => Run(conn, host, port, timeoutMsec)) { IsBackground = true, Name = "mrs " + host + ":" + port };
        thread.Start();
        return conn.handle;
    }

    static void Run(Connection conn, string host, ushort port, uint timeoutMsec)
    {
        try
        {
            if (!conn.client.ConnectAsync(host, port).Wait(TimeSpan.FromMilliseconds(timeoutMsec)))
            {
                Enqueue(conn, new Event { kind = EventKind.Error, error = MrsConnectionError.CONNECT_TIMEOUT });
                conn.client.Dispose();
                return;
            }
            conn.link = new MrsRecordLink(conn.client.GetStream());
        }
        catch (Exception)
        {
            Enqueue(conn, new Event { kind = EventKind.Error, error = MrsConnectionError.CONNECT_FAILED });
            return;
        }
        Enqueue(conn, new Event { kind = EventKind.Connect });
        try
        {
            ushort options, payloadType;
            uint seqnum;
            byte[] payload;
            while (conn.link.Read(out options, out payloadType, out seqnum, out payload))
            {
                bool keyed = payloadType == MrsRecordLink.KEY_EXCHANGE;
                Enqueue(conn, new Event { kind = keyed ? EventKind.KeyExchange : EventKind.Record, seqnum = seqnum, options = options, payloadType = payloadType, payload = keyed ? null : payload });
            }
            Enqueue(conn, new Event { kind = EventKind.Disconnect });
        }
        catch (InvalidDataException)
        {
            Enqueue(conn, new Event { kind = EventKind.Error, error = MrsConnectionError.INVALID_RECORD });
        }
        catch (Exception)
        {
            Enqueue(conn, new Event { kind = EventKind.Error, error = MrsConnectionError.READ_FAILED });
        }
    }

    static void Enqueue(Connection conn, Event ev)
    {
        lock (conn.events)
        {
            if (conn.closed || conn.ended)
            {
                return;
            }
            if (ev.kind == EventKind.Disconnect || ev.kind == EventKind.Error)
            {
                conn.ended = true;
            }
            conn.events.Enqueue(ev);
        }
    }

    static void Deliver(Connection conn, Event ev)
    {
        if (ev.kind == EventKind.Disconnect || ev.kind == EventKind.Error)
        {
            lock (s_connections)
            {
                s_connections.Remove(conn);
            }
        }
        switch (ev.kind)
        {
            case EventKind.Connect:
                conn.onConnect?.Invoke(conn.handle, IntPtr.Zero);
                break;
            case EventKind.KeyExchange:
                conn.onKeyExchange?.Invoke(conn.handle, IntPtr.Zero);
                break;
            case EventKind.Disconnect:
                conn.onDisconnect?.Invoke(conn.handle, IntPtr.Zero);
                break;
            case EventKind.Error:
                conn.onError?.Invoke(conn.handle, IntPtr.Zero, ev.error);
                break;
            case EventKind.Record:
                GCHandle pin = GCHandle.Alloc(ev.payload, GCHandleType.Pinned);
                try
                {
                    IntPtr payload = ev.payload.Length == 0 ? IntPtr.Zero : pin.AddrOfPinnedObject();
                    conn.onRead?.Invoke(conn.handle, IntPtr.Zero, ev.seqnum, ev.options, ev.payloadType, payload, (uint)ev.payload.Length);
                }
                finally
                {
                    pin.Free();
                }
                break;
        }
    }

    static Connection Find(IntPtr handle)
    {
        lock (s_connections)
        {
            return s_connections.Find(c => c.handle == handle);
        }
    }

    static void With(IntPtr connection, Action<Connection> action)
    {
        Connection conn = Find(connection);
        if (conn != null)
        {
            action(conn);
        }
    }

    public static void mrs_set_connect_callback(IntPtr connection, MrsConnectCallback callback) { With(connection, c => c.onConnect = callback); }
    public static void mrs_set_disconnect_callback(IntPtr connection, MrsDisconnectCallback callback) { With(connection, c => c.onDisconnect = callback); }
    public static void mrs_set_error_callback(IntPtr connection, MrsErrorCallback callback) { With(connection, c => c.onError = callback); }
    public static void mrs_set_read_record_callback(IntPtr connection, MrsReadRecordCallback callback) { With(connection, c => c.onRead = callback); }

    /// <summary>At most this many payload bytes are delivered per mrs_update (at least one record).</summary>
    public static void mrs_connection_set_readbuf_max_size(IntPtr connection, uint size)
    {
        With(connection, c => c.readbufMaxSize = size);
    }

    /// <summary>The cipher comes from the key exchange; this is only a token.</summary>
    public static IntPtr mrs_cipher_create(MrsCipherType type)
    {
        return new IntPtr(Interlocked.Increment(ref s_nextHandle));
    }

    public static void mrs_set_cipher(IntPtr connection, IntPtr cipher)
    {
    }

    /// <summary>Sends this side's public key; the callback follows the peer's answer.</summary>
    public static bool mrs_key_exchange(IntPtr connection, MrsKeyExchangeCallback callback)
    {
        Connection conn = Find(connection);
        if (conn == null || conn.link == null)
        {
            return false;
        }
        conn.onKeyExchange = callback;
        return Send(conn, () => conn.link.SendKeyExchange());
    }

    /// <summary>Sends one record. A zero or closed handle is ignored.</summary>
    public static void mrs_write_record(IntPtr connection, ushort options, ushort payloadType, byte[] data, uint dataLen)
    {
        Connection conn = Find(connection);
        if (conn == null || conn.link == null || conn.closed)
        {
            return;
        }
        Send(conn, () => conn.link.Write(options, payloadType, data, (int)dataLen));
    }

    static bool Send(Connection conn, Action write)
    {
        try
        {
            write();
            return true;
        }
        catch (Exception)
        {
            Enqueue(conn, new Event { kind = EventKind.Error, error = MrsConnectionError.WRITE_FAILED });
            return false;
        }
    }

    /// <summary>
    /// Closes the connection. Records not delivered yet are dropped, and one disconnect callback
    /// follows from mrs_update unless a disconnect or error was already queued or delivered.
    /// </summary>
    public static void mrs_close(IntPtr connection)
    {
        Connection conn = Find(connection);
        if (conn == null || conn.closed)
        {
            return;
        }
        lock (conn.events)
        {
            Event end = null;
            foreach (Event ev in conn.events)
            {
                if (ev.kind == EventKind.Disconnect || ev.kind == EventKind.Error)
                {
                    end = ev;
                }
            }
            conn.events.Clear();
            conn.events.Enqueue(end ?? new Event { kind = EventKind.Disconnect });
            conn.ended = true;
            conn.closed = true;
        }
        conn.client.Dispose();
    }

    public static MrsConnectionError mrs_get_last_error()
    {
        return s_lastError;
    }

    /// <summary>An id of the error's text, which ToString resolves.</summary>
    public static IntPtr mrs_get_connection_error_string(MrsConnectionError error)
    {
        return new IntPtr((int)error + 1);
    }

    public static string ToString(IntPtr text)
    {
        return ((MrsConnectionError)((int)text - 1)).ToString();
    }

    /// <summary>Copies a record payload during its read callback.</summary>
    public static byte[] ToBytes(IntPtr payload, uint len)
    {
        byte[] bytes = new byte[len];
        if (len > 0)
        {
            Marshal.Copy(payload, bytes, 0, (int)len);
        }
        return bytes;
    }

    public static void mrs_output_log(MrsLogLevel level, string text)
    {
        Console.WriteLine("[mrs " + level + "] " + text);
    }

    public static void MRS_LOG_EMERG(string text) { mrs_output_log(MrsLogLevel.EMERG, text); }
    public static void MRS_LOG_ALERT(string text) { mrs_output_log(MrsLogLevel.ALERT, text); }
    public static void MRS_LOG_CRIT(string text) { mrs_output_log(MrsLogLevel.CRIT, text); }
    public static void MRS_LOG_ERR(string text) { mrs_output_log(MrsLogLevel.ERR, text); }
    public static void MRS_LOG_WARNING(string text) { mrs_output_log(MrsLogLevel.WARNING, text); }
    public static void MRS_LOG_NOTICE(string text) { mrs_output_log(MrsLogLevel.NOTICE, text); }
    public static void MRS_LOG_INFO(string text) { mrs_output_log(MrsLogLevel.INFO, text); }
    public static void MRS_LOG_DEBUG(string text) { mrs_output_log(MrsLogLevel.DEBUG, text); }

    public static void MRS_LOG_DEBUG(string format, params object[] args)
    {
        mrs_output_log(MrsLogLevel.DEBUG, string.Format(format, args));
    }
}
