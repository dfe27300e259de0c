/*
 * Shows and animates tutorial hint parts. Awake hides the circle, arrow, finger and OK button, and
 * callers then show the OK button or start a finger loop. FingerMoveUp and FingerMoveDown each
 * stop any running loop, place the left finger at a start height and build a looping DOTween
 * sequence toward a target height; FingerStop hides the finger and kills that sequence.
 */
using UnityEngine;
using DG.Tweening;
using Sprites;

namespace UI {
    /// <summary>
    /// チュートリアルのUI部品のコントローラー。
    /// 円や矢印が点滅したりする部品を管理する。
    /// 各チュートリアルで使われる部品は、ここにGameObjectを追加する。
    /// 所属はUIのゲームオブジェクトかUIObjectGeneratorのゲームオブジェクト。
    /// </summary>
    public class UITutorialPartsController : MonoBehaviour {

        /// <summary>
        /// プレイヤーキャラが回転する円
        /// </summary>
        [SerializeField]
        private GameObject goCircle;
        
        /// <summary>
        /// 矢印
        /// </summary>
        [SerializeField]
        private GameObject goArrow;
        
        /// <summary>
        /// 指
        /// </summary>
        [SerializeField]
        private GameObject goFinger;

        /// <summary>
        /// 左側の指
        /// </summary>
        [SerializeField]
        private GameObject goLeftFinger;

        /// <summary>
        /// 左側の指のタップ部分
        /// </summary>
        [SerializeField]
        private GameObject goLeftFingerTap;

        /// <summary>
        /// OKボタン
        /// </summary>
        [SerializeField]
        private GameObject goOK;

        /// <summary>
        /// 左側の指の画像
        /// </summary>
        [SerializeField]
        private UI2DSprite uiSpriteLeftFinger;


        /// <summary>
        /// Shown while the finger travels; the Up sprite and the tap mark replace it during each
        /// one-second pause.
        /// </summary>
        [SerializeField]
        private Sprite spriteLeftFinger_Down;

        [SerializeField]
        private Sprite spriteLeftFinger_Up;

        // 指ポインタアニメをコントロールするシーケンス
        private Sequence seqFinger;


        // Use this for initialization
        private void Awake() {
            CheckPrerequisite();
            
            // 最初は全部非表示にしておく。
            goCircle.SetActive(false);
            goArrow.SetActive(false);
            goFinger.SetActive(false);
            goOK.SetActive(false);
        }

        private void CheckPrerequisite() {
        }

        /// <summary>
        /// 指マーク用DOTweenシーケンスを準備
        /// </summary>
        /// <param name="i_fTargetYPos">指が上下に移動する場合の目標Yポジション</param>
        private Sequence SetupSequence(float i_fTargetYPos)
        {
            // Each cycle: Down sprite with the tap hidden, a one-second move to the target Y, Up
            // sprite with the tap shown, a one-second pause; SetLoops(-1) repeats it until killed.
            return DOTween.Sequence()
                .AppendCallback(() =>
                {
                    // 押下状態画像
                    uiSpriteLeftFinger.sprite2D = spriteLeftFinger_Down;
                    // タップ画像非表示
                    goLeftFingerTap.SetActive(false);
                })
                .Append(goLeftFinger.transform.DOLocalMoveY(i_fTargetYPos, 1f))
                .AppendCallback(() =>
                {
                    // 押上状態画像
                    uiSpriteLeftFinger.sprite2D = spriteLeftFinger_Up;
                    // タップ画像表示
                    goLeftFingerTap.SetActive(true);
                })
                .AppendInterval(1f)
                .SetLoops(-1);

        }

        /// <summary>
        /// 指を上にアニメさせる。
        /// </summary>
        public void FingerMoveUp()
        {
            // Stopping first kills any earlier loop so two sequences never move the finger at
            // once; it also hides goFinger, which the next line shows again.
            FingerStop();
            goFinger.SetActive(true);
            // The finger rises from -75 to 65, 140 units per cycle.
            goLeftFinger.transform.SetLocalYPos(-75f);
            seqFinger = SetupSequence(65f);
            seqFinger.Play();
        }

        /// <summary>
        /// 指を下にアニメさせる。
        /// </summary>
        public void FingerMoveDown()
        {
            FingerStop();
            goFinger.SetActive(true);
            // The finger drops from 55 to -195, 250 units per cycle.
            goLeftFinger.transform.SetLocalYPos(55f);
            seqFinger = SetupSequence(-195f);
            seqFinger.Play();
        }

        /// <summary>
        /// 指のアニメをストップさせる。
        /// </summary>
        public void FingerStop()
        {
            goFinger.SetActive(false);
            goLeftFingerTap.SetActive(false);
            // Null until a finger animation has first been started.
            if (seqFinger != null)
            {
                seqFinger.Kill();
            }
        }

        /// <summary>
        /// OKボタン表示／非表示切り替え
        /// </summary>
        public void ShowOK(bool i_bShow)
        {
            goOK.SetActive(i_bShow);
        }

        /// <summary>
        /// OKボタン表示中かどうかを返す
        /// </summary>
        public bool IsShowOK()
        {
            // activeSelf reflects only goOK's own flag, not whether its parents are active.
            return goOK.activeSelf;
        }

    }
}
