using UnityEngine;
using PelnoTia;

namespace PelnoTia.Definitions
{
    //
    //  QUANOVEL event codes
    //


    #region Internal MonoBehaviours and Enums
    internal class QuanovelEvent {
        /// <summary>(200) Codes for remote procedure call (RPC).</summary>
        /// <remarks>(RPC does not buffer inner data.)</remarks>
        public const byte RPC = 200;

        /// <summary>(201) Codes for PhotonView Serialization.</summary>
        public const byte SendSerialize = 201;

        /// <summary>(202) Codes for creating GameObject/PhotonView over the network.</summary>
        public const byte Instantiation = 202;

        /// <summary>(203) Event for CloseConnection (by server MasterClient).</summary>
        public const byte CloseConnection = 203;

        /// <summary>(204) Codes for destroying GameObject/PhotonView over the network.</summary>
        public const byte Destroy = 204;

        /// <summary>(205) Code for removing cached RPCs from a client's buffer.</summary>
        /// <remarks>Used by the server when leaving and no reliable RPCs gotta be sent.</remarks>
        public const byte RemoveCachedRPCs = 205;

        /// <summary>(206) Codes for PhotonView Reliable Serialization.</summary>
        public const byte SendSerializeReliable = 206;

        /// <summary>(207) Code for DestroyPlayer.</summary>
        public const byte DestroyPlayer = 207;

        /// <summary>(208) Code for AssignMaster.</summary>
        public const byte AssignMaster = 208;

        /// <summary>(209) Codes for PhotonView OwnershipRequest.</summary>
        public const byte OwnershipRequest = 209;

        /// <summary>(210) Codes for PhotonView Ownership Transfer.</summary>
        public const byte OwnershipTransfer = 210;

        /// <summary>(211) Code for VacantViewIds.</summary>
        public const byte VacantViewIds = 211;

        //
        //  QUANOVEL event codes
        //

        /// <summary>(212) Synchronize number of players when they are in the same scene.</summary>
        public const byte AddSyncPlayerInstance = 212;

    }
    #endregion

    //
    //  RPC parameter codes
    //
    public static class QuanovelRPCCode {
        /// <summary>
        /// Index codes for RPC parameters: ViewID is left at the int default 0, then LevelPrefix 1,
        /// MethodName 2, MethodParameters 3. These are mutable statics, so any change alters all
        /// later lookups.
        /// </summary>
        public static int ViewID;
        public static int LevelPrefix = 1;
        public static int MethodName = 2;
        public static int MethodParameters = 3;
    }
}
