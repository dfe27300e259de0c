/*
 * Defines the wire messages for lobby, room and player data, plus structs that cut nested values
 * out of a SpanBuffer. The Stack structs read forward only. Each constructor consumes its bytes
 * from a SpanBuffer passed by ref, so the caller's read position ends just past the value, and
 * nested constructors must run in wire order. The classes hold plain fields and fixed-capacity
 * arrays with separate length counters. They copy each other deeply through copy constructors and
 * write or read themselves field by field with Pack and Unpack on a Buffer. Pack and Unpack must
 * visit fields in the same order, because the byte layout is nothing more than that order.
 */
using mrs;

namespace quanovel
{
    namespace STREAM
    {
        // Protocol: Stack object
        public struct StackBinary // : IPack, IUnpack
        {
            /// <summary>
            /// A separate SpanBuffer over just this value's payload bytes, so reading it does not
            /// depend on the outer buffer's read position.
            /// </summary>
            public SpanBuffer data;

            /// <summary>
            /// Reads a length-prefixed blob: a 32-bit unsigned size, then that many payload bytes.
            /// For a prefix of 5, data covers the 5 bytes after the prefix, and the outer read
            /// position moves 4 + 5 = 9 bytes in total.
            /// </summary>
            public StackBinary(ref SpanBuffer buffer)
            {
                // The prefix is consumed first, so the read position now points at the start of
                // the payload.
                var size = buffer.ReadUInt32();
                
                // The slice starts at the current read position, which is why it has to come after
                // the size read and before ReadNext.
                data = new SpanBuffer(buffer.Slice(buffer.GetReadPos(), (int)size), (int)size, 0);
                // Skips the payload in the outer buffer so the next field of an enclosing value
                // starts right after it. Without this step, the next read would treat payload
                // bytes as the following field.
                buffer.ReadNext((int)size);
            }
        }

        // Protocol: Stack object
        public struct StackUnion // : IPack, IUnpack
        {
            /// <summary>
            /// One-byte tag that comes before the payload on the wire.
            /// </summary>
            public byte type;
            /// <summary>
            /// Payload held as a length-prefixed blob; its bytes are not turned into an object
            /// until ConvertObject is called.
            /// </summary>
            public StackBinary data;

            /// <summary>
            /// The layout is one tag byte followed by a StackBinary, so a union with a 3-byte
            /// payload takes 1 + 4 + 3 = 8 bytes of the outer buffer.
            /// </summary>
            public StackUnion(ref SpanBuffer buffer)
            {
                type = buffer.ReadUInt8();
                data = new StackBinary(ref buffer);
            }

            /// <summary>
            /// Hands this struct by ref to StackUnionGetter.Union; the kind of object returned is
            /// decided by that helper, not here.
            /// </summary>
            public object ConvertObject()
            {
                return StackUnionGetter.Union(ref this);
            }
        }

        // Protocol: Stack object
        public struct StackKeyValue // : IPack, IUnpack
        {
            /// <summary>
            /// The key is read first, so on the wire it comes before the value.
            /// </summary>
            public StackText key;
            public StackUnion value;
            
            /// <summary>
            /// Reads a key, then a tagged value. Swapping the two constructor calls would misread
            /// both, because each one advances the same shared buffer.
            /// </summary>
            public StackKeyValue(ref SpanBuffer buffer)
            {
                key = new StackText(ref buffer);
                value = new StackUnion(ref buffer);
            }
        }

        // Protocol: Stack User-defined Type
        public class CreateLobbyInfo // : IPack, IUnpack
        {
            /// <summary>
            /// Lobby name. Pack and Unpack delegate to Text, so its byte form is whatever Text
            /// writes.
            /// </summary>
            public Text lobbyName;
            /// <summary>
            /// Single byte written right after the name.
            /// </summary>
            public byte lobbyKind;

            /// <summary>
            /// Default instance used as an Unpack target. The Text is allocated here because Unpack
            /// calls lobbyName.Unpack on the existing object.
            /// </summary>
            public CreateLobbyInfo()
            {
                lobbyName = new Text();
                lobbyKind = 0;
            }

