/*
 * Defines room-server message classes that write themselves into and read themselves from an
 * mrs.Buffer, plus extension methods that compute encoded byte sizes and decode some field types
 * from an mrs.SpanBuffer. Each message class has a constant payloadType and a Pack/Unpack pair
 * that handle the fields in one fixed order. The Size extensions build on each other: composite
 * types add fixed widths for scalars and call Size on nested Text, Union, KeyValue and info
 * objects. Every list adds a two-byte count followed by its elements. Decoding builds up the same
 * way: Union reads a one-byte type tag before its data, and KeyValue reads the key and then the
 * value.
 */
using System;
using System.Text;

namespace quanovel
{
namespace STREAM
{
/// <summary>
/// Message carrying a single 32-bit host identifier; its wire form is exactly the four bytes of
/// hostId.
/// </summary>
public class RoomUpdateHostIdResponse
{
    public System.Int32 hostId;

    /// <summary>
    /// A default instance starts with hostId 0, so packing an unset response writes a zero.
    /// </summary>
    public RoomUpdateHostIdResponse()
    {
        hostId = 0;
    }

    /// <summary>
    /// The ref parameter is only read, and hostId receives a copy of the integer, so later changes
    /// to the caller's variable do not affect this object.
    /// </summary>
    public RoomUpdateHostIdResponse(ref System.Int32 _hostId)
    {
        hostId = _hostId;
    }

    /// <summary>
    /// Copies the integer value, so the two instances are independent afterwards.
    /// </summary>
    public RoomUpdateHostIdResponse(ref RoomUpdateHostIdResponse rRef)
    {
        hostId = rRef.hostId;
    }

    /// <summary>
    /// Fixed tag for this message kind. The classes here return 4011, 4017, 4018 and 4019, all
    /// different, so a new class needs its own value.
    /// </summary>
    public ushort payloadType
    {
        get
        {
            return 4011;
        }
    }

    /// <summary>
    /// Writes hostId as a signed 32-bit value and returns the buffer's success flag unchanged.
    /// </summary>
    public bool Pack(ref mrs.Buffer buffer)
    {
        return buffer.WriteInt32(hostId);
    }

    public bool Unpack(ref mrs.Buffer buffer)
    {
        // Reads back the value Pack wrote, so the two methods must keep the same layout for a
        // round trip to work.
        hostId = buffer.ReadInt32();
        return true;
    }

};

/// <summary>
/// Request describing a scene object to create: a prefab name as Text, then position and rotation
/// as Union values, encoded back to back in that order.
/// </summary>
public class RoomServerSVC_InstantiateSceneObjectRequest
{
    public quanovel.STREAM.Text prefabName;
    public quanovel.STREAM.Union position;
    public quanovel.STREAM.Union rotation;

    /// <summary>
    /// Allocates all three fields, so Pack and Unpack do not start with null fields after default
    /// construction.
    /// </summary>
    public RoomServerSVC_InstantiateSceneObjectRequest()
    {
        prefabName = new quanovel.STREAM.Text();
        position = new quanovel.STREAM.Union();
        rotation = new quanovel.STREAM.Union();
    }

    /// <summary>
    /// Each field is a new instance built from the matching argument, so the request does not hold
    /// the caller's objects themselves.
    /// </summary>
    public RoomServerSVC_InstantiateSceneObjectRequest(ref quanovel.STREAM.Text _prefabName, ref quanovel.STREAM.Union _position, ref quanovel.STREAM.Union _rotation)
    {
        prefabName = new quanovel.STREAM.Text(ref _prefabName);
        position = new quanovel.STREAM.Union(ref _position);
        rotation = new quanovel.STREAM.Union(ref _rotation);
    }

    /// <summary>
    /// Builds new field instances from rRef's fields in the same way as the constructor above.
    /// </summary>
    public RoomServerSVC_InstantiateSceneObjectRequest(ref RoomServerSVC_InstantiateSceneObjectRequest rRef)
    {
        prefabName = new quanovel.STREAM.Text(ref rRef.prefabName);
        position = new quanovel.STREAM.Union(ref rRef.position);
        rotation = new quanovel.STREAM.Union(ref rRef.rotation);
    }

