namespace quanovel.STREAM
{
    /// <summary>
    /// Values 0 to 2 equal NormerelTargets All, Others and Host.
    /// </summary>
    public enum ROOM_RPC_NORMEREL_TARGETS
    {
        NORMEREL_TARGETS_ALL = 0,
        NORMEREL_TARGETS_OTHERS = 1,
        NORMEREL_TARGETS_HOST = 2, //<! RoomServerを経由した場合は、ルームマスターに対してRPC
    }
}
