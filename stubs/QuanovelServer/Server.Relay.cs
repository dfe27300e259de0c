// Stand-in for the game's multiplayer servers: the room relay role (see Server.cs).
using System.Collections.Generic;
using System.Linq;
using quanovel.STREAM;

namespace QuanovelServer
{
    public sealed partial class Server
    {
        readonly RoomRPCRequest m_rpc = new RoomRPCRequest();
        readonly RoomRPCBufferRequest m_rpcBuffer = new RoomRPCBufferRequest();

        void OnRoom(Peer peer, ushort payloadType, mrs.Buffer request)
        {
            switch (payloadType)
            {
                case 4004:
                {
                    RoomLoginPlayerRequest login = new RoomLoginPlayerRequest();
                    if (!login.Unpack(ref request)) return;
                    Peer client = m_peers.FirstOrDefault(p => p.role == Role.Proxy && p.proxyUid == login.clientUidForProxyServer && p.masterUid == login.clientUidForMasterServer);
                    Member member = client == null ? null : client.member;
                    RoomLoginPlayerResponse response = new RoomLoginPlayerResponse();
                    if (member == null || member.relay != null)
                    {
                        response.result = (int)ERRORCODE_ID.RESULT_FAILURE_ROOM;
                        Send(peer, response.payloadType, response.Pack);
                        return;
                    }
                    member.relay = peer;
                    peer.member = member;
                    Room room = member.room;
                    response.roomId = room.roomId;
                    response.roomInfo = ToRoomInfo(room);
                    response.playerId = member.id;
                    Send(peer, response.payloadType, response.Pack);
                    RoomJoinedPlayerResponse joined = new RoomJoinedPlayerResponse { roomInfo = response.roomInfo, playerInfo = ToPlayerInfo(member) };
                    foreach (Member other in room.LoggedIn.Where(m => m != member))
                    {
                        Send(other.relay, joined.payloadType, joined.Pack);
                    }
                    break;
                }
                case 4010:
                {
                    RoomUpdateHostIdRequest update = new RoomUpdateHostIdRequest();
                    if (!update.Unpack(ref request) || peer.member == null) return;
                    Room room = peer.member.room;
                    if (room.members.All(m => m.id != update.hostId)) return;
                    room.hostId = update.hostId;
                    RoomUpdateHostIdResponse response = new RoomUpdateHostIdResponse { hostId = room.hostId };
                    foreach (Member other in room.LoggedIn)
                    {
                        Send(other.relay, response.payloadType, response.Pack);
                    }
                    break;
                }
                case 4012:
                {
                    if (!m_rpc.Unpack(ref request) || peer.member == null) return;
                    foreach (Member target in Targets(peer.member, m_rpc))
                    {
                        RoomRPCResponse response = new RoomRPCResponse();
                        response.data.data = m_rpc.data.data.Take(m_rpc.data.data_size).ToArray();
                        Send(target.relay, response.payloadType, response.Pack);
                    }
                    break;
                }
                case 4014:
                {
                    if (!m_rpcBuffer.Unpack(ref request) || peer.member == null) return;
                    Dictionary<Member, List<RoomRPCResponse>> batches = new Dictionary<Member, List<RoomRPCResponse>>();
                    for (int i = 0; i < m_rpcBuffer.roomRPCBufferLen; i++)
                    {
                        RoomRPCRequest rpc = m_rpcBuffer.roomRPCBuffer[i];
                        foreach (Member target in Targets(peer.member, rpc))
                        {
                            RoomRPCResponse response = new RoomRPCResponse();
                            response.data.data = rpc.data.data.Take(rpc.data.data_size).ToArray();
                            if (!batches.ContainsKey(target))
                            {
                                batches[target] = new List<RoomRPCResponse>();
                            }
                            batches[target].Add(response);
                        }
                    }
                    foreach (KeyValuePair<Member, List<RoomRPCResponse>> batch in batches)
                    {
                        RoomRPCResponse[] entries = batch.Value.ToArray();
                        ushort count = (ushort)entries.Length;
                        RoomRPCBufferResponse response = new RoomRPCBufferResponse(ref entries, ref count);
                        Send(batch.Key.relay, response.payloadType, response.Pack);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Who gets a relayed frame: targets 0 from a player goes to the others, targets 0 from the
        /// room (sender 0) to everyone, targets 2 to the listed ids or, with none listed, to the host.
        /// </summary>
        static IEnumerable<Member> Targets(Member sender, RoomRPCRequest rpc)
        {
            IEnumerable<Member> members = sender.room.LoggedIn;
            if (rpc.targets == (byte)TARGETS_TYPE.TARGETS_PLAYER)
            {
                int[] ids = rpc.targetIds.Take(rpc.targetIdsLen).ToArray();
                return ids.Length == 0 ? members.Where(m => m.id == sender.room.hostId) : members.Where(m => ids.Contains(m.id));
            }
            if (rpc.targets == (byte)TARGETS_TYPE.TARGETS_ALL && rpc.senderId == 0)
            {
                return members;
            }
            return members.Where(m => m != sender);
        }
    }
}
