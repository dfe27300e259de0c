/*
 * Swaps an NGUI sprite, and a button's disabled sprite, for the image entry that matches the
 * game's selected language. It falls back to the English entry, and otherwise leaves the current
 * image in place. It localizes on Start and again on every later enable.
 */
using UnityEngine;
namespace UI
{
    public class UILocalizedImage : MonoBehaviour
    {
        [System.Serializable]
        public struct ImageData
        {
            public SystemLanguage Language;
            public Sprite NormalSprite;
            public Sprite DisabledSprite;
        }
        public ImageData[] DataList;

        /// <summary>
        /// Set in Start so that OnEnable, which runs before Start on the first enable, only
        /// re-localizes on later enables.
        /// </summary>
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
            // The language is stored as an int in GlobalData and cast to SystemLanguage to match
            // DataList entries; the first matching entry is used.
            SystemLanguage _Lang = (SystemLanguage)GlobalData.Instance.iLanguage;
            int iIndex = System.Array.FindIndex(DataList, _d_ => _d_.Language == _Lang);

            if (iIndex < 0)
            {
                iIndex = System.Array.FindIndex(DataList, _d_ => _d_.Language == SystemLanguage.English);

                if (iIndex < 0)
                {
                    // English Language Image 가 없으면 default image 로 사용.
                    return;
                }
            }

            // Without a UI2DSprite on this object nothing changes; the button's disabled sprite is
            // only replaced when the entry provides one.
            UI2DSprite sprite = GetComponent<UI2DSprite>();		
            
            if (null != sprite)
            {
                // 언어에 맞쳐서 이미지 세팅 Sprite + DisabledSprite
                ImageData _data = DataList[iIndex];
                sprite.sprite2D = _data.NormalSprite;

                UIButton button = GetComponent<UIButton>();
                if (null != button)
                {
                    if (null != _data.DisabledSprite)
                    {
                        button.disabledSprite2D = _data.DisabledSprite;      // NGUI
                    }                    
                }
            }
        }
    }
}