            /// <summary>
            /// Stores a new Text built from the argument rather than the argument's object itself.
            /// </summary>
            public CreateLobbyInfo(ref Text _lobbyName, ref byte _lobbyKind)
            {
                lobbyName = new Text(ref _lobbyName);
                lobbyKind = _lobbyKind;
            }

            /// <summary>
            /// Copy constructor. The name again goes through a new Text, so the two instances do
            /// not hold the same name object.
            /// </summary>
            public CreateLobbyInfo(ref CreateLobbyInfo rRef)
            {
                lobbyName = new Text(ref rRef.lobbyName);
                lobbyKind = rRef.lobbyKind;
            }

            /// <summary>
            /// Writes the name, then one byte, and returns false at the first write that fails.
            /// Nothing here rewinds bytes already written.
            /// </summary>
            public bool Pack(ref Buffer buffer)
            {
                if (!lobbyName.Pack(ref buffer))
                    return false;
                if (!buffer.WriteUInt8(lobbyKind))
                    return false;
                return true;
            }

            /// <summary>
            /// Reads in Pack's order: the name first, then the kind byte.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                if (!lobbyName.Unpack(ref buffer))
                    return false;
                lobbyKind = buffer.ReadUInt8();
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class LobbyInfo // : IPack, IUnpack
        {
            /// <summary>
            /// Same fields and byte layout as CreateLobbyInfo, so equal field values produce
            /// identical bytes in both types.
            /// </summary>
            public Text lobbyName;
            public byte lobbyKind;

            public LobbyInfo()
            {
                lobbyName = new Text();
                lobbyKind = 0;
            }

            public LobbyInfo(ref Text _lobbyName, ref byte _lobbyKind)
            {
                lobbyName = new Text(ref _lobbyName);
                lobbyKind = _lobbyKind;
            }

            public LobbyInfo(ref LobbyInfo rRef)
            {
                lobbyName = new Text(ref rRef.lobbyName);
                lobbyKind = rRef.lobbyKind;
            }

            public bool Pack(ref Buffer buffer)
            {
                if (!lobbyName.Pack(ref buffer))
                    return false;
                if (!buffer.WriteUInt8(lobbyKind))
                    return false;
                return true;
            }

            /// <summary>
            /// Must stay in step with Pack: the name first, then one byte.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                if (!lobbyName.Unpack(ref buffer))
                    return false;
                lobbyKind = buffer.ReadUInt8();
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class SummaryLobbyInfo // : IPack, IUnpack
        {
            public Text lobbyName;
            public byte lobbyKind;
            /// <summary>
            /// Written as a signed 32-bit value directly after lobbyKind.
            /// </summary>
            public int roomCount;
            public int playerCount;

            public SummaryLobbyInfo()
            {
                lobbyName = new Text();
                lobbyKind = 0;
                roomCount = 0;
                playerCount = 0;
            }

            public SummaryLobbyInfo(ref Text _lobbyName, ref byte _lobbyKind, ref int _roomCount, ref int _playerCount)
            {
                lobbyName = new Text(ref _lobbyName);
                lobbyKind = _lobbyKind;
                roomCount = _roomCount;
                playerCount = _playerCount;
            }

            public SummaryLobbyInfo(ref SummaryLobbyInfo rRef)
            {
                lobbyName = new Text(ref rRef.lobbyName);
                lobbyKind = rRef.lobbyKind;
                roomCount = rRef.roomCount;
                playerCount = rRef.playerCount;
            }

            /// <summary>
            /// After the name come 1 + 4 + 4 = 9 bytes: the kind, the room count and the player
            /// count.
            /// </summary>
            public bool Pack(ref Buffer buffer)
            {
                if (!lobbyName.Pack(ref buffer))
                    return false;
                if (!buffer.WriteUInt8(lobbyKind))
                    return false;
                if (!buffer.WriteInt32(roomCount))
                    return false;
                if (!buffer.WriteInt32(playerCount))
                    return false;
                return true;
            }

            /// <summary>
            /// Reads the two 32-bit counts in the order they were written. Both have the same size,
            /// so swapping them would silently exchange room and player counts.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                if (!lobbyName.Unpack(ref buffer))
                    return false;
                lobbyKind = buffer.ReadUInt8();
                roomCount = buffer.ReadInt32();
                playerCount = buffer.ReadInt32();
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class CreateRoomInfo // : IPack, IUnpack
        {
            public Text name;
            public byte maxPlayers;
            public byte isVisible;
            public byte isOpen;
            /// <summary>
            /// Fixed 15-slot array. Only the first roomParametersLen entries carry data, and that
            /// counter goes on the wire as a 16-bit count.
            /// </summary>
            public KeyValue[] roomParameters;
            public ushort roomParametersLen;
            /// <summary>
            /// Fixed 15-slot array of names; lobbyParametersLen says how many are in use.
            /// </summary>
            public Text[] lobbyParameters;
            public ushort lobbyParametersLen;
            /// <summary>
            /// Fixed 10-slot array; playerParametersLen says how many are in use.
            /// </summary>
            public KeyValue[] playerParameters;
            public ushort playerParametersLen;

            /// <summary>
            /// Fills every slot of all three arrays so Unpack can call Unpack on any index below
            /// capacity without allocating. One instance creates 15 + 10 KeyValue objects and 1 +
            /// 15 Text objects.
            /// </summary>
            public CreateRoomInfo()
            {
                name = new Text();
                maxPlayers = 0;
                isVisible = 0;
                isOpen = 0;
                roomParameters = new KeyValue[15];
                for (ushort i = 0; i < 15; ++i)
                    roomParameters[i] = new KeyValue();
                roomParametersLen = 0;
                lobbyParameters = new Text[15];
                for (ushort i = 0; i < 15; ++i)
                    lobbyParameters[i] = new Text();
                lobbyParametersLen = 0;
                playerParameters = new KeyValue[10];
                for (ushort i = 0; i < 10; ++i)
                    playerParameters[i] = new KeyValue();
                playerParametersLen = 0;
            }

            /// <summary>
            /// Checks all three lengths before any assignment, so an out-of-range length throws
            /// before the object is filled. Each source array must hold at least as many elements
            /// as its length, because indices below that length are read.
            /// </summary>
            public CreateRoomInfo(ref Text _name, ref byte _maxPlayers, ref byte _isVisible, ref byte _isOpen, ref KeyValue[] _roomParameters, ref ushort _roomParametersLen, ref Text[] _lobbyParameters, ref ushort _lobbyParametersLen, ref KeyValue[] _playerParameters, ref ushort _playerParametersLen)
            {
                if (_roomParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomParametersLen");
                if (_lobbyParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _lobbyParametersLen");
                if (_playerParametersLen > 10)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playerParametersLen");
                name = new Text(ref _name);
                maxPlayers = _maxPlayers;
                isVisible = _isVisible;
                isOpen = _isOpen;
                roomParametersLen = _roomParametersLen;
                // Always allocates full capacity. Slots at or above the length get no KeyValue
                // from the loop below.
                roomParameters = new KeyValue[15];
                for (ushort i = 0; i < roomParametersLen; ++i)
                    roomParameters[i] = new KeyValue(ref _roomParameters[i]);
                lobbyParametersLen = _lobbyParametersLen;
                lobbyParameters = new Text[15];
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    lobbyParameters[i] = new Text(ref _lobbyParameters[i]);
                playerParametersLen = _playerParametersLen;
                playerParameters = new KeyValue[10];
                for (ushort i = 0; i < playerParametersLen; ++i)
                    playerParameters[i] = new KeyValue(ref _playerParameters[i]);
            }

            /// <summary>
            /// Applies the same limits as the argument constructor to the source's counters. Those
            /// counters are public fields and can hold any ushort value.
            /// </summary>
            public CreateRoomInfo(ref CreateRoomInfo rRef)
            {
                if (rRef.roomParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomParametersLen");
                if (rRef.lobbyParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.lobbyParametersLen");
                if (rRef.playerParametersLen > 10)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playerParametersLen");
                name = new Text(ref rRef.name);
                maxPlayers = rRef.maxPlayers;
                isVisible = rRef.isVisible;
                isOpen = rRef.isOpen;
                roomParametersLen = rRef.roomParametersLen;
                roomParameters = new KeyValue[15];
                for (ushort i = 0; i < roomParametersLen; ++i)
                    roomParameters[i] = new KeyValue(ref rRef.roomParameters[i]);
                lobbyParametersLen = rRef.lobbyParametersLen;
                lobbyParameters = new Text[15];
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    lobbyParameters[i] = new Text(ref rRef.lobbyParameters[i]);
                playerParametersLen = rRef.playerParametersLen;
                playerParameters = new KeyValue[10];
                for (ushort i = 0; i < playerParametersLen; ++i)
                    playerParameters[i] = new KeyValue(ref rRef.playerParameters[i]);
            }

            /// <summary>
            /// Length checks come before any write, so an over-capacity list returns false with
            /// nothing written. The layout is the name, three single bytes, then each list as a
            /// 16-bit count followed by its entries. With 2 room parameters, no lobby parameters
            /// and 1 player parameter, the counts add 6 bytes, followed by three KeyValue byte
            /// forms.
            /// </summary>
            public bool Pack(ref Buffer buffer)
            {
                if (roomParametersLen > 15)
                    return false;
                if (lobbyParametersLen > 15)
                    return false;
                if (playerParametersLen > 10)
                    return false;
                if (!name.Pack(ref buffer))
                    return false;
                if (!buffer.WriteUInt8(maxPlayers))
                    return false;
                if (!buffer.WriteUInt8(isVisible))
                    return false;
                if (!buffer.WriteUInt8(isOpen))
                    return false;
                // The count is written as 16 bits even though the cap is 15, so readers must read
                // a UInt16 here.
                if (!buffer.WriteUInt16(roomParametersLen))
                    return false;
                for (ushort i = 0; i < roomParametersLen; ++i)
                    if (!roomParameters[i].Pack(ref buffer))
                        return false;
                if (!buffer.WriteUInt16(lobbyParametersLen))
                    return false;
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    if (!lobbyParameters[i].Pack(ref buffer))
                        return false;
                if (!buffer.WriteUInt16(playerParametersLen))
                    return false;
                for (ushort i = 0; i < playerParametersLen; ++i)
                    if (!playerParameters[i].Pack(ref buffer))
                        return false;
                return true;
            }

            /// <summary>
            /// Each count is stored in its field, then checked against capacity before the loop
            /// indexes the array. A room parameter count of 16 returns false without touching
            /// roomParameters. When false is returned, the field keeps the rejected count.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                if (!name.Unpack(ref buffer))
                    return false;
                maxPlayers = buffer.ReadUInt8();
                isVisible = buffer.ReadUInt8();
                isOpen = buffer.ReadUInt8();
                roomParametersLen = buffer.ReadUInt16();
                if (roomParametersLen > 15)
                    return false;
                // Unpacks into the objects already in the array, which is why the default
                // constructor fills every slot.
                for (ushort i = 0; i < roomParametersLen; ++i)
                    if (!roomParameters[i].Unpack(ref buffer))
                        return false;
                lobbyParametersLen = buffer.ReadUInt16();
                if (lobbyParametersLen > 15)
                    return false;
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    if (!lobbyParameters[i].Unpack(ref buffer))
                        return false;
                playerParametersLen = buffer.ReadUInt16();
                if (playerParametersLen > 10)
                    return false;
                for (ushort i = 0; i < playerParametersLen; ++i)
                    if (!playerParameters[i].Unpack(ref buffer))
                        return false;
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class PlayerInfo // : IPack, IUnpack
        {
            public int id;
            public Text name;
            /// <summary>
            /// Up to 10 parameters; parametersLen says how many are in use.
            /// </summary>
            public KeyValue[] parameters;
            public ushort parametersLen;

            /// <summary>
            /// Fills all 10 parameter slots so Unpack can write into any index below capacity.
            /// </summary>
            public PlayerInfo()
            {
                id = 0;
                name = new Text();
                parameters = new KeyValue[10];
                for (ushort i = 0; i < 10; ++i)
                    parameters[i] = new KeyValue();
                parametersLen = 0;
            }

            /// <summary>
            /// Throws on a length above 10 before assigning anything. Only the first _parametersLen
            /// entries of the source array are read and copied.
            /// </summary>
            public PlayerInfo(ref int _id, ref Text _name, ref KeyValue[] _parameters, ref ushort _parametersLen)
            {
                if (_parametersLen > 10)
                    throw new System.ArgumentOutOfRangeException("In PlayerInfo Constructor(arg) : _parametersLen");
                id = _id;
                name = new Text(ref _name);
                parametersLen = _parametersLen;
                parameters = new KeyValue[10];
                for (ushort i = 0; i < parametersLen; ++i)
                    parameters[i] = new KeyValue(ref _parameters[i]);
            }

            public PlayerInfo(ref PlayerInfo rRef)
            {
                if (rRef.parametersLen > 10)
                    throw new System.ArgumentOutOfRangeException("In PlayerInfo Constructor(arg) : rRef.parametersLen");
                id = rRef.id;
                name = new Text(ref rRef.name);
                parametersLen = rRef.parametersLen;
                parameters = new KeyValue[10];
                for (ushort i = 0; i < parametersLen; ++i)
                    parameters[i] = new KeyValue(ref rRef.parameters[i]);
            }

            /// <summary>
            /// The layout is a 4-byte id, the name, a 16-bit parameter count, then that many
            /// KeyValue entries. The capacity check runs before anything is written.
            /// </summary>
            public bool Pack(ref Buffer buffer)
            {
                if (parametersLen > 10)
                    return false;
                if (!buffer.WriteInt32(id))
                    return false;
                if (!name.Pack(ref buffer))
                    return false;
                if (!buffer.WriteUInt16(parametersLen))
                    return false;
                for (ushort i = 0; i < parametersLen; ++i)
                    if (!parameters[i].Pack(ref buffer))
                        return false;
                return true;
            }

            /// <summary>
            /// The id comes first here, unlike the lobby types, where the name leads. This order
            /// must match Pack.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                id = buffer.ReadInt32();
                if (!name.Unpack(ref buffer))
                    return false;
                parametersLen = buffer.ReadUInt16();
                // Rejects counts above 10 before indexing parameters. A count of 11 returns false
                // instead of reaching past the 10-slot array.
                if (parametersLen > 10)
                    return false;
                for (ushort i = 0; i < parametersLen; ++i)
                    if (!parameters[i].Unpack(ref buffer))
                        return false;
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class SummaryPlayerInfo // : IPack, IUnpack
        {
            public int id;
            public Text name;

            public SummaryPlayerInfo()
            {
                id = 0;
                name = new Text();
            }

            public SummaryPlayerInfo(ref int _id, ref Text _name)
            {
                id = _id;
                name = new Text(ref _name);
            }

            public SummaryPlayerInfo(ref SummaryPlayerInfo rRef)
            {
                id = rRef.id;
                name = new Text(ref rRef.name);
            }

            /// <summary>
            /// Starts like PlayerInfo's layout, with the 4-byte id and then the name, but has no
            /// parameter list.
            /// </summary>
            public bool Pack(ref Buffer buffer)
            {
                if (!buffer.WriteInt32(id))
                    return false;
                if (!name.Pack(ref buffer))
                    return false;
                return true;
            }

            public bool Unpack(ref Buffer buffer)
            {
                id = buffer.ReadInt32();
                if (!name.Unpack(ref buffer))
                    return false;
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class SearchedPlayerInfo // : IPack, IUnpack
        {
            /// <summary>
            /// Flag byte written before the room name.
            /// </summary>
            public byte isOnline;
            public Text roomName;

            public SearchedPlayerInfo()
            {
                isOnline = 0;
                roomName = new Text();
            }

            public SearchedPlayerInfo(ref byte _isOnline, ref Text _roomName)
            {
                isOnline = _isOnline;
                roomName = new Text(ref _roomName);
            }

            public SearchedPlayerInfo(ref SearchedPlayerInfo rRef)
            {
                isOnline = rRef.isOnline;
                roomName = new Text(ref rRef.roomName);
            }

            public bool Pack(ref Buffer buffer)
            {
                if (!buffer.WriteUInt8(isOnline))
                    return false;
                if (!roomName.Pack(ref buffer))
                    return false;
                return true;
            }

            /// <summary>
            /// Reads the flag byte first, then the name, matching Pack.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                isOnline = buffer.ReadUInt8();
                if (!roomName.Unpack(ref buffer))
                    return false;
                return true;
            }
        }

        // Protocol: Stack User-defined Type
        public class RoomInfo // : IPack, IUnpack
        {
            public Text name;
            public byte maxPlayers;
            public byte isVisible;
            public byte isOpen;
            public int hostId;
            /// <summary>
            /// Up to 255 players; playersLen counts the entries in use.
            /// </summary>
            public PlayerInfo[] players;
            public ushort playersLen;
            public KeyValue[] roomParameters;
            public ushort roomParametersLen;
            /// <summary>
            /// Up to 15 names; lobbyParametersLen counts the entries in use.
            /// </summary>
            public Text[] lobbyParameters;
            public ushort lobbyParametersLen;

            /// <summary>
            /// Pre-allocates every slot, including all 255 players, and each player allocates 10
            /// KeyValue objects of its own. One default RoomInfo therefore creates 255 × 10 = 2550
            /// player KeyValue objects, plus 15 room KeyValue objects.
            /// </summary>
            public RoomInfo()
            {
                name = new Text();
                maxPlayers = 0;
                isVisible = 0;
                isOpen = 0;
                hostId = 0;
                players = new PlayerInfo[255];
                for (ushort i = 0; i < 255; ++i)
                    players[i] = new PlayerInfo();
                playersLen = 0;
                roomParameters = new KeyValue[15];
                for (ushort i = 0; i < 15; ++i)
                    roomParameters[i] = new KeyValue();
                roomParametersLen = 0;
                lobbyParameters = new Text[15];
                for (ushort i = 0; i < 15; ++i)
                    lobbyParameters[i] = new Text();
                lobbyParametersLen = 0;
            }

            /// <summary>
            /// Validates all three lengths before assigning anything. Each player is deep-copied
            /// through PlayerInfo's copy constructor, which throws on its own if that player's
            /// parametersLen is above 10.
            /// </summary>
            public RoomInfo(ref Text _name, ref byte _maxPlayers, ref byte _isVisible, ref byte _isOpen, ref int _hostId, ref PlayerInfo[] _players, ref ushort _playersLen, ref KeyValue[] _roomParameters, ref ushort _roomParametersLen, ref Text[] _lobbyParameters, ref ushort _lobbyParametersLen)
            {
                if (_playersLen > 255)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _playersLen");
                if (_roomParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _roomParametersLen");
                if (_lobbyParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : _lobbyParametersLen");
                name = new Text(ref _name);
                maxPlayers = _maxPlayers;
                isVisible = _isVisible;
                isOpen = _isOpen;
                hostId = _hostId;
                playersLen = _playersLen;
                // Full 255-slot array. Only indices below playersLen receive copies in the loop
                // below.
                players = new PlayerInfo[255];
                for (ushort i = 0; i < playersLen; ++i)
                    players[i] = new PlayerInfo(ref _players[i]);
                roomParametersLen = _roomParametersLen;
                roomParameters = new KeyValue[15];
                for (ushort i = 0; i < roomParametersLen; ++i)
                    roomParameters[i] = new KeyValue(ref _roomParameters[i]);
                lobbyParametersLen = _lobbyParametersLen;
                lobbyParameters = new Text[15];
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    lobbyParameters[i] = new Text(ref _lobbyParameters[i]);
            }

            /// <summary>
            /// Copy constructor with the same length limits as the argument constructor, checked
            /// against the source's counters.
            /// </summary>
            public RoomInfo(ref RoomInfo rRef)
            {
                if (rRef.playersLen > 255)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.playersLen");
                if (rRef.roomParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.roomParametersLen");
                if (rRef.lobbyParametersLen > 15)
                    throw new System.ArgumentOutOfRangeException("In CreateRoomInfo Constructor(arg) : rRef.lobbyParametersLen");
                name = new Text(ref rRef.name);
                maxPlayers = rRef.maxPlayers;
                isVisible = rRef.isVisible;
                isOpen = rRef.isOpen;
                hostId = rRef.hostId;
                playersLen = rRef.playersLen;
                players = new PlayerInfo[255];
                for (ushort i = 0; i < playersLen; ++i)
                    players[i] = new PlayerInfo(ref rRef.players[i]);
                roomParametersLen = rRef.roomParametersLen;
                roomParameters = new KeyValue[15];
                for (ushort i = 0; i < roomParametersLen; ++i)
                    roomParameters[i] = new KeyValue(ref rRef.roomParameters[i]);
                lobbyParametersLen = rRef.lobbyParametersLen;
                lobbyParameters = new Text[15];
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    lobbyParameters[i] = new Text(ref rRef.lobbyParameters[i]);
            }

            /// <summary>
            /// The layout is the name, three one-byte fields, a 4-byte host id, then players, room
            /// parameters and lobby parameters, each as a 16-bit count followed by its entries.
            /// Each player nests its own count and entries. For 2 players with 3 parameters each,
            /// the player section holds 2 + 2 × (4 + name + 2 + three KeyValue forms) bytes.
            /// </summary>
            public bool Pack(ref Buffer buffer)
            {
                if (playersLen > 255)
                    return false;
                if (roomParametersLen > 15)
                    return false;
                if (lobbyParametersLen > 15)
                    return false;
                if (!name.Pack(ref buffer))
                    return false;
                if (!buffer.WriteUInt8(maxPlayers))
                    return false;
                if (!buffer.WriteUInt8(isVisible))
                    return false;
                if (!buffer.WriteUInt8(isOpen))
                    return false;
                // The host id sits between the flag bytes and the player list; Unpack reads it at
                // the same point.
                if (!buffer.WriteInt32(hostId))
                    return false;
                if (!buffer.WriteUInt16(playersLen))
                    return false;
                // A player whose own parametersLen is above 10 makes its Pack return false, which
                // stops the whole room write here.
                for (ushort i = 0; i < playersLen; ++i)
                    if (!players[i].Pack(ref buffer))
                        return false;
                if (!buffer.WriteUInt16(roomParametersLen))
                    return false;
                for (ushort i = 0; i < roomParametersLen; ++i)
                    if (!roomParameters[i].Pack(ref buffer))
                        return false;
                if (!buffer.WriteUInt16(lobbyParametersLen))
                    return false;
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    if (!lobbyParameters[i].Pack(ref buffer))
                        return false;
                return true;
            }

            /// <summary>
            /// Reads fields in Pack's order. Each list count is checked against its capacity before
            /// the matching array is indexed.
            /// </summary>
            public bool Unpack(ref Buffer buffer)
            {
                if (!name.Unpack(ref buffer))
                    return false;
                maxPlayers = buffer.ReadUInt8();
                isVisible = buffer.ReadUInt8();
                isOpen = buffer.ReadUInt8();
                hostId = buffer.ReadInt32();
                // Read as 16 bits. Any value from 256 to 65535 fails the check below before any
                // player is unpacked.
                playersLen = buffer.ReadUInt16();
                if (playersLen > 255)
                    return false;
                // Each player's Unpack can return false on its own, for example for a parameter
                // count above 10, and that ends the whole room read.
                for (ushort i = 0; i < playersLen; ++i)
                    if (!players[i].Unpack(ref buffer))
                        return false;
                roomParametersLen = buffer.ReadUInt16();
                if (roomParametersLen > 15)
                    return false;
                for (ushort i = 0; i < roomParametersLen; ++i)
                    if (!roomParameters[i].Unpack(ref buffer))
                        return false;
                // The last list. Its count is checked the same way as the earlier two before any
                // lobby name is read.
                lobbyParametersLen = buffer.ReadUInt16();
                if (lobbyParametersLen > 15)
                    return false;
                for (ushort i = 0; i < lobbyParametersLen; ++i)
                    if (!lobbyParameters[i].Unpack(ref buffer))
                        return false;
                return true;
            }
        }
    }
}
