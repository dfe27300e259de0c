// Stand-in for the game's multiplayer servers: the proxy and master role (see Server.cs).
using System.Collections.Generic;
using System.Linq;
using quanovel.STREAM;

namespace QuanovelServer
{
    public sealed partial class Server
    {
        void OnProxy(Peer peer, ushort payloadType, mrs.Buffer request)
        {
            switch (payloadType)
            {
                case 2004:
                {
                    ProxyCheckRequest check = new ProxyCheckRequest();
                    if (!check.Unpack(ref request)) return;
                    peer.proxyUid = ++m_nextUid;
                    ProxyCheckResponse response = new ProxyCheckResponse { clientUid = peer.proxyUid };
                    Send(peer, response.payloadType, response.Pack);
                    break;
                }
                case 2006:
                {
                    MasterCheckRequest check = new MasterCheckRequest();
                    if (!check.Unpack(ref request)) return;
                    // The master uid is tied to the proxy uid through this connection, not through
                    // the request's clientUid.
                    peer.masterUid = (uint)++m_nextUid;
                    peer.name = check.clientName.text;
                    MasterCheckResponse response = new MasterCheckResponse { clientUid = peer.masterUid };
                    if (check.isUpdateLobbyInfo != 0)
                    {
                        response.lobbyInfo = Lobbies().ToArray();
                        response.lobbyInfoLen = (ushort)response.lobbyInfo.Length;
                    }
                    Send(peer, response.payloadType, response.Pack);
                    break;
                }
                case 2008:
                {
                    MasterLobbyForceJoinRequest join = new MasterLobbyForceJoinRequest();
                    if (!join.Unpack(ref request)) return;
                    peer.inLobby = true;
                    peer.lobbyName = join.lobbyInfo.lobbyName.text;
                    peer.lobbyKind = join.lobbyInfo.lobbyKind;
                    MasterLobbyForceJoinResponse response = new MasterLobbyForceJoinResponse();
                    response.roomInfo = RoomList(peer);
                    response.roomInfoLen = (ushort)response.roomInfo.Length;
                    Send(peer, response.payloadType, response.Pack);
                    break;
                }
                case 2010:
                    peer.inLobby = false;
                    break;
                case 2013:
                case 2015:
                {
                    MasterRoomCreateRequest create = new MasterRoomCreateRequest();
                    if (!create.Unpack(ref request)) return;
                    Room room;
                    m_rooms.TryGetValue(create.roomInfo.name.text, out room);
                    int result = 0;
                    if (peer.member != null || (room != null && payloadType == 2013))
                    {
                        result = peer.member != null ? MasterMismatchedRoom : MasterAlreadyCreatedRoom;
                    }
                    else if (room == null)
                    {
                        room = CreateRoom(peer, create.roomInfo, create.lobbyInfo);
                    }
                    else if (!CanJoin(room))
                    {
                        result = MasterMismatchedRoom;
                    }
                    if (result == 0)
                    {
                        AddMember(peer, room, create.roomInfo.playerParameters.Take(create.roomInfo.playerParametersLen));
                    }
                    if (payloadType == 2013)
                    {
                        MasterRoomCreateResponse response = new MasterRoomCreateResponse { result = result, roomAddressInfo = RoomAddress(), roomUid = result == 0 ? room.roomId : 0 };
                        Send(peer, response.payloadType, response.Pack);
                    }
                    else
                    {
                        MasterRoomForceJoinResponse response = new MasterRoomForceJoinResponse { result = result, roomAddressInfo = RoomAddress(), roomUid = result == 0 ? room.roomId : 0 };
                        Send(peer, response.payloadType, response.Pack);
                    }
                    break;
                }
                case 2017:
                {
                    MasterRoomJoinRequest join = new MasterRoomJoinRequest();
                    if (!join.Unpack(ref request)) return;
                    Room room;
                    m_rooms.TryGetValue(join.roomName.text, out room);
                    int result = peer.member == null && room != null && CanJoin(room) ? 0 : MasterMismatchedRoom;
                    if (result == 0)
                    {
                        AddMember(peer, room, join.playerParameters.Take(join.playerParametersLen));
                    }
                    MasterRoomJoinResponse response = new MasterRoomJoinResponse { result = result, roomAddressInfo = RoomAddress(), roomUid = result == 0 ? room.roomId : 0 };
                    Send(peer, response.payloadType, response.Pack);
                    break;
                }
                case 2019:
                {
                    MasterRoomRandomJoinRequest join = new MasterRoomRandomJoinRequest();
                    if (!join.Unpack(ref request)) return;
                    List<Param> wanted = join.roomParameters.Take(join.roomParametersLen).Select(ToParam).ToList();
                    Room room = peer.member != null ? null : m_rooms.Values.FirstOrDefault(r =>
                        r.visible && CanJoin(r)
                        && r.lobbyName == join.lobbyInfo.lobbyName.text && r.lobbyKind == join.lobbyInfo.lobbyKind
                        && (join.maxPlayers == 0 || r.maxPlayers == join.maxPlayers)
                        && wanted.All(w => r.parameters.Any(p => p.key == w.key && p.type == w.type && p.data.SequenceEqual(w.data))));
                    MasterRoomRandomJoinResponse response = new MasterRoomRandomJoinResponse { result = room == null ? MasterMismatchedRoom : 0, roomAddressInfo = RoomAddress() };
                    if (room == null)
                    {
                        response.msg = new Text("no open room matches");
                    }
                    else
                    {
                        AddMember(peer, room, join.playerParameters.Take(join.playerParametersLen));
                        response.roomUid = room.roomId;
                    }
                    Send(peer, response.payloadType, response.Pack);
                    break;
                }
                case 2021:
                {
                    MasterRoomLeaveResponse response = new MasterRoomLeaveResponse { result = peer.member == null ? MasterMismatchedRoom : 0 };
                    if (peer.member != null)
                    {
                        RemoveMember(peer.member);
                    }
                    response.roomInfo = RoomList(peer);
                    response.roomInfoLen = (ushort)response.roomInfo.Length;
                    Send(peer, response.payloadType, response.Pack);
                    break;
                }
                case 2041:
                {
                    MasterUpdatePlayerNameRequest update = new MasterUpdatePlayerNameRequest();
                    if (!update.Unpack(ref request)) return;
                    peer.name = update.playerName.text;
                    MasterUpdatePlayerNameResponse response = new MasterUpdatePlayerNameResponse(peer.member == null ? 0 : peer.member.id, ref update.playerName);
                    foreach (Peer target in peer.member == null ? new[] { peer } : peer.member.room.members.Select(m => m.proxy))
                    {
                        Send(target, response.payloadType, response.Pack);
                    }
                    break;
                }
                default:
                    if (peer.member != null)
                    {
                        OnRoomUpdate(peer.member, payloadType, request);
                    }
                    break;
            }
        }

