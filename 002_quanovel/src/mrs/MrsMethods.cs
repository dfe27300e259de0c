using System.Collections.Generic;

namespace mrs
{
    /// <summary>
    /// The result of a lobby or room step for the client core: the step's code, its result (0 or
    /// above is success, below is an ERRORCODE_ID) and its values under the A.StepValueKey keys.
    /// </summary>
    internal class MrsMethods
    {
        private readonly Dictionary<byte, object> m_parameters = new Dictionary<byte, object>();

        public byte Code { get; private set; }
        public short Result { get; private set; }

        public void SetCode(byte code)
        {
            Code = code;
        }

        public void SetResult(short result)
        {
            Result = result;
        }

        public Dictionary<byte, object> GetValues()
        {
            return m_parameters;
        }
    }
}
