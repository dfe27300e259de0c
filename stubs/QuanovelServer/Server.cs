// Stand-in for the game's multiplayer servers: the resolver, the proxy in front of the master
// (lobbies, matchmaking, the room directory) and the room relay, each on its own loopback port,
// speaking the library's quanovel.STREAM messages over MrsRecordLink. Every answer is computed from
// the requests; lobbies, rooms, members, parameters and hosts live in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using quanovel.STREAM;

namespace QuanovelServer
{
    public sealed partial class Server : IDisposable
    {
        const int MasterMismatchedRoom = (int)ERRORCODE_ID.RESULT_FAILURE_MASTER_MISMATCHED_ROOM;
        const int MasterAlreadyCreatedRoom = (int)ERRORCODE_ID.RESULT_FAILURE_MASTER_ALREADY_CREATED_ROOM;

        delegate bool PackFn(ref mrs.Buffer buffer);

        enum Role { Resolver, Proxy, Room }

        sealed class Param
        {
            public string key;
            public byte type;
            public byte[] data;
        }

        /// <summary>One accepted connection; the proxy fields are those of a client of the master.</summary>
        sealed class Peer
        {
            public Role role;
            public TcpClient tcp;
            public MrsRecordLink link;
            public ulong proxyUid;
            public uint masterUid;
            public string name = string.Empty;
            public bool inLobby;
            public string lobbyName = string.Empty;
            public byte lobbyKind;
            public Member member;
        }

        sealed class Member
        {
            public int id;
            public Room room;
            public Peer proxy;
            public Peer relay;
            public List<Param> parameters = new List<Param>();
        }

        sealed class Room
        {
            public string name;
            public byte maxPlayers;
            public bool visible;
            public bool open;
            public int hostId;
            public ulong roomId;
            public string lobbyName;
            public byte lobbyKind;
            public int nextPlayerId = 1;
            public List<Param> parameters = new List<Param>();
            public List<string> lobbyParameters = new List<string>();
            public List<Member> members = new List<Member>();

            public IEnumerable<Member> LoggedIn { get { return members.Where(m => m.relay != null); } }
        }

        readonly string m_host;
        readonly TcpListener[] m_listeners;
        readonly object m_gate = new object();
        readonly List<Peer> m_peers = new List<Peer>();
        readonly Dictionary<string, Room> m_rooms = new Dictionary<string, Room>();
        ulong m_nextUid;
        bool m_disposed;

        /// <summary>Listens on host; a port of 0 takes a free one. The resolver hands out the proxy's port, the master the relay's.</summary>
        public Server(string host, int resolverPort, int proxyPort = 0, int roomPort = 0)
        {
            m_host = host;
            IPAddress address = IPAddress.Parse(host);
            m_listeners = new[] { new TcpListener(address, resolverPort), new TcpListener(address, proxyPort), new TcpListener(address, roomPort) };
            for (int i = 0; i < m_listeners.Length; i++)
            {
                m_listeners[i].Start();
                Role role = (Role)i;
                TcpListener listener = m_listeners[i];
                new Thread(() => Accept(listener, role)) { IsBackground = true, Name = "quanovel " + role }.Start();
            }
        }

        public int ResolverPort { get { return Port(Role.Resolver); } }
        public int ProxyPort { get { return Port(Role.Proxy); } }
        public int RoomPort { get { return Port(Role.Room); } }

        int Port(Role role)
        {
            return ((IPEndPoint)m_listeners[(int)role].LocalEndpoint).Port;
        }

        public void Dispose()
        {
            lock (m_gate)
            {
                m_disposed = true;
                foreach (TcpListener listener in m_listeners)
                {
                    listener.Stop();
                }
                foreach (Peer peer in m_peers.ToArray())
                {
                    peer.tcp.Dispose();
                }
            }
        }

