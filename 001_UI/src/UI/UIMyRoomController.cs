/*
 * Shows the room menu view with its button callbacks wired to this controller, and polls network
 * status in a coroutine to swap a status icon. Show gives the view a model of six handlers, then
 * ends at once. Start launches a loop that checks a global connection flag every 15 seconds and
 * changes the sprite only when the status differs from the last check. OnDestroy stops that loop
 * before the base cleanup runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class UIMyRoomController : UIController<UIMyRoomView>
    {
        #region Private Enumerations

        private enum eNetworkStatus
        {
            Green,
            Yellow,
            Red
        }

        #endregion

        #region Private Variables

        [SerializeField] private UI2DSprite uiNetworkStatus;
        [SerializeField] private Sprite spriteNetworkStatus_Green;
        [SerializeField] private Sprite spriteNetworkStatus_Yellow;
        [SerializeField] private Sprite spriteNetworkStatus_Red;

        #endregion

        #region Public Methods

        protected override IEnumerator Show()
        {
            view.Show(new UIMyRoomView.Model
            {
                onButtonGuestClicked = OnButtonGuestClicked,
                onButtonHostClicked = OnButtonHostClicked,
                onButtonStandaloneClicked = OnButtonStandaloneClicked,
                onButtonGarageClicked = OnButtonGarageClicked,
                onButtonSetupClicked = OnButtonSetupClicked,
                onButtonHelpClicked = OnButtonHelpClicked
            });

            yield break;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the global connection flag to a status: Green when connected, Red when not.
        /// </summary>
        private eNetworkStatus CheckNetworkStatus()
        {
            eNetworkStatus _eReturnValue = eNetworkStatus.Green;

            if (!GlobalData.bHasNetworkConnection)
            {
                _eReturnValue = eNetworkStatus.Red;
            }

            return _eReturnValue;
        }

        /// <summary>
        /// The last status starts at Green, so while the connection is up the sprite set in the
        /// scene is left as it is. Only a change, such as Green to Red after a disconnect,
        /// reassigns the sprite.
        /// </summary>
        private IEnumerator UpdateNetworkStatus()
        {
            // One cached wait object is reused on every pass, so the loop does not allocate a new
            // one each time.
            WaitForSeconds _Wait = new WaitForSeconds(15f);
            eNetworkStatus _eCurrentStatus = eNetworkStatus.Green;
            eNetworkStatus _ePreviousStatus = eNetworkStatus.Green;

            while (true)
            {
                _eCurrentStatus = CheckNetworkStatus();
                if (_ePreviousStatus != _eCurrentStatus)
                {
                    switch (_eCurrentStatus)
                    {
                        case eNetworkStatus.Green:
                            uiNetworkStatus.sprite2D = spriteNetworkStatus_Green;
                            break;
                        case eNetworkStatus.Yellow:
                            uiNetworkStatus.sprite2D = spriteNetworkStatus_Yellow;
                            break;
                        case eNetworkStatus.Red:
                            uiNetworkStatus.sprite2D = spriteNetworkStatus_Red;
                            break;
                        default:
                            break;
                    }
                    _ePreviousStatus = _eCurrentStatus;
                }
                yield return _Wait;
            }
        }

        #endregion

        private void Start()
        {
            StartCoroutine( UpdateNetworkStatus() );
        }

        /// <summary>
        /// Stopping the coroutines first ends the endless status loop, so it no longer writes to
        /// the sprite after teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            StopAllCoroutines();
            base.OnDestroy();
        }

        private void OnButtonGuestClicked() { }

        private void OnButtonHostClicked() { }

        private void OnButtonStandaloneClicked() { }

        private void OnButtonGarageClicked() { }

        private void OnButtonSetupClicked() { }

        private void OnButtonHelpClicked() { }
    }
}
