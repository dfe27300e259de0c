/*
 * Plays a dialogue sequence with Spine characters, either for the game flow or for the tutorial.
 * Awake finds the message label, the next and skip buttons and three character objects, and
 * initializes their SkeletonAnimation components. Show subscribes to the model's message number.
 * Each value that is not above msgEndProperty builds a text key and sets the label to its
 * localized text. It then calls ProcCharacterAnimation, which decides which characters are active.
 * Through the two Set methods, it also restarts each shown character on track 0. The animation
 * comes from a per-level table indexed by message number minus one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UniRx;
using UnityEngine;
using System.Linq;
using Spine.Unity;

namespace UI
{
    public class UIGameFlowView : UIView
    {
        #region Public

        // Model定義
        public class Model
        {
            /// <summary>
            /// Chooses the branch in the message subscription and in both animation methods. Those
            /// places handle only GameFlow and Tutorial.
            /// </summary>
            public eGameFlowType type; //ゲームの種類

            public ReactiveProperty<int> levelProperty; //ゲームのレベル
            public ReactiveProperty<int> rankProperty; //ゲームのランク

            /// <summary>
            /// Each new value drives one message step. The subscription reads the other properties'
            /// current Value at that moment and does not subscribe to them. So a change to level,
            /// rank or end alone does not refresh the display.
            /// </summary>
            public ReactiveProperty<int> msgProperty; //会話の番号
            /// <summary>
            /// Upper bound for shown messages. Any msgProperty value above it is ignored. For
            /// example, with end 5 a value of 6 leaves the label and the characters unchanged.
            /// </summary>
            public ReactiveProperty<int> msgEndProperty; //終了したメッセージの切り替え番号

            /// <summary>
            /// Show stores these two actions and the button handlers call them. Each new Show
            /// replaces them.
            /// </summary>
            public Action onButtonNextClicked; //次のボタン
            public Action onButtonSkipClicked; //スキップボタン
        }

        #endregion
        #region Private
        //キャラクタオブジェクト
        private GameObject goMogChan = null;
        private GameObject goRivalBoy = null;
        private GameObject goRivalGirl = null;

        //キャラクタスパイン
        private SkeletonAnimation spineMogChan = null;
        private SkeletonAnimation spineRivalBoy = null;
        private SkeletonAnimation spineRivalGirl = null;

        //テキスト
        UILabel msgLabel;

        //ボタン
        UIButton buttonNext;
        UIButton buttonSkip;


        // 自身が呼ばれるときのコールバック.
        Action onButtonNext = null;
        Action onButtonSkip = null;

        /// <summary>
        /// Each Show creates a new one and Hide disposes it, which ends the message subscription.
        /// </summary>
        private CompositeDisposable disposables;

        #region ボタン押下時のコールバック

        //次へボタン
        public void OnButtonNextClicked()
        {
            // Throws NullReferenceException if clicked before Show has stored a callback or after
            // OnDestroy has cleared it.
            onButtonNext();
        }
        //スキップ
        public void OnButtonSkipClicked()
        {
            onButtonSkip();
        }

        /// <summary>
        /// Sceneの初期化完了時に呼ばれる
        /// </summary>
        void Awake()
        {

            // These child paths must exist under this view. Find returns null for a missing one,
            // and the GetComponent or gameObject access that follows then throws.
            msgLabel = transform.Find("PanelLabel/Label").GetComponent<UILabel>();
            buttonNext = transform.Find("Panel/ButtonNext").GetComponent<UIButton>();
            buttonSkip = transform.Find("Panel/ButtonSkip").GetComponent<UIButton>();

            goMogChan = transform.Find("Panel/Spain_MogChan").gameObject;
            goRivalBoy = transform.Find("Panel/Spain_Rival_001").gameObject;
            goRivalGirl = transform.Find("Panel/Spain_Rival_002").gameObject;

            // GetComponentInChildren searches the object itself as well as its children. The
            // SkeletonAnimation can sit on the character object or anywhere below it.
            spineMogChan = goMogChan.GetComponentInChildren<SkeletonAnimation>();
            spineRivalBoy = goRivalBoy.GetComponentInChildren<SkeletonAnimation>();
            spineRivalGirl = goRivalGirl.GetComponentInChildren<SkeletonAnimation>();
            // Prepares each skeleton so that AnimationState exists before the first message sets
            // an animation on it. Passing false does not force a rebuild of a skeleton that is
            // already valid.
            spineMogChan.Initialize(false);
            spineRivalBoy.Initialize(false);
            spineRivalGirl.Initialize(false);

            // The buttons call the public handlers, which in turn call whatever callbacks Show
            // stores later.
            EventDelegate.Add(buttonNext.onClick, this.OnButtonNextClicked);
            EventDelegate.Add(buttonSkip.onClick, this.OnButtonSkipClicked);

        }
        void OnDestroy()
        {

            // Removes the handlers added in Awake, then clears the stored callbacks so they are no
            // longer referenced.
            EventDelegate.Remove(buttonNext.onClick, this.OnButtonNextClicked);
            EventDelegate.Remove(buttonSkip.onClick, this.OnButtonSkipClicked);
            onButtonNext = null;
            onButtonSkip = null;
        }

        #endregion

        #endregion

        #region ビューメソッド

        /// <summary>
        /// サブUIの表示を行う(オーバーライドメソッド)
        /// </summary>
        /// <param name="input">引数群</param>
        public override void Show(params object[] input)
        {
            // 引数を取得
            var model = input[0] as Model;

            // このViewが破棄された時に、まとめて購読解除できるようにしておく
            disposables = new CompositeDisposable();

            // テキストを監視
            model.msgProperty.Subscribe(msg => {

                // Skips messages beyond the end number. The comparison uses the end value that is
                // current when msg changes.
                if (model.msgEndProperty.Value >= msg)
                {
                    string str = null;

                    switch (model.type)
                    {
                        case eGameFlowType.GameFlow:
                            // Game flow keys join level, rank and message number with no
                            // separator. For example, level 2, rank 1, message 3 gives g213.
                            str = string.Format("g{0}{1}{2}", model.levelProperty.Value, model.rankProperty.Value, msg);
                            break;
                        case eGameFlowType.Tutorial:
                            // Tutorial keys use only the message number. For example, message 4
                            // gives t4.
                            str = string.Format("t{0}", msg);
                            break;
                    }
                    // For a type the switch does not cover, str stays null and is passed to
                    // GetText as it is.
                    this.msgLabel.text = LocalizedDataManager.GetText(str);
                    // Characters are updated after the text, using the same level, rank and
                    // message number that built the key.
                    this.ProcCharacterAnimation(model.type, model.levelProperty.Value
                        , model.rankProperty.Value, msg);
                }


            }).AddTo(disposables);


            // コールバックをプロパティで共有する

            // 自身が呼ばれるときにコールバックを格納しておく.
            onButtonNext = model.onButtonNextClicked;
            // UniRx's ReactiveProperty sends its current value on Subscribe. So the first message
            // and its characters are processed inside Show, before these callbacks are stored.
            onButtonSkip = model.onButtonSkipClicked;

        }
        /// <summary>
        /// Returns true for every type, level, rank and message, so the MogChan object is always
        /// active.
        /// </summary>
        private bool ShowMogChan(eGameFlowType i_eType, int i_iLevel, int i_iRank, int i_iMsg)
        {
            return true;
        }
        /// <summary>
        /// Rivals appear only in the game flow at rank 1, and only on the message numbers listed
        /// for levels 2 to 4. Any other level leaves the list null and returns false.
        /// </summary>
        private bool ShowRivals(eGameFlowType i_eType, int i_iLevel, int i_iRank, int i_iMsg)
        {
            bool bResult = false;

            if(i_eType == eGameFlowType.GameFlow && i_iRank == 1)
            {
                ReadOnlyCollection<int> m_MsgForSpinePlayingOnly = null;

                switch (i_iLevel)
                {
                    case 2:
                        // At level 2, rivals show on messages 3 to 6. Message 2 returns false, and
                        // ProcCharacterAnimation then hides both rivals.
                        m_MsgForSpinePlayingOnly = (new List<int>() { 3, 4, 5, 6 }).AsReadOnly();
                        break;
                    case 3:
                        m_MsgForSpinePlayingOnly = (new List<int>() { 2, 3, 4 }).AsReadOnly();
                        break;
                    case 4:
                        m_MsgForSpinePlayingOnly = (new List<int>() { 1, 2 }).AsReadOnly();
                        break;
                }
                if(m_MsgForSpinePlayingOnly != null)
                {
                    if(m_MsgForSpinePlayingOnly.Contains(i_iMsg) == true)
                    {
                        bResult = true;
                    }
                }
            }
            return bResult;
        }
        /// <summary>
        /// Chooses an animation for each rival from a per-level table indexed by message number
        /// minus one. An entry of -1 leaves that rival's current animation playing. The table
        /// lengths cover every message that ShowRivals lets through for the same level.
        /// </summary>
        private void SetRivalSpineAnimation(eGameFlowType i_eType, int i_iLevel, int i_iRank, int i_iMsg)
        {
            string strBoyAnim = "rival_001_001";
            string strGirlAnim = "rival_002_001";
            int iBoyAnimInd = -1;
            int iGirlAnimInd = -1;

            if (i_eType == eGameFlowType.GameFlow && i_iRank == 1)
            {
                ReadOnlyCollection<int> m_IntroForRivalsBoy = null;
                ReadOnlyCollection<int> m_IntroForRivalsGirl = null;

                switch (i_iLevel)
                {
                    case 2:
                        m_IntroForRivalsBoy = (new List<int>() { -1, -1, 11, -1, 10, 9, -1 }).AsReadOnly();
                        m_IntroForRivalsGirl = (new List<int>() { -1, -1, 2, -1, -1, 12, -1 }).AsReadOnly();
                        // At level 2 the boy is drawn over the girl because he gets the higher
                        // sortingOrder.
                        goRivalBoy.GetComponent<MeshRenderer>().sortingOrder = 2; //手前に
                        goRivalGirl.GetComponent<MeshRenderer>().sortingOrder = 1; 
                        break;
                    case 3:
                        m_IntroForRivalsBoy = (new List<int>() { -1, 6, -1, 12, -1 }).AsReadOnly();
                        m_IntroForRivalsGirl = (new List<int>() { -1, 3, 10, 14, -1 }).AsReadOnly();
                        // Only level 3 message 3 raises the girl to order 3. Other level 3
                        // messages keep the sorting orders that were last set.
                        if (i_iMsg == 3) //ここだけ別格みたいです
                        {
                            goRivalGirl.GetComponent<MeshRenderer>().sortingOrder = 3;
                        }
                        break;
                    case 4:
                        m_IntroForRivalsBoy = (new List<int>() { 15, 14, -1, -1 }).AsReadOnly();
                        m_IntroForRivalsGirl = (new List<int>() { 15, 16, -1, -1 }).AsReadOnly();
                        goRivalBoy.GetComponent<MeshRenderer>().sortingOrder = 2; //手前に
                        goRivalGirl.GetComponent<MeshRenderer>().sortingOrder = 1;
                        break;
                }
                //連結用配列の作成後、そこから２人分の指定するアニメーション番号を配列挿入
                iBoyAnimInd = m_IntroForRivalsBoy[i_iMsg - 1];
                // Message numbers start at 1, hence the minus one. At level 2 message 3, the
                // entries read are 11 for the boy and 2 for the girl.
                iGirlAnimInd = m_IntroForRivalsGirl[i_iMsg - 1];

            }
            //ライバル少年のアニメーション作成、挿入

            if (iBoyAnimInd != -1)
            {
                // {0:000} pads the index to three digits. So 11 gives rival_001_011, and the
                // girl's 2 gives rival_002_002.
                strBoyAnim = string.Format("rival_001_{0:000}", iBoyAnimInd);
                // Clearing the tracks first stops the current animation, so the new one starts
                // alone on track 0. The false argument makes it play once without looping.
                spineRivalBoy.AnimationState.ClearTracks(); //トラックをクリア（今のアニメーションを消す)
                spineRivalBoy.AnimationState.SetAnimation(0, strBoyAnim, false);//開始
            }
            if (iGirlAnimInd != -1)
            {
                //ライバル少女のアニメーション作成、アニメーション挿入           実数字を３桁にのばす
                strGirlAnim = string.Format("rival_002_{0:000}", iGirlAnimInd);
                spineRivalGirl.AnimationState.ClearTracks(); //トラックをクリア（今のアニメーションを消す)
                spineRivalGirl.AnimationState.SetAnimation(0, strGirlAnim, false);//開始
            }


        }
        /// <summary>
        /// Chooses MogChan's animation. The tutorial uses one 13-entry table indexed by message.
        /// The game flow at rank 1 uses a per-level table for levels 2 to 5, and every other rank
        /// uses index 5.
        /// </summary>
        private void SetMogChanSpineAnimation(eGameFlowType i_eType, int i_iLevel, int i_iRank, int i_iMsg)
        {
            string strAnim = "mogchan_002";
            int iAnimInd = -1;

            if (i_eType == eGameFlowType.Tutorial)
            {
                // For example, tutorial message 5 reads entry 4, which is 8, and that plays
                // mogchan_008.
                ReadOnlyCollection<int> m_IntroForTutorial = (new List<int>() { 7, 1, 7, 7, 8, 7, 1, 7, 2, 7, 2, 7, 11 }).AsReadOnly();
                iAnimInd = m_IntroForTutorial[i_iMsg - 1];
            }
            else if (i_eType == eGameFlowType.GameFlow)
            {
                if (i_iRank == 1)
                {
                    ReadOnlyCollection<int> m_IntroForMog = null;
                    switch (i_iLevel)
                    {
                        case 2:
                            m_IntroForMog = (new List<int>() { 1, 7, -1, 1, -1, 1, 12 }).AsReadOnly();
                            break;
                        case 3:
                            m_IntroForMog = (new List<int>() { 7, -1, -1, 8, 12 }).AsReadOnly();
                            break;
                        case 4:
                            m_IntroForMog = (new List<int>() { -1, -1, 7, 10 }).AsReadOnly();
                            break;
                        case 5:
                            m_IntroForMog = (new List<int>() { 5 }).AsReadOnly();
                            break;
                    }
                    // Same 1-based lookup as the rival tables. At level 3 message 4 the entry is
                    // 8, which gives mogchan_008.
                    iAnimInd = m_IntroForMog[i_iMsg - 1];
                }
                else
                {
                    // In the game flow, every rank other than 1 plays mogchan_005, whatever the
                    // message number.
                    iAnimInd = 5; //最後に挨拶のはず
                }
            }

            if (iAnimInd != -1)
            {
                strAnim = string.Format("mogchan_{0:000}", iAnimInd);
                spineMogChan.AnimationState.ClearTracks(); //トラックをクリア（今のアニメーションを消す)
                spineMogChan.AnimationState.SetAnimation(0, strAnim, false);//開始
            }
            else
            {
                // A -1 entry still resets the skeleton. mogchan_002 is set on track 0, and the
                // returned entry's end time is set to 0, so the animation does not play on from
                // there.
                spineMogChan.AnimationState.ClearTracks(); //トラックをクリア（今のアニメーションを消す)
                var animObj = spineMogChan.AnimationState.SetAnimation(0, "mogchan_002", false);//開始
                animObj.AnimationEnd = 0.0f;    //アニメーション再生しない
                
            }
        }
        /// <summary>
        /// Sets each character active or inactive before choosing its animation, so an inactive
        /// character is never given a new animation. Both rivals share one visibility result.
        /// </summary>
        private void ProcCharacterAnimation(eGameFlowType i_eType, int i_iLevel, int i_iRank, int i_iMsg)
        {
            bool bShowMogChan = ShowMogChan(i_eType, i_iLevel, i_iRank, i_iMsg);
            goMogChan.SetActive(bShowMogChan);
            if (bShowMogChan == true)
            {
                SetMogChanSpineAnimation(i_eType, i_iLevel, i_iRank, i_iMsg);
            }

            bool bShowRivals = ShowRivals(i_eType, i_iLevel, i_iRank, i_iMsg);
            goRivalBoy.SetActive(bShowRivals);
            goRivalGirl.SetActive(bShowRivals);
            if (bShowRivals == true)
            {
                SetRivalSpineAnimation(i_eType, i_iLevel, i_iRank, i_iMsg);
            }
        }


        /// <summary>
        /// サブUIの非表示を行う
        /// </summary>
        override public void Hide()
        {
            // サブスクリプションを開放する
            disposables.SafeDispose();

        }

        /// <summary>
        /// UI操作できないようにする
        /// </summary>
        public override void OnLock()
        {
            // 処理なし
        }

        /// <summary>
        /// UI操作できるようにする
        /// </summary>
        public override void OnUnLock()
        {
            // 処理なし
        }

        #endregion

    }
}
