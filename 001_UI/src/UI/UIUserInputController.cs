/*
 * Connects the on-screen controls to the current player. Show passes the player's key handlers to
 * the view, directly for up and down and through lambdas for the rest, along with the gear type
 * property and the player itself.
 */
using System.Collections;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIUserInputController : UIController<UIUserInputView>
    {

        private PCharacter player;
        private GameSceneData gameData;


        protected override IEnumerator Show()
        {
            gameData = GameSceneData.Instance;
            // Taken once. Unlike the play HUD, this Show does not wait for the player to exist.
            player = gameData.player;

            view.Show(new UIUserInputView.Model
            {
                onUpPressing = player.UpKeyMotionOnUpdate,
                onDownPressing = player.DownKeyMotionOnUpate,
                onLeftClicked = () => { player.LeftKeyClicked(); },
                onRightClicked = () => { player.RightKeyClicked(); },
                onLeftClickedAuto = (bool ison) => { player.LeftKeyClickedAuto(ison); },
                onCenterClicked = () => { player.CenterKeyClicked(); },
                gearTypeProperty = player.gearTypeProperty,
                playerCharacter = player,
            });

            yield break;
        }

        protected override void Hide()
        {
            base.Hide();

        }
    }
}
