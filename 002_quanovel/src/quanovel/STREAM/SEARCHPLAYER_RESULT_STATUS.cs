/*
 * Search status rising from 0 for offline to 2 for in a room.
 */
namespace quanovel.STREAM
{
    public enum SEARCHPLAYER_RESULT_STATUS
    {
        SEARCHPLAYER_IS_OFFLINE = 0,
        SEARCHPLAYER_IS_ONLINE = 1,
        SEARCHPLAYER_IS_IN_ROOM = 2,
    }
}