        /// <summary>Room and player parameter updates: applied, then answered to every member, the sender included.</summary>
        void OnRoomUpdate(Member member, ushort payloadType, mrs.Buffer request)
        {
            Room room = member.room;
            PackFn answer;
            ushort answerType = (ushort)(payloadType + 1);
            switch (payloadType)
            {
                case 2023:
                {
                    MasterRoomUpdateMaxPlayersRequest update = new MasterRoomUpdateMaxPlayersRequest();
                    if (!update.Unpack(ref request)) return;
                    room.maxPlayers = update.maxPlayers;
                    answer = new MasterRoomUpdateMaxPlayersResponse { maxPlayers = room.maxPlayers }.Pack;
                    break;
                }
                case 2025:
                {
                    MasterRoomUpdateIsVisibleRequest update = new MasterRoomUpdateIsVisibleRequest();
                    if (!update.Unpack(ref request)) return;
                    room.visible = update.isVisible != 0;
                    answer = new MasterRoomUpdateIsVisibleResponse { isVisible = update.isVisible }.Pack;
                    break;
                }
                case 2027:
                {
                    MasterRoomUpdateIsOpenRequest update = new MasterRoomUpdateIsOpenRequest();
                    if (!update.Unpack(ref request)) return;
                    room.open = update.isOpen != 0;
                    answer = new MasterRoomUpdateIsOpenResponse { isOpen = update.isOpen }.Pack;
                    break;
                }
                case 2029:
                {
                    MasterRoomUpdateRoomParametersRequest update = new MasterRoomUpdateRoomParametersRequest();
                    if (!update.Unpack(ref request) || !Merge(room.parameters, update.roomParameters.Take(update.roomParametersLen), 15)) return;
                    answer = new MasterRoomUpdateRoomParametersResponse { roomParameters = update.roomParameters, roomParametersLen = update.roomParametersLen }.Pack;
                    break;
                }
                case 2031:
                {
                    MasterRoomUpdateLobbyParametersRequest update = new MasterRoomUpdateLobbyParametersRequest();
                    if (!update.Unpack(ref request)) return;
                    room.lobbyParameters = update.lobbyParameters.Take(update.lobbyParametersLen).Select(t => t.text).ToList();
                    answer = new MasterRoomUpdateLobbyParametersResponse { lobbyParameters = update.lobbyParameters, lobbyParametersLen = update.lobbyParametersLen }.Pack;
                    break;
                }
                case 2039:
                {
                    MasterRoomUpdatePlayerParametersRequest update = new MasterRoomUpdatePlayerParametersRequest();
                    if (!update.Unpack(ref request) || !Merge(member.parameters, update.playerParameters.Take(update.playerParametersLen), 10)) return;
                    KeyValue[] changed = update.playerParameters;
                    ushort changedLen = update.playerParametersLen;
                    answer = new MasterRoomUpdatePlayerParametersResponse(member.id, ref changed, ref changedLen).Pack;
                    break;
                }
                default:
                    return;
            }
            foreach (Member other in room.members)
            {
                Send(other.proxy, answerType, answer);
            }
            NotifyLobby(room, false);
        }

