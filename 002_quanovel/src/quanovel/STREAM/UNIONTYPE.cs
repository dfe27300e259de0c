/*
 * Type tags for stream-encoded values, grouped in numeric bands. The bands are: 0 for no type,
 * 112–116 for vector, quaternion and player types, 129–141 for scalars and string, 172–176 and
 * 193–205 for their arrays, 192 for an object array, 224–225 for hash types and 255 for a general
 * object. An array tag is its element tag plus 60 in the 112–116 band and plus 64 in the 129–141
 * band; for example, VECTOR3 113 becomes 173 and INT32 133 becomes 197. No underlying type is
 * given, so the tags are int, though every value fits in a byte.
 */
namespace quanovel.STREAM
{
    //! ストリーム形式での送信に対応した型IDを示すカテゴリ
    public enum UNIONTYPE
    {
        /// <summary>存在しない型</summary>
        UNIONTYPE_NULL = 0,

        /// <summary>Vector2型</summary>
        UNIONTYPE_VECTOR2 = 112,

        /// <summary>Vector3型</summary>
        UNIONTYPE_VECTOR3 = 113,

        /// <summary>Vector4型</summary>
        UNIONTYPE_VECTOR4 = 114,

        /// <summary>Quaternion型</summary>
        UNIONTYPE_QUATERNION = 115,

        /// <summary>NormerelPlayer型</summary>
        UNIONTYPE_NORMEREL_PLAYER = 116,

        /// <summary>bool型</summary>
        UNIONTYPE_BOOL = 129,

        /// <summary>int8型</summary>
        UNIONTYPE_INT8 = 130,

        /// <summary>char型</summary>
        UNIONTYPE_CHAR = 131,

        /// <summary>int16型</summary>
        UNIONTYPE_INT16 = 132,

        /// <summary>int32型</summary>
        UNIONTYPE_INT32 = 133,

        /// <summary>int64型</summary>
        UNIONTYPE_INT64 = 134,

        /// <summary>uint8型</summary>
        UNIONTYPE_UINT8 = 135,

        /// <summary>uint16型</summary>
        UNIONTYPE_UINT16 = 136,

        /// <summary>uint32型</summary>
        UNIONTYPE_UINT32 = 137,

        /// <summary>uint64型</summary>
        UNIONTYPE_UINT64 = 138,

        /// <summary>float型</summary>
        UNIONTYPE_FLOAT = 139,

        /// <summary>double型</summary>
        UNIONTYPE_DOUBLE = 140,

        /// <summary>string型</summary>
        UNIONTYPE_STRING = 141,

        /// <summary>Vector2型枠</summary>
        UNIONTYPE_ARRAY_VECTOR2 = 172,

        /// <summary>Vector3型枠</summary>
        UNIONTYPE_ARRAY_VECTOR3 = 173,

        /// <summary>Vector4型枠</summary>
        UNIONTYPE_ARRAY_VECTOR4 = 174,

        /// <summary>Quaternion型枠</summary>
        UNIONTYPE_ARRAY_QUATERNION = 175,

        /// <summary>NormerelPlayer型枠</summary>
        UNIONTYPE_ARRAY_NORMEREL_PLAYER = 176,

        /// <summary>object型枠</summary>
        UNIONTYPE_ARRAY_OBJECT = 192,


        /// <summary>array<bool>型</summary>
        UNIONTYPE_ARRAY_BOOL = 193,

        /// <summary>array<int8>型</summary>
        UNIONTYPE_ARRAY_INT8 = 194,

        /// <summary>array<char>型</summary>
        UNIONTYPE_ARRAY_CHAR = 195,

        /// <summary>array<int16>型</summary>
        UNIONTYPE_ARRAY_INT16 = 196,

        /// <summary>array<int32>型</summary>
        UNIONTYPE_ARRAY_INT32 = 197,

        /// <summary>array<int64>型</summary>
        UNIONTYPE_ARRAY_INT64 = 198,

        /// <summary>array<uint8>型</summary>
        UNIONTYPE_ARRAY_UINT8 = 199,

        /// <summary>array<uint16>型</summary>
        UNIONTYPE_ARRAY_UINT16 = 200,

        /// <summary>array<uint32>型</summary>
        UNIONTYPE_ARRAY_UINT32 = 201,

        /// <summary>array<uint64>型</summary>
        UNIONTYPE_ARRAY_UINT64 = 202,

        /// <summary>array<float>型</summary>
        UNIONTYPE_ARRAY_FLOAT = 203,

        /// <summary>array<double>型</summary>
        UNIONTYPE_ARRAY_DOUBLE = 204,

        /// <summary>array<string>型</summary>
        UNIONTYPE_ARRAY_STRING = 205,


        /// <summary>Hash型</summary>
        UNIONTYPE_HASH = 224,

        /// <summary>Hashtable型</summary>
        UNIONTYPE_HASH_TABLE = 225,

        /// <summary>Object型（以下に定義されていない型を拡張定義可能）</summary>
        UNIONTYPE_OBJECT = 255,

        /// <summary>
        /// The k-prefixed names are aliases, each equal to the UNIONTYPE_ scalar tag of the same
        /// type, so kBool and UNIONTYPE_BOOL are both 129 and compare equal. Enum.ToString on an
        /// aliased value may return either name. Only the twelve scalar tags from bool to double
        /// have aliases.
        /// </summary>
        kBool = UNIONTYPE_BOOL,
        kInt8 = UNIONTYPE_INT8,
        kChar = UNIONTYPE_CHAR,
        kInt16 = UNIONTYPE_INT16,
        kInt32 = UNIONTYPE_INT32,
        kInt64 = UNIONTYPE_INT64,
        kUInt8 = UNIONTYPE_UINT8,
        kUInt16 = UNIONTYPE_UINT16,
        kUInt32 = UNIONTYPE_UINT32,
        kUInt64 = UNIONTYPE_UINT64,
        kFloat = UNIONTYPE_FLOAT,
        /// <summary>
        /// kDouble, at 140, is the highest aliased tag; UNIONTYPE_STRING, at 141 just above it, has
        /// no k name.
        /// </summary>
        kDouble = UNIONTYPE_DOUBLE,
    }
}
