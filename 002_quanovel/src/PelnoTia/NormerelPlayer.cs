using System.Collections;

namespace PelnoTia
{
    /// <summary>
    /// A player of the room. IDs start at 1; the local player has ID 0 outside a room. The name
    /// travels under the parameter key (byte)0xff and is kept apart from customParameters.
    /// </summary>
    public class NormerelPlayer
    {
        public NormerelPlayer(int id, bool isLocal)
        {
            ID = id;
            this.isLocal = isLocal;
            name = string.Empty;
            customParameters = new Hashtable();
        }

        public int ID { get; internal set; }
        public bool isLocal { get; private set; }
        public string name { get; internal set; }
        public Hashtable customParameters { get; private set; }

        /// <summary>Merges changed parameters: a null value removes its key, (byte)0xff sets the name.</summary>
        internal void UpdateCacheParameters(Hashtable parameters)
        {
            if (parameters == null)
            {
                return;
            }
            foreach (DictionaryEntry entry in parameters)
            {
                if (entry.Key is byte && (byte)entry.Key == 0xff)
                {
                    name = (string)entry.Value;
                }
                else if (entry.Value == null)
                {
                    customParameters.Remove(entry.Key);
                }
                else
                {
                    customParameters[entry.Key] = entry.Value;
                }
            }
        }

        public override string ToString()
        {
            return "#" + ID + " " + name;
        }
    }
}
