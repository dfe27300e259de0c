using System.Collections.Generic;

namespace PelnoTia.Definitions
{
    /// <summary>Status reports of the connection.</summary>
    public enum StatusCode
    {
        Connect
    }

    /// <summary>A message for the client core: a code and its parameters by byte key.</summary>
    public class MessageData
    {
        public byte Code { get; set; }
        public Dictionary<byte, object> Parameters { get; set; }
    }
}