        static bool CanJoin(Room room)
        {
            return room.open && (room.maxPlayers == 0 || room.members.Count < room.maxPlayers);
        }

        Room CreateRoom(Peer peer, CreateRoomInfo info, CreateLobbyInfo lobby)
        {
            Room room = new Room
            {
                name = info.name.text,
                maxPlayers = info.maxPlayers,
                visible = info.isVisible != 0,
                open = info.isOpen != 0,
                roomId = ++m_nextUid,
                lobbyName = lobby.lobbyName.text,
                lobbyKind = lobby.lobbyKind,
            };
            Merge(room.parameters, info.roomParameters.Take(info.roomParametersLen), 15);
            room.lobbyParameters = info.lobbyParameters.Take(info.lobbyParametersLen).Select(t => t.text).ToList();
            m_rooms[room.name] = room;
            return room;
        }

        /// <summary>Reserves a place; the member shows in the room once it logs in at the relay.</summary>
        void AddMember(Peer peer, Room room, IEnumerable<KeyValue> parameters)
        {
            Member member = new Member { id = room.nextPlayerId++, room = room, proxy = peer };
            Merge(member.parameters, parameters, 10);
            room.members.Add(member);
            if (room.hostId == 0)
            {
                room.hostId = member.id;
            }
            peer.member = member;
            NotifyLobby(room, false);
        }

        AddressInfo RoomAddress()
        {
            return new AddressInfo { address = new Text(m_host), port = (ushort)RoomPort };
        }

        SummaryRoomInfo[] RoomList(Peer peer)
        {
            return m_rooms.Values.Where(r => r.visible && r.lobbyName == peer.lobbyName && r.lobbyKind == peer.lobbyKind).Select(ToSummary).ToArray();
        }

        IEnumerable<SummaryLobbyInfo> Lobbies()
        {
            List<Peer> clients = m_peers.Where(p => p.role == Role.Proxy && p.inLobby).ToList();
            return clients.Select(p => (p.lobbyName, p.lobbyKind)).Concat(m_rooms.Values.Select(r => (r.lobbyName, r.lobbyKind))).Distinct().Select(l => new SummaryLobbyInfo
            {
                lobbyName = new Text(l.Item1),
                lobbyKind = l.Item2,
                roomCount = m_rooms.Values.Count(r => r.lobbyName == l.Item1 && r.lobbyKind == l.Item2),
                playerCount = clients.Count(p => p.lobbyName == l.Item1 && p.lobbyKind == l.Item2),
            });
        }
    }
}