    public ushort payloadType
    {
        get
        {
            return 4017;
        }
    }

    /// <summary>
    /// Writes prefabName, then position, then rotation. It returns false at the first field that
    /// fails and does not try the later ones.
    /// </summary>
    public bool Pack(ref mrs.Buffer buffer)
    {
        if (!prefabName.Pack(ref buffer))
        {
            return false;
        }
        if (!position.Pack(ref buffer))
        {
            return false;
        }
        if (!rotation.Pack(ref buffer))
        {
            return false;
        }
        return true;
    }

    public bool Unpack(ref mrs.Buffer buffer)
    {
        // Reads the fields in exactly the order Pack writes them; reordering either method alone
        // would make each field decode bytes meant for another. A failure returns at once, and
        // later fields keep their previous values.
        if (!prefabName.Unpack(ref buffer))
        {
            return false;
        }
        if (!position.Unpack(ref buffer))
        {
            return false;
        }
        if (!rotation.Unpack(ref buffer))
        {
            return false;
        }
        return true;
    }

};

/// <summary>
/// Request naming a scene object by viewId, encoded as a single 32-bit integer.
/// </summary>
public class RoomServerSVC_DestroySceneObjectRequest
{
    public int viewId;

    public RoomServerSVC_DestroySceneObjectRequest()
    {
        viewId = 0;
    }

    /// <summary>
    /// Takes viewId by value, unlike the ref-based constructors of the other classes here.
    /// </summary>
    public RoomServerSVC_DestroySceneObjectRequest(int _viewId)
    {
        viewId = _viewId;
    }

    public RoomServerSVC_DestroySceneObjectRequest(ref RoomServerSVC_DestroySceneObjectRequest rRef)
    {
        viewId = rRef.viewId;
    }

    public ushort payloadType
    {
        get
        {
            return 4018;
        }
    }

    public bool Pack(ref mrs.Buffer buffer)
    {
        // Writes viewId as a 32-bit integer and returns the buffer's result.
        return buffer.WriteInt32(viewId);
    }

    public bool Unpack(ref mrs.Buffer buffer)
    {
        // Reads the integer written by Pack into viewId and returns true.
        viewId = buffer.ReadInt32();
        return true;
    }

};

/// <summary>
/// Request wrapping a Binary payload; the class adds no framing of its own around data.
/// </summary>
public class RoomServerSVC_RPCRequest
{
    public quanovel.STREAM.Binary data;

    public RoomServerSVC_RPCRequest()
    {
        data = new quanovel.STREAM.Binary();
    }

    public RoomServerSVC_RPCRequest(ref quanovel.STREAM.Binary _data)
    {
        // data is a new Binary built from _data, not the caller's instance.
        data = new quanovel.STREAM.Binary(ref _data);
    }

    public RoomServerSVC_RPCRequest(ref RoomServerSVC_RPCRequest rRef)
    {
        data = new quanovel.STREAM.Binary(ref rRef.data);
    }

    public ushort payloadType
    {
        get
        {
            return 4019;
        }
    }

    public bool Pack(ref mrs.Buffer buffer)
    {
        // Delegates entirely to data.Pack; the result is true only when that call succeeds.
        if (!data.Pack(ref buffer))
        {
            return false;
        }
        return true;
    }

    public bool Unpack(ref mrs.Buffer buffer)
    {
        // Delegates to data.Unpack, which decides how many bytes are consumed.
        if (!data.Unpack(ref buffer))
        {
            return false;
        }
        return true;
    }

};

//  TextExtensions
namespace Extensions
{
    static class TextExtensions
    {
        /// <summary>
        /// Text on the wire is a 4-byte unsigned length followed by that many UTF-8 bytes, so the
        /// size counts encoded bytes, not characters. Example: "héllo" has 5 characters but 6 UTF-8
        /// bytes, because é takes two, giving 4 + 6 = 10.
        /// </summary>
        public static uint Size(this Text myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(uint);
            }
            {
                totalSize += (uint)System.Text.Encoding.UTF8.GetByteCount(myself.text);
            }
            return totalSize;
        }
        public static bool Unpack(this Text myself, ref mrs.SpanBuffer buffer)
        {
            // The prefix is a byte count, matching what Size adds after its 4 bytes, not a
            // character count.
            uint size = buffer.ReadUInt32();
            byte[] bytes = new byte[size];
            // If the buffer cannot supply size bytes, the method returns false before touching
            // text, so the previous string is kept.
            if (!buffer.Read(bytes, size))
            {
                return false;
            }
            // A zero prefix gives an empty array and so an empty string.
            myself.text = System.Text.Encoding.UTF8.GetString(bytes);

            return true;
        }
    }

