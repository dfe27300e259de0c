namespace PelnoTia
{
    /// <summary>
    /// Base of the library's and the game's networked behaviours: a MonoBehaviour that reaches the
    /// NormerelView on its object.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private AlneTec.NormerelView m_normerelView;

        /// <summary>The object's NormerelView, looked up once it exists; null while there is none.</summary>
        public AlneTec.NormerelView normerelView
        {
            get
            {
                if (m_normerelView == null)
                {
                    m_normerelView = GetComponent<AlneTec.NormerelView>();
                }
                return m_normerelView;
            }
        }
    }
}
