/*
 * Holds the lobby-list entry for a room and the local copy of the current room's settings. Room's
 * open setter and SetCustomParameters only send a request through NormerelNetwork.Peer and leave
 * the local values alone. Those values change only when Update applies a properties table.
 * playerCount is read from the network's player list rather than stored here.
 */
using System.Collections;

namespace PelnoTia
{
    /// <summary>A room of the lobby's list.</summary>
    public class RoomData
    {
        public RoomData(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
        public bool open { get; internal set; }
    }

    /// <summary>
    /// The room the local player is in. Changes go to the master, and each client's copy changes
    /// when the master's answer comes back.
    /// </summary>
    public class Room
    {
        public Room(string name, byte maxPlayers, bool isVisible, bool isOpen, Hashtable customParameters)
        {
            this.name = name;
            this.maxPlayers = maxPlayers;
            visible = isVisible;
            m_open = isOpen;
            // A null table becomes an empty one, so Update can add and remove custom keys without
            // a null check.
            this.customParameters = customParameters ?? new Hashtable();
        }

        private bool m_open;

        public string name { get; private set; }
        public byte maxPlayers { get; internal set; }
        public bool visible { get; internal set; }
        public Hashtable customParameters { get; private set; }

        public bool open
        {
            get { return m_open; }
            // The value is not stored here: m_open keeps its old value until Update sees key 0xfd.
            // With no Peer, the null-conditional call does nothing.
            set { AlneTec.NormerelNetwork.Peer?.SendIsOpenUpdate(value); }
        }

        public int playerCount
        {
            get { return AlneTec.NormerelNetwork.playerList.Length; }
        }

        public void SetCustomParameters(Hashtable parameters)
        {
            // As with open, customParameters stays unchanged until the change comes back through
            // Update.
            AlneTec.NormerelNetwork.Peer?.SendRoomParametersUpdate(parameters);
        }

        /// <summary>Applies room property changes: the keys 0xff, 0xfe, 0xfd, then custom ones (a null value removes).</summary>
        internal void Update(Hashtable properties)
        {
            foreach (DictionaryEntry entry in properties)
            {
                // A key that is not a byte is custom. A byte key other than 0xff, 0xfe or 0xfd
                // matches no branch and is ignored.
                if (!(entry.Key is byte))
                {
                    if (entry.Value == null)
                    {
                        customParameters.Remove(entry.Key);
                    }
                    else
                    {
                        customParameters[entry.Key] = entry.Value;
                    }
                }
                else if ((byte)entry.Key == 0xff)
                {
                    // This unboxing needs an actual byte. An int 8 under this key would throw
                    // InvalidCastException, and so would a null value.
                    maxPlayers = (byte)entry.Value;
                }
                else if ((byte)entry.Key == 0xfe)
                {
                    visible = (bool)entry.Value;
                }
                else if ((byte)entry.Key == 0xfd)
                {
                    m_open = (bool)entry.Value;
                }
            }
        }
    }
}