        void Accept(TcpListener listener, Role role)
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                tcp.NoDelay = true;
                Peer peer = new Peer { role = role, tcp = tcp, link = new MrsRecordLink(tcp.GetStream()) };
                lock (m_gate)
                {
                    if (m_disposed)
                    {
                        tcp.Dispose();
                        return;
                    }
                    m_peers.Add(peer);
                }
                new Thread(() => Serve(peer)) { IsBackground = true, Name = "quanovel " + role + " peer" }.Start();
            }
        }

        void Serve(Peer peer)
        {
            try
            {
                ushort options, payloadType;
                uint seqnum;
                byte[] payload;
                while (peer.link.Read(out options, out payloadType, out seqnum, out payload))
                {
                    lock (m_gate)
                    {
                        mrs.Buffer request = new mrs.Buffer(payload);
                        switch (peer.role)
                        {
                            case Role.Resolver: OnResolver(peer, payloadType, request); break;
                            case Role.Proxy: OnProxy(peer, payloadType, request); break;
                            case Role.Room: OnRoom(peer, payloadType, request); break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!m_disposed && !(e is System.IO.IOException))
                {
                    Console.WriteLine("[quanovel server] " + peer.role + ": " + (e is System.IO.InvalidDataException ? e.Message : e.ToString()));
                }
            }
            lock (m_gate)
            {
                m_peers.Remove(peer);
                OnDropped(peer);
            }
            peer.tcp.Dispose();
        }

        /// <summary>Sends one reliable, encrypted record; a peer that is gone is skipped.</summary>
        static void Send(Peer peer, ushort payloadType, PackFn pack)
        {
            if (peer == null)
            {
                return;
            }
            mrs.Buffer buffer = new mrs.Buffer(0);
            if (!pack(ref buffer))
            {
                Console.WriteLine("[quanovel server] cannot pack payload type " + payloadType);
                return;
            }
            try
            {
                peer.link.Write(1, payloadType, buffer.GetDataRaw(), (int)buffer.GetDataLen());
            }
            catch (Exception)
            {
                peer.tcp.Dispose();
            }
        }

        void OnResolver(Peer peer, ushort payloadType, mrs.Buffer request)
        {
            ResolverResolveAddressRequest resolve = new ResolverResolveAddressRequest();
            if (payloadType != resolve.payloadType || !resolve.Unpack(ref request))
            {
                return;
            }
            ResolverResolveAddressResponse response = new ResolverResolveAddressResponse();
            response.result = resolve.connectType == (ushort)PROTOCOL_ID.PROTOCOL_TCP ? 0 : (int)ERRORCODE_ID.RESULT_FAILURE_RESOLVER_QUANOVEL_PROXY_NOT_FOUND;
            response.proxyAddressInfo = new AddressInfo { address = new Text(m_host), port = (ushort)ProxyPort };
            Send(peer, response.payloadType, response.Pack);
        }

        void OnDropped(Peer peer)
        {
            Member member = peer.member;
            if (member == null)
            {
                return;
            }
            if (peer.role == Role.Proxy || member.proxy == null)
            {
                RemoveMember(member);
            }
            else if (member.relay == peer)
            {
                member.relay = null;
                RemoveMember(member);
            }
        }

        /// <summary>
        /// Takes a member out of its room: a new host (the lowest id) when the host goes, a left
        /// notice to the members still in, and the room closed when it is empty.
        /// </summary>
        void RemoveMember(Member member)
        {
            Room room = member.room;
            if (room == null || !room.members.Remove(member))
            {
                return;
            }
            member.room = null;
            if (member.proxy != null)
            {
                member.proxy.member = null;
            }
            if (member.relay != null)
            {
                member.relay.member = null;
            }
            if (room.hostId == member.id)
            {
                Member next = room.LoggedIn.OrderBy(m => m.id).FirstOrDefault() ?? room.members.OrderBy(m => m.id).FirstOrDefault();
                room.hostId = next == null ? 0 : next.id;
            }
            if (room.members.Count == 0)
            {
                m_rooms.Remove(room.name);
                NotifyLobby(room, true);
                return;
            }
            RoomLeftPlayerResponse left = new RoomLeftPlayerResponse { roomInfo = ToRoomInfo(room), playerInfo = ToPlayerInfo(member) };
            foreach (Member other in room.LoggedIn)
            {
                Send(other.relay, left.payloadType, left.Pack);
            }
            NotifyLobby(room, false);
        }

        /// <summary>Tells the peers in the room's lobby how the room stands now.</summary>
        void NotifyLobby(Room room, bool removed)
        {
            MasterRoomUpdateResponse update = new MasterRoomUpdateResponse { roomInfo = ToSummary(room), isRemove = (byte)(removed || !room.visible ? 1 : 0) };
            foreach (Peer peer in m_peers.Where(p => p.role == Role.Proxy && p.inLobby && p.lobbyName == room.lobbyName && p.lobbyKind == room.lobbyKind))
            {
                Send(peer, update.payloadType, update.Pack);
            }
        }

        static Param ToParam(KeyValue entry)
        {
            return new Param { key = entry.key.text, type = entry.value.type, data = entry.value.data.data };
        }

        static KeyValue ToKeyValue(Param param)
        {
            Text key = new Text(param.key);
            byte type = param.type;
            Binary data = new Binary(param.data);
            Union value = new Union(ref type, ref data);
            return new KeyValue(ref key, ref value);
        }

        /// <summary>Sets each given entry; a null value removes its key. Returns false past the limit.</summary>
        static bool Merge(List<Param> target, IEnumerable<KeyValue> entries, int limit)
        {
            List<Param> merged = new List<Param>(target);
            foreach (KeyValue entry in entries)
            {
                merged.RemoveAll(p => p.key == entry.key.text);
                if (entry.value.type != (byte)UNIONTYPE.UNIONTYPE_NULL)
                {
                    merged.Add(ToParam(entry));
                }
            }
            if (merged.Count > limit)
            {
                return false;
            }
            target.Clear();
            target.AddRange(merged);
            return true;
        }

        static PlayerInfo ToPlayerInfo(Member member)
        {
            PlayerInfo info = new PlayerInfo { id = member.id, name = new Text(member.proxy == null ? string.Empty : member.proxy.name) };
            info.parametersLen = (ushort)member.parameters.Count;
            info.parameters = member.parameters.Select(ToKeyValue).ToArray();
            return info;
        }

        static RoomInfo ToRoomInfo(Room room)
        {
            RoomInfo info = new RoomInfo { name = new Text(room.name), maxPlayers = room.maxPlayers, isVisible = (byte)(room.visible ? 1 : 0), isOpen = (byte)(room.open ? 1 : 0), hostId = room.hostId };
            info.players = room.LoggedIn.Select(ToPlayerInfo).ToArray();
            info.playersLen = (ushort)info.players.Length;
            info.roomParameters = room.parameters.Select(ToKeyValue).ToArray();
            info.roomParametersLen = (ushort)info.roomParameters.Length;
            info.lobbyParameters = room.lobbyParameters.Select(p => new Text(p)).ToArray();
            info.lobbyParametersLen = (ushort)info.lobbyParameters.Length;
            return info;
        }

        static SummaryRoomInfo ToSummary(Room room)
        {
            SummaryRoomInfo info = new SummaryRoomInfo { name = new Text(room.name), maxPlayers = room.maxPlayers, isVisible = (byte)(room.visible ? 1 : 0), isOpen = (byte)(room.open ? 1 : 0), hostId = room.hostId };
            info.players = room.members.Select(m => new SummaryPlayerInfo { id = m.id, name = new Text(m.proxy == null ? string.Empty : m.proxy.name) }).ToArray();
            info.playersLen = (ushort)info.players.Length;
            info.roomParameters = room.parameters.Select(ToKeyValue).ToArray();
            info.roomParametersLen = (ushort)info.roomParameters.Length;
            return info;
        }
    }
}
