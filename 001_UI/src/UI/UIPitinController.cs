/*
 * Runs the pit-in screen. On Show it records the player's HP before calling HPRecover, locks the
 * player, starts a five-second countdown and passes these, with the shared game properties, to the
 * view. Hide reverses this: it clears the messages, disposes the countdown subscription and
 * unlocks the player, so each Show must be paired with a Hide. The exit button pops this UI and
 * releases the "pit" lock through UIHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIPitinController : UIController<UIPitinView>
    {

        private ReactiveProperty<float> nowEnProperty2 = new ReactiveProperty<float>();
        private ReactiveProperty<int> nowLimitTimeProperty = new ReactiveProperty<int>();
        private System.IDisposable limitTimeCountdown;
        private List<string> mogMsgList;
        private PCharacter player;
        private GameSceneData gameData;



        protected override IEnumerator Show()
        {
            gameData = GameSceneData.Instance;
            player = gameData.player;

            mogMsgList = new List<string>
            {
                "おつかれさまぁ～\nマシンと一緒に一息いれましょう～",
                "エネルギーを充電中だよ、\nちょっとまってねぇ～",
                "よしっ、充電完了～♪\nがんばっていってらっしゃ～い！",
            };

            // Copied before HPRecover, so the view starts from the HP the player had before
            // recovery. This is a snapshot of the value, not a link to the player's property.
            nowEnProperty2.Value = player.currentHPProperty.Value;
            player.HPRecover(1f);
            // Stays locked while the screen is open; Hide sets it back to false.
            player.isLock = true;

            // The countdown starts at 5 on each Show and loses one each second down to 0.
            nowLimitTimeProperty.Value = 5;
            // Interval keeps firing after zero; the Where filter only stops the decrements. The
            // value therefore rests at 0 until Hide disposes the subscription.
            limitTimeCountdown = Observable.Interval(System.TimeSpan.FromSeconds(1)).Where(_ => nowLimitTimeProperty.Value > 0).Subscribe(_ => nowLimitTimeProperty.Value--);
            view.Show(new UIPitinView.Model
            {
                nowEnProperty = nowEnProperty2,
                nowQuickProperty = player.currentDashDurrationProperty,
                nowCoinProperty = gameData.coinProperty,
                nowLimitTimeProperty = nowLimitTimeProperty,
                enMaxProperty = player.maxHPProperty,
                quickMax = MySetting.MaxDashDuration,
                recoveryTime = MySetting.PitInRecoveryTime,
                mogMsgList = mogMsgList,
                onButtonSetupClicked = OnButtonSetupClicked,
                onButtonExitClicked = OnButtonExitClicked,

                itemCountProerty = gameData.itemCountProperty,
                itemIds = gameData.itemList,
            });
            yield break;
        }

        protected override void Hide()
        {
            base.Hide();

            mogMsgList.SafeClear();
            limitTimeCountdown.SafeDispose();
            player.isLock = false;
        }


        private void OnButtonSetupClicked()
        {
            Debug.Log("SETUP");

        }

        private void OnButtonExitClicked()
        {
            Debug.Log("EXIT");
            UIHandler.Pop();
            UIHandler.UnLock("pit");
        }

        void OnGUI()
        {

        }

    }
}
