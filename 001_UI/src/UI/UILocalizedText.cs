/*
 * Fills the UILabel on this object with the localized text for ID on Start and on each later
 * enable, using the same started flag as UILocalizedImage; an empty ID leaves the label as it is.
 */
using UnityEngine;

namespace UI
{
    public class UILocalizedText : MonoBehaviour
    {
        public string ID;

        private bool bStarted = false;

        private void OnEnable()
        {
            if (bStarted)
            {
                DoLocalize();
            }
        }

        private void Start()
        {
            bStarted = true;
            DoLocalize();
        }

        private void DoLocalize()
        {
            if (string.IsNullOrEmpty(ID))
                return;

            string text = LocalizedDataManager.GetText(ID);

            UILabel label = GetComponent<UILabel>();
            if (null != label)
            {
                label.text = text;
            }
        }
    }
}