    //  BinaryExtensions
    static class BinaryExtensions
    {
        /// <summary>
        /// Binary is a 4-byte length followed by the raw bytes. sizeof(int) here and the uint
        /// prefix read by Unpack are both 4 bytes wide. Example: 10 bytes of data give 14.
        /// </summary>
        public static uint Size(this Binary myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += (uint)myself.data.Length;
            }
            return totalSize;
        }
        public static bool Unpack(this Binary myself, ref mrs.SpanBuffer buffer)
        {
            uint len = buffer.ReadUInt32();
            // data is replaced before the read, so after a failed read it holds the newly
            // allocated array rather than its previous contents.
            myself.data = new byte[len];
            // The result of the read is the method's result, with no further checks.
            return buffer.Read(myself.data, len);
        }

        /// <summary>
        /// Stores the given array reference without copying it, so later writes to array show
        /// through myself.data. It returns the same instance so calls can be chained.
        /// </summary>
        public static Binary ReplaceArray(this Binary myself, byte[] array)
        {
            myself.data = array;
            return myself;
        }
    }

    //  BinaryDataExtensions
    static class BinaryDataExtensions
    {
        /// <summary>
        /// Uses the data_size field, not an array length, so data_size must match the number of
        /// bytes actually encoded. The total is a 4-byte prefix plus data_size.
        /// </summary>
        public static uint Size(this BinaryData myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += (uint)myself.data_size;
            }
            return totalSize;
        }
    }

    //  UnionExtensions
    static class UnionExtensions
    {
        /// <summary>
        /// A Union is a one-byte type tag followed by its data, so its size is 1 plus data.Size().
        /// </summary>
        public static uint Size(this Union myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += myself.data.Size();
            }
            return totalSize;
        }
        public static bool Unpack(this Union myself, ref mrs.SpanBuffer buffer)
        {
            // The tag is read first because it comes before the data on the wire. It stays stored
            // even if the data read then fails.
            myself.type = buffer.ReadUInt8();
            if (!myself.data.Unpack(ref buffer))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is not an extension method. It reads one scalar from buffer according to the type
        /// tag and returns it boxed as object. How much is read is decided by the typed read call
        /// chosen for that tag.
        /// </summary>
        public static object ConvertForVoiceParameters(ref mrs.SpanBuffer buffer, byte type, uint len)
        {
            object v = null;
            switch (type)
            {
                // Any byte other than 1 decodes as false.
                case (byte)UNIONTYPE.kBool: v = buffer.ReadUInt8() == 1 ? true : false; break;
                case (byte)UNIONTYPE.kInt8: v = buffer.ReadInt8(); break;
                // A single byte is widened to char, so only code points 0 through 255 can arrive
                // this way.
                case (byte)UNIONTYPE.kChar: v = (char)buffer.ReadUInt8(); break;
                case (byte)UNIONTYPE.kInt16: v = buffer.ReadInt16(); break;
                case (byte)UNIONTYPE.kInt32: v = buffer.ReadInt32(); break;
                case (byte)UNIONTYPE.kInt64: v = buffer.ReadInt64(); break;
                case (byte)UNIONTYPE.kUInt8: v = buffer.ReadUInt8(); break;
                case (byte)UNIONTYPE.kUInt16: v = buffer.ReadUInt16(); break;
                case (byte)UNIONTYPE.kUInt32: v = buffer.ReadUInt32(); break;
                case (byte)UNIONTYPE.kUInt64: v = buffer.ReadUInt64(); break;
                case (byte)UNIONTYPE.kFloat: v = buffer.ReadFloat(); break;
                case (byte)UNIONTYPE.kDouble: v = buffer.ReadDouble(); break;
                // An unrecognized tag reads nothing and returns null, so callers must handle a
                // null result.
                default: break;
            }
            return v;
        }
    }

    //  KeyValueExtensions
    static class KeyValueExtensions
    {
        /// <summary>
        /// The size is the key's Size plus the value's Size, with no separator or prefix of its
        /// own.
        /// </summary>
        public static uint Size(this KeyValue myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.key.Size();
            }
            {
                totalSize += myself.value.Size();
            }
            return totalSize;
        }
        public static bool Unpack(this KeyValue myself, ref mrs.SpanBuffer buffer)
        {
            // The key is decoded before the value, the same order Size uses. A failed key read
            // returns false without reading the value.
            if (!myself.key.Unpack(ref buffer))
            {
                return false;
            }
            if (!myself.value.Unpack(ref buffer))
            {
                return false;
            }

            return true;
        }
    }

    //  CreateLobbyInfoExtensions
    static class CreateLobbyInfoExtensions
    {
        /// <summary>
        /// lobbyName as Text plus one byte for the bool, since sizeof(bool) is 1 in C#. Example:
        /// name "main" gives 4 + 4 + 1 = 9.
        /// </summary>
        public static uint Size(this CreateLobbyInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.lobbyName.Size();
            }
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }

    //  LobbyInfoExtensions
    static class LobbyInfoExtensions
    {
        /// <summary>
        /// Same layout as CreateLobbyInfo: a Text name, then one bool byte.
        /// </summary>
        public static uint Size(this LobbyInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.lobbyName.Size();
            }
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }

    //  SummaryLobbyInfoExtensions
    static class SummaryLobbyInfoExtensions
    {
        /// <summary>
        /// Name, one bool byte, then two 4-byte ints. Example: name "abc" gives 4 + 3 + 1 + 4 + 4 =
        /// 16.
        /// </summary>
        public static uint Size(this SummaryLobbyInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.lobbyName.Size();
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(int);
            }
            return totalSize;
        }
    }

    //  CreateRoomInfoExtensions
    static class CreateRoomInfoExtensions
    {
        /// <summary>
        /// Name, a byte, two bools, then three lists, each a 2-byte count followed by its elements.
        /// Example: name "r1" with all three lists empty gives (4 + 2) + 1 + 1 + 1 + 2 + 2 + 2 =
        /// 15.
        /// </summary>
        public static uint Size(this CreateRoomInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.name.Size();
            }
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                // The loop runs to the Len field, not the array length, so roomParametersLen must
                // not exceed roomParameters.Length or indexing throws. The ushort counter matches
                // the 2-byte count width.
                for (ushort i = 0; i < myself.roomParametersLen; i++)
                {
                    totalSize += myself.roomParameters[i].Size();
                }
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                // The same count-driven loop, bounded by lobbyParametersLen.
                for (ushort i = 0; i < myself.lobbyParametersLen; i++)
                {
                    totalSize += myself.lobbyParameters[i].Size();
                }
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                // The same count-driven loop, bounded by playerParametersLen.
                for (ushort i = 0; i < myself.playerParametersLen; i++)
                {
                    totalSize += myself.playerParameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  PlayerInfoExtensions
    static class PlayerInfoExtensions
    {
        /// <summary>
        /// A 4-byte int, the name, then a counted parameters list. Example: name "bob" with no
        /// parameters gives 4 + 7 + 2 = 13.
        /// </summary>
        public static uint Size(this PlayerInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.name.Size();
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                // parametersLen drives the loop, so it must stay within the length of the
                // parameters array.
                for (ushort i = 0; i < myself.parametersLen; i++)
                {
                    totalSize += myself.parameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  SummaryPlayerInfoExtensions
    static class SummaryPlayerInfoExtensions
    {
        /// <summary>
        /// A 4-byte int plus the name only, with no parameter list. Example: name "bob" gives 4 + 7
        /// = 11.
        /// </summary>
        public static uint Size(this SummaryPlayerInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.name.Size();
            }
            return totalSize;
        }
    }

    //  SearchedPlayerInfoExtensions
    static class SearchedPlayerInfoExtensions
    {
        /// <summary>
        /// One bool byte, then roomName; here the bool comes before the text.
        /// </summary>
        public static uint Size(this SearchedPlayerInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += myself.roomName.Size();
            }
            return totalSize;
        }
    }

    //  RoomInfoExtensions
    static class RoomInfoExtensions
    {
        /// <summary>
        /// Name, a byte, two bools and a 4-byte unsigned value, then three counted lists: players,
        /// room parameters and lobby parameters. Each player entry adds its own Size().
        /// </summary>
        public static uint Size(this RoomInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.name.Size();
            }
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(uint);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                // playersLen bounds the loop, so it must not exceed the length of the players
                // array.
                for (ushort i = 0; i < myself.playersLen; i++)
                {
                    totalSize += myself.players[i].Size();
                }
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.roomParametersLen; i++)
                {
                    totalSize += myself.roomParameters[i].Size();
                }
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.lobbyParametersLen; i++)
                {
                    totalSize += myself.lobbyParameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  SummaryRoomInfoExtensions
    static class SummaryRoomInfoExtensions
    {
        /// <summary>
        /// The same layout as RoomInfo without the lobby parameters list. It is therefore smaller
        /// by the 2-byte count plus the sizes of the lobby parameters.
        /// </summary>
        public static uint Size(this SummaryRoomInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.name.Size();
            }
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(uint);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.playersLen; i++)
                {
                    totalSize += myself.players[i].Size();
                }
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.roomParametersLen; i++)
                {
                    totalSize += myself.roomParameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  StatsInfoExtensions
    static class StatsInfoExtensions
    {
        /// <summary>
        /// Four 4-byte ints, so it is always 16 bytes whatever the values.
        /// </summary>
        public static uint Size(this StatsInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(int);
            }
            return totalSize;
        }
    }

    //  AddressInfoExtentions
    static class AddressInfoExtentions
    {
        /// <summary>
        /// Address Text plus a 2-byte unsigned value. Example: "host" gives 4 + 4 + 2 = 10.
        /// </summary>
        public static uint Size(this AddressInfo myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.address.Size();
            }
            {
                totalSize += sizeof(ushort);
            }
            return totalSize;
        }
    }

    //  ResolverResolveAddressResponseExtensions
    static class ResolverResolveAddressResponseExtensions
    {
        /// <summary>
        /// A 4-byte int followed by the nested AddressInfo. With address "host" this is 4 + 10 =
        /// 14.
        /// </summary>
        public static uint Size(this ResolverResolveAddressResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.proxyAddressInfo.Size();
            }
            return totalSize;
        }
    }

    //  ProxyResolverSetAddressRequestExtensions
    static class ProxyResolverSetAddressRequestExtensions
    {
        /// <summary>
        /// An 8-byte value, the address Text, then four 2-byte values: 16 fixed bytes plus the
        /// Text's size.
        /// </summary>
        public static uint Size(this ProxyResolverSetAddressRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(ulong);
            }
            {
                totalSize += myself.address.Size();
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                totalSize += sizeof(ushort);
            }
            return totalSize;
        }
    }

    //  ProxyResolverSetWeightRequestExtensions
    static class ProxyResolverSetWeightRequestExtensions
    {
        /// <summary>
        /// Fixed 12 bytes: an 8-byte value plus a 4-byte int.
        /// </summary>
        public static uint Size(this ProxyResolverSetWeightRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(ulong);
            }
            {
                totalSize += sizeof(int);
            }
            return totalSize;
        }
    }

    //  ProxyCheckRequestExtensions
    static class ProxyCheckRequestExtensions
    {
        /// <summary>
        /// Two single bytes, the address Text, another byte, then a counted list of custom auth
        /// parameters. Example: an empty address and no parameters give 1 + 1 + 4 + 1 + 2 = 9.
        /// </summary>
        public static uint Size(this ProxyCheckRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += myself.customAuthServerAddress.Size();
            }
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.customAuthParametersLen; i++)
                {
                    totalSize += myself.customAuthParameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  ProxyCheckResponseExtensions
    static class ProxyCheckResponseExtensions
    {
        /// <summary>
        /// An 8-byte value, a 4-byte int, then whatever authServerRawData.Size() reports for its
        /// own layout.
        /// </summary>
        public static uint Size(this ProxyCheckResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(ulong);
            }
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.authServerRawData.Size();
            }
            return totalSize;
        }
    }

    //  MasterCheckRequestExtensions
    static class MasterCheckRequestExtensions
    {
        /// <summary>
        /// Four Text fields, an 8-byte value and a bool byte. With all four texts empty it is 4 × 4
        /// + 8 + 1 = 25.
        /// </summary>
        public static uint Size(this MasterCheckRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.appName.Size();
            }
            {
                totalSize += myself.quanovelVer.Size();
            }
            {
                totalSize += myself.authId.Size();
            }
            {
                totalSize += myself.clientName.Size();
            }
            {
                totalSize += sizeof(ulong);
            }
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }

    //  MasterCheckResponseExtensions
    static class MasterCheckResponseExtensions
    {
        /// <summary>
        /// An int, the msg Text, another int, then a counted lobbyInfo list. With an empty msg and
        /// no entries: 4 + 4 + 4 + 2 = 14.
        /// </summary>
        public static uint Size(this MasterCheckResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.msg.Size();
            }
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.lobbyInfoLen; i++)
                {
                    totalSize += myself.lobbyInfo[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  MasterLobbyForceJoinRequestExtensions
    static class MasterLobbyForceJoinRequestExtensions
    {
        /// <summary>
        /// Only the nested lobbyInfo's size; this type adds no fields of its own.
        /// </summary>
        public static uint Size(this MasterLobbyForceJoinRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.lobbyInfo.Size();
            }
            return totalSize;
        }
    }

    //  MasterLobbyForceJoinResponseExtensions
    static class MasterLobbyForceJoinResponseExtensions
    {
        /// <summary>
        /// An int, then a counted roomInfo list in which each entry adds its own Size().
        /// </summary>
        public static uint Size(this MasterLobbyForceJoinResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.roomInfoLen; i++)
                {
                    totalSize += myself.roomInfo[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  MasterLobbyUpdateResponseExtensions
    static class MasterLobbyUpdateResponseExtensions
    {
        /// <summary>
        /// The nested lobbyInfo plus one bool byte.
        /// </summary>
        public static uint Size(this MasterLobbyUpdateResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += myself.lobbyInfo.Size();
            }
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }

    //  MasterRoomCreateRequestExtensions
    static class MasterRoomCreateRequestExtensions
    {
        /// <summary>
        /// A leading bool byte, then the sizes of roomInfo and lobbyInfo.
        /// </summary>
        public static uint Size(this MasterRoomCreateRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += myself.roomInfo.Size();
            }
            {
                totalSize += myself.lobbyInfo.Size();
            }
            return totalSize;
        }
    }

    //  MasterRoomCreateResponseExtensions
    static class MasterRoomCreateResponseExtensions
    {
        /// <summary>
        /// An int, the nested AddressInfo and an 8-byte value: 12 fixed bytes plus the address
        /// info's size.
        /// </summary>
        public static uint Size(this MasterRoomCreateResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.roomAddressInfo.Size();
            }
            {
                totalSize += sizeof(ulong);
            }
            return totalSize;
        }
    }

    //  MasterRoomForceJoinRequestExtensions
    static class MasterRoomForceJoinRequestExtensions
    {
        /// <summary>
        /// The same layout as MasterRoomCreateRequest: a bool, roomInfo, then lobbyInfo.
        /// </summary>
        public static uint Size(this MasterRoomForceJoinRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += myself.roomInfo.Size();
            }
            {
                totalSize += myself.lobbyInfo.Size();
            }
            return totalSize;
        }
    }

    //  MasterRoomForceJoinResponseExtensions
    static class MasterRoomForceJoinResponseExtensions
    {
        /// <summary>
        /// The same layout as MasterRoomCreateResponse.
        /// </summary>
        public static uint Size(this MasterRoomForceJoinResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.roomAddressInfo.Size();
            }
            {
                totalSize += sizeof(ulong);
            }
            return totalSize;
        }
    }

    //  MasterRoomJoinRequestExtensions
    static class MasterRoomJoinRequestExtensions
    {
        /// <summary>
        /// A bool, roomName, then counted playerParameters. Example: roomName "r" and no parameters
        /// give 1 + 5 + 2 = 8.
        /// </summary>
        public static uint Size(this MasterRoomJoinRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += myself.roomName.Size();
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.playerParametersLen; i++)
                {
                    totalSize += myself.playerParameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  MasterRoomJoinResponseExtensions
    static class MasterRoomJoinResponseExtensions
    {
        /// <summary>
        /// The same fixed int and 8-byte value around AddressInfo as the other room responses.
        /// </summary>
        public static uint Size(this MasterRoomJoinResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.roomAddressInfo.Size();
            }
            {
                totalSize += sizeof(ulong);
            }
            return totalSize;
        }
    }

    //  MasterRoomRandomJoinRequestExtensions
    static class MasterRoomRandomJoinRequestExtensions
    {
        /// <summary>
        /// A byte, two bools, lobbyInfo, keyValueFilter, then two counted lists for room and player
        /// parameters. Each list's Len field bounds its loop.
        /// </summary>
        public static uint Size(this MasterRoomRandomJoinRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(byte);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += sizeof(bool);
            }
            {
                totalSize += myself.lobbyInfo.Size();
            }
            {
                totalSize += myself.keyValueFilter.Size();
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.roomParametersLen; i++)
                {
                    totalSize += myself.roomParameters[i].Size();
                }
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.playerParametersLen; i++)
                {
                    totalSize += myself.playerParameters[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  MasterRoomRandomJoinResponseExtensions
    static class MasterRoomRandomJoinResponseExtensions
    {
        /// <summary>
        /// Like the room join response, with a msg Text between the leading int and the address
        /// info.
        /// </summary>
        public static uint Size(this MasterRoomRandomJoinResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += myself.msg.Size();
            }
            {
                totalSize += myself.roomAddressInfo.Size();
            }
            {
                totalSize += sizeof(ulong);
            }
            return totalSize;
        }
    }

    //  MasterRoomLeaveResponseExtensions
    static class MasterRoomLeaveResponseExtensions
    {
        /// <summary>
        /// An int plus a counted roomInfo list, the same shape as MasterLobbyForceJoinResponse.
        /// </summary>
        public static uint Size(this MasterRoomLeaveResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(int);
            }
            {
                totalSize += sizeof(ushort);
            }
            {
                for (ushort i = 0; i < myself.roomInfoLen; i++)
                {
                    totalSize += myself.roomInfo[i].Size();
                }
            }
            return totalSize;
        }
    }

    //  MasterRoomUpdateMaxPlayersRequestExtensions
    static class MasterRoomUpdateMaxPlayersRequestExtensions
    {
        /// <summary>
        /// A single byte, so the size is always 1.
        /// </summary>
        public static uint Size(this MasterRoomUpdateMaxPlayersRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(byte);
            }
            return totalSize;
        }
    }

    //  MasterRoomUpdateMaxPlayersResponseExtensions
    static class MasterRoomUpdateMaxPlayersResponseExtensions
    {
        /// <summary>
        /// A single byte, so the size is always 1.
        /// </summary>
        public static uint Size(this MasterRoomUpdateMaxPlayersResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(byte);
            }
            return totalSize;
        }
    }

    //  MasterRoomUpdateIsVisibleRequestExtensions
    static class MasterRoomUpdateIsVisibleRequestExtensions
    {
        /// <summary>
        /// One bool byte, so the size is always 1.
        /// </summary>
        public static uint Size(this MasterRoomUpdateIsVisibleRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }

    //  MasterRoomUpdateIsVisibleResponseExtensions
    static class MasterRoomUpdateIsVisibleResponseExtensions
    {
        /// <summary>
        /// One bool byte, so the size is always 1.
        /// </summary>
        public static uint Size(this MasterRoomUpdateIsVisibleResponse myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }

    //  MasterRoomUpdateIsOpenRequestExtensions
    static class MasterRoomUpdateIsOpenRequestExtensions
    {
        /// <summary>
        /// One bool byte, so the size is always 1.
        /// </summary>
        public static uint Size(this MasterRoomUpdateIsOpenRequest myself)
        {
            uint totalSize = 0;
            {
                totalSize += sizeof(bool);
            }
            return totalSize;
        }
    }
}
}
}
