/*
 * Runs the treasure-box slot roulette. AddTreasure loads a weighted item table from JSON for each
 * box and queues it. DoLotterySlotRecursively then plays the boxes one at a time as a timed reel
 * animation, using the isLock flag so only one runs, and each finished slot passes the won item to
 * the caller's callback and starts the next. While boxes wait, red or blue icons in stockArray
 * show how many, and StokTreasureBox shifts them forward after each slot. LotteryForNPC makes the
 * same weighted draw with no queue or animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Entity;
using MobileStaffRoll;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI {
    public class UITreasureSlotManager : MonoBehaviour {
        private SoundManager soundManager;
        /// <summary>
        /// Boxes waiting for their slot; the box being played has already been dequeued, so Count
        /// is the number still waiting.
        /// </summary>
        private readonly Queue<LotteryModel> lotteryModelQueue = new Queue<LotteryModel>();
        [SerializeField] private GameObject treasureBoxBlue;
        [SerializeField] private GameObject treasureBoxRed;
        [SerializeField] private GameObject treasureBoxOpenBlue;
        [SerializeField] private GameObject treasureBoxOpenRed;
        [SerializeField] private GameObject treasureBoxEnd;
        [SerializeField] private GameObject treasureBoxGet;
        /// <summary>
        /// Waiting-box icons for positions 2 to 4, one red and one blue per position; the WaitEnd
        /// objects below are the short animations played when those icons shift.
        /// </summary>
        [SerializeField] private GameObject treasureBoxWaitBlue2;
        [SerializeField] private GameObject treasureBoxWaitRed2;
        [SerializeField] private GameObject treasureBoxWaitBlue3;
        [SerializeField] private GameObject treasureBoxWaitRed3;
        [SerializeField] private GameObject treasureBoxWaitBlue4;
        [SerializeField] private GameObject treasureBoxWaitRed4;
        [SerializeField] private GameObject treasureBoxWaitEndBlue2;
        [SerializeField] private GameObject treasureBoxWaitEndBlue3;
        [SerializeField] private GameObject treasureBoxWaitEndBlue4;
        [SerializeField] private GameObject treasureBoxWaitEndRed2;
        [SerializeField] private GameObject treasureBoxWaitEndRed3;
        [SerializeField] private GameObject treasureBoxWaitEndRed4;
        
        /// <summary>
        /// Base reel duration in seconds, halved by GetSlotTimeAdjusted when three or more boxes
        /// wait.
        /// </summary>
        private const float SlotTime = 4f;
        private readonly UI2DSprite[] itemIconSp = new UI2DSprite[7];
        private UI2DSprite itemIconGet;
        private SpriteLoader spriteLoader4itemAtlas;
        /// <summary>
        /// True while a slot is playing; blocks DoLotterySlotRecursively from starting a second
        /// one.
        /// </summary>
        private bool isLock;
        private bool slotStart;

        /// <summary>
        /// Waiting icons currently shown, by position; only indexes 1 to 3 are used.
        /// </summary>
        private GameObject[] stockArray = new GameObject[4];

        private GameObject[] stockAniArray = new GameObject[4];

        /// <summary>
        /// Draws an item for a non-player without queuing or animation; the result goes straight to
        /// onDone once the JSON has loaded.
        /// </summary>
        public void LotteryForNPC(eMapObject treasureBoxEnum, Action<eRaceItem> onDone) {
            // The two-digit {0:00} placeholder takes the box type's number, so each type has its
            // own table file.
            var path = "Json/TreasureSlot{0:00}.json";

            JsonUtilityWrapper.LoadFromJsonAsyncObservable<TreasureSlotModel>(path.Fmt((int) treasureBoxEnum.GetMyType()))
                .Subscribe(
                    model => {
                        var winningItemEnum = eRaceItem.none;
                        // Random.value lies in [0,1]; a roll at or above the sum of all ratios
                        // matches no entry and leaves the result none.
                        var rnd = UnityEngine.Random.value;
                        var totalRatio = 0f;
                        // Entries are sorted by ascending ratio, so the cumulative walk visits the
                        // rarest items first.
                        var lotteryModel = new LotteryModel {
                            treasureBoxEnum = treasureBoxEnum,
                            itemEnumAndRatios = model.slotElementModels
                                .Select(m => new Tuple<eRaceItem, float>(m.item, m.ratio))
                                .OrderBy(tuple => tuple.Item2)
                                .ToArray(),
                            onDone = null
                        };

                        // Cumulative weighted pick: with ratios 0.1, 0.3, 0.6 and a roll of 0.35,
                        // totals run 0.1 then 0.4, so the second item wins.
                        for (int i = 0, It = lotteryModel.itemEnumAndRatios.Length; i < It; i++) {
                            totalRatio += lotteryModel.itemEnumAndRatios[i].Item2;
                            if (rnd < totalRatio) {
                                winningItemEnum = lotteryModel.itemEnumAndRatios[i].Item1;
                                break;
                            }
                        }

                        if (winningItemEnum == eRaceItem.none) {
                            Debug.LogError("LotteryForNPC Error");
                        }

                        // onDone here is the method argument, not the model field, which is set to
                        // null above.
                        onDone?.Invoke(winningItemEnum);
                    },
                    Debug.LogError
                )
                .AddTo(gameObject);
        }

        /// <summary>
        /// Queues one box for the player; inIsWithThunder picks the table variant whose file name
        /// ends in _Thunder.
        /// </summary>
        public void AddTreasure(eMapObject treasureBoxEnum, Action<eRaceItem> onDone, bool inIsWithThunder) {
            string path = inIsWithThunder ? "Json/TreasureSlot{0:00}_Thunder.json" : "Json/TreasureSlot{0:00}.json";

            JsonUtilityWrapper.LoadFromJsonAsyncObservable<TreasureSlotModel>(
                    path.Fmt((int) treasureBoxEnum.GetMyType()))
                .Subscribe(
                    model => {
                        lotteryModelQueue.Enqueue(new LotteryModel {
                            treasureBoxEnum = treasureBoxEnum,
                            itemEnumAndRatios = model.slotElementModels
                                .Select(m => new Tuple<eRaceItem, float>(m.item, m.ratio))
                                .OrderBy(tuple => tuple.Item2)
                                .ToArray(),
                            onDone = onDone
                        });

                        // If no slot is running this dequeues the new box at once, so the checks
                        // below then see zero and show no waiting icon.
                        DoLotterySlotRecursively();


                        // A count of 1, 2 or 3 means that many boxes wait behind the running slot,
                        // and the icon for that position is shown in the new box's colour;
                        // treasure_one is red, any other type blue. Beyond three no new icon
                        // appears.
                        if (lotteryModelQueue.Count(_ => true) == 1) {
                            stockArray[1] = treasureBoxEnum == eMapObject.treasure_one
                                ? treasureBoxWaitRed2
                                : treasureBoxWaitBlue2;
                            stockArray[1].SetActive(true);
                        }

                        if (lotteryModelQueue.Count(_ => true) == 2) {
                            stockArray[2] = treasureBoxEnum == eMapObject.treasure_one
                                ? treasureBoxWaitRed3
                                : treasureBoxWaitBlue3;
                            stockArray[2].SetActive(true);
                        }

                        if (lotteryModelQueue.Count(_ => true) == 3) {
                            stockArray[3] = treasureBoxEnum == eMapObject.treasure_one
                                ? treasureBoxWaitRed4
                                : treasureBoxWaitBlue4;
                            stockArray[3].SetActive(true);
                        }
                    },
                    Debug.LogError
                )
                .AddTo(gameObject);
        }

        /// <summary>
        /// Starts the next queued box when none is running; the slot observable's completion clears
        /// isLock and calls back here, so the queue plays in order.
        /// </summary>
        private void DoLotterySlotRecursively() {
            if (isLock || lotteryModelQueue.Count(_ => true) == 0) return;
            isLock = true;
            DoLotterySlot(lotteryModelQueue.Dequeue())
                .Subscribe(
                    _ => {
                        isLock = false;
                        DoLotterySlotRecursively();
                    })
                .AddTo(gameObject);
        }

        //宝箱ストック用
        private void StokTreasureBox() {
            // Runs at the end of each slot, before the next box is dequeued, so the queue's head
            // is the box about to play. It hides icons 1 to 3, plays each waiting box's shift
            // animation for 0.18 seconds, then shows icons one position forward.
            var TreasureEnumArray = lotteryModelQueue.ToArray();

            for (int i = 1; i <= 3; i++) {
                if (stockArray[i] != null) stockArray[i].SetActive(false);
            }

            // At most four waiting boxes are animated; with none, the icons stay hidden.
            var RemainTreasureCount = lotteryModelQueue.Count(_ => true) >= 4 ? 4 : lotteryModelQueue.Count(_ => true);

            if (RemainTreasureCount >= 1) {
                for (int i = 1; i <= RemainTreasureCount; i++) {
                    // Example with waiting boxes A then B: i=1 flashes A's position-2 end
                    // animation, i=2 flashes A's and B's animations and after 0.18 seconds shows
                    // B's icon in stockArray[1], since A is the next to play.
                    if (i == 1) {
                        stockAniArray[0] = TreasureEnumArray[0].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitEndRed2
                            : treasureBoxWaitEndBlue2;

                        stockAniArray[0].SetActive(true);

                        // The subscription disposes itself once the animation is hidden; declaring
                        // the variable first lets the lambda capture it.
                        IDisposable disposable = null;
                        disposable = Util.RxElapsedUpdate()
                            .Subscribe(elapsed => {
                                if (elapsed >= 0.18f) stockAniArray[0].SetActive(false);

                                if (elapsed >= 0.18f && !stockAniArray[0].activeSelf) {
                                    disposable.SafeDispose();
                                    disposable = null;
                                }
                            })
                            .AddTo(gameObject);
                    }

                    if (i == 2) {
                        stockArray[1] = TreasureEnumArray[1].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitRed2
                            : treasureBoxWaitBlue2;
                        stockAniArray[0] = TreasureEnumArray[0].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitEndRed2
                            : treasureBoxWaitEndBlue2;
                        stockAniArray[1] = TreasureEnumArray[1].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitEndRed3
                            : treasureBoxWaitEndBlue3;

                        stockAniArray[0].SetActive(true);
                        stockAniArray[1].SetActive(true);

                        IDisposable disposable = null;
                        disposable = Util.RxElapsedUpdate()
                            .Subscribe(elapsed => {
                                if (elapsed >= 0.18f) {
                                    stockAniArray[0].SetActive(false);
                                    stockAniArray[1].SetActive(false);
                                }

                                if (elapsed >= 0.18f && !stockAniArray[1].activeSelf) {
                                    stockArray[1].SetActive(true);
                                    disposable.SafeDispose();
                                    disposable = null;
                                }
                            })
                            .AddTo(gameObject);
                    }

                    // The third and fourth waiting boxes likewise end up in stockArray[2] and
                    // stockArray[3], matching their queue index, once their 0.18-second animation
                    // ends.
                    if (i == 3) {
                        stockArray[2] = TreasureEnumArray[2].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitRed3
                            : treasureBoxWaitBlue3;
                        stockAniArray[2] = TreasureEnumArray[2].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitEndRed3
                            : treasureBoxWaitEndBlue3;

                        stockArray[1].SetActive(false);

                        stockAniArray[2].SetActive(true);

                        IDisposable disposable = null;
                        disposable = Util.RxElapsedUpdate()
                            .Subscribe(elapsed => {
                                if (elapsed >= 0.18f) stockAniArray[2].SetActive(false);
                                if (elapsed >= 0.18f && !stockAniArray[2].activeSelf) {
                                    stockArray[2].SetActive(true);
                                    disposable.SafeDispose();
                                    disposable = null;
                                }
                            })
                            .AddTo(gameObject);
                    }

                    if (i == 4) {
                        stockArray[3] = TreasureEnumArray[3].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitRed4
                            : treasureBoxWaitBlue4;
                        stockAniArray[3] = TreasureEnumArray[3].treasureBoxEnum == eMapObject.treasure_one
                            ? treasureBoxWaitEndRed4
                            : treasureBoxWaitEndBlue4;

                        stockArray[2].SetActive(false);

                        stockAniArray[3].SetActive(true);

                        IDisposable disposable = null;
                        disposable = Util.RxElapsedUpdate()
                            .Subscribe(elapsed => {
                                if (elapsed >= 0.18f) stockAniArray[3].SetActive(false);

                                if (elapsed >= 0.18f && !stockAniArray[3].activeSelf) {
                                    stockArray[3].SetActive(true);
                                    disposable.SafeDispose();
                                    disposable = null;
                                }
                            })
                            .AddTo(gameObject);
                    }
                }
            }

        }

        // 宝箱が多い時はスロットゲームの表示短縮させる
        private float GetSlotTimeAdjusted() {
            // Read on every update by the slot timer, so boxes added mid-spin can shorten the
            // current reel: 4 seconds normally, 2 when three or more wait.
            var s = SlotTime;
            if (lotteryModelQueue.Count(_ => true) >= 3)
                s *= .5f;
            return s;
        }

        /// <summary>
        /// 追加アイテムリストに雷が存在するかどうか
        /// </summary>
        private bool HasThunder() {
            var gameData = GameSceneData.Instance;
            foreach (var itemBoxManager in gameData.itemList) {
                // 雷が存在する
                if (itemBoxManager == (int) eRaceItem.Thunder) {
                    return true;
                }
            }
            // 雷が存在しない
            return false;
        }

        /// <summary>
        /// Draws the winner, fills the reel and plays the timed animation; the returned observable
        /// emits once and completes after the result has been shown and onDone called.
        /// </summary>
        private UniRx.IObservable<Unit> DoLotterySlot(LotteryModel lotteryModel) {
            // A ReplaySubject still delivers the completion to a subscriber that attaches after it
            // fired.
            var subject = new ReplaySubject<Unit>();

            var winningItemEnum = eRaceItem.none;
            var rnd = UnityEngine.Random.value;
            var totalRatio = 0f;

            // 抽選
            for (int i = 0, It = lotteryModel.itemEnumAndRatios.Length; i < It; i++) {
                totalRatio += lotteryModel.itemEnumAndRatios[i].Item2;
                if (rnd < totalRatio) {
                    var resultEnum = lotteryModel.itemEnumAndRatios[i].Item1;
                    // 雷の場合、所持していたらはずれよりのリール
                    if (resultEnum == eRaceItem.Thunder && HasThunder()) {
                        // リールの一番最後だったら今いる位置より小さい中で抽選
                        if (i == It - 1) {
                            // Range(0, i) excludes i, so a Thunder in last place is replaced by a
                            // random earlier entry, e.g. one of indexes 0 to 3 when i is 4.
                            var resultIndex = UnityEngine.Random.Range(0, i);
                            resultEnum = lotteryModel.itemEnumAndRatios[resultIndex].Item1;
                        } else {
                            // Skipping a Thunder hit moves to the next entry; the total only
                            // grows, so the roll still falls under it and that next item wins
                            // unless it is Thunder too.
                            continue;
                        }
                    }
                    winningItemEnum = resultEnum;
                    break;
                }
            }

            var reelContentCount = 6;
            var targetTreasureBoxOpen = lotteryModel.treasureBoxEnum == eMapObject.treasure_one
                ? treasureBoxOpenRed
                : treasureBoxOpenBlue;
            var targetTreasureBoxEnd = treasureBoxEnd;
            var targetTreasureBoxGet = treasureBoxGet;
            var targetTreasureBox = lotteryModel.treasureBoxEnum == eMapObject.treasure_one
                ? treasureBoxRed
                : treasureBoxBlue;
            var reel = targetTreasureBox.transform.Find("ScrollView").GetComponent<UIScrollView>();

            // A random permutation of 0 to 5, ordered by fresh GUIDs, fills the reel; cell 0 is
            // then overwritten with the winning item's number, so the winner may appear twice.
            var itemEnumArray = Enumerable.Range(0, reelContentCount)
                .OrderBy(i => Guid.NewGuid())
                .ToArray();
            itemEnumArray[0] = (int) winningItemEnum;

            // リールのコンテンツにアイテムを詰める
            for (int i = 0; i < itemEnumArray.Count(_ => true); i++) {
                itemIconSp[i] = targetTreasureBox.transform.Find("ScrollView/Grid/Item-" + i)
                    .GetComponent<UI2DSprite>();
                itemIconSp[i].GetComponent<UI2DSprite>().sprite2D =
                    spriteLoader4itemAtlas.GetSprite("item-slot-00" + itemEnumArray[i]);
            }

            // 取得アイテムの表示テクスチャを変える
            itemIconGet = targetTreasureBoxGet.transform.Find("Item")
                .GetComponent<UI2DSprite>();
            // The result panel shows cell 0, which always holds the winning item.
            itemIconGet.GetComponent<UI2DSprite>().sprite2D =
                spriteLoader4itemAtlas.GetSprite("item-slot-00" + itemEnumArray[0]);

            // スロット挿入時、箱演出表示
            targetTreasureBoxOpen.SetActive(true);

            // スロットゲーム
            {
                IDisposable disposable = null;
                // Timeline with the 4-second base: the opening box shows until 1.2 s, the reel
                // scrolls until 4 s, recenters until 5 s, the result shows until 6 s, then the
                // slot completes.
                disposable = Util.RxElapsedUpdate()
                    .Subscribe(elapsed => {
                        var slotTime = GetSlotTimeAdjusted();
                        if (elapsed >= 1.2f) {
                            // The open box is still active only on the first update past 1.2 s, so
                            // the roulette sound starts once.
                            if (targetTreasureBoxOpen.activeSelf) {
                                soundManager.PlaySEIfNotPlaying(eSoundEffect.ID023_RouletteStart, true);
                            }

                            // This block runs on every update after 1.2 s, re-enabling the reel
                            // box and slotStart each time; past slotTime + 1 the branch below
                            // hides the box again in the same update.
                            targetTreasureBoxOpen.SafeSetActive(false);
                            targetTreasureBox.SafeSetActive(true);
                            slotStart = true;
                        }

                        if (slotStart && reel != null) {
                            // リールスタート
                            reel.Scroll(-0.03f);
                            if (elapsed >= slotTime + 1) {
                                // The end panel turns active in this branch, so the stop sound
                                // plays only on the first update of this phase.
                                if (!targetTreasureBoxEnd.activeSelf) {
                                    soundManager.StopSE(eSoundEffect.ID023_RouletteStart);
                                    soundManager.PlaySE(eSoundEffect.ID024_RouletteEnd, false);
                                }
                                //リールストップ
                                slotStart = false;
                                targetTreasureBoxGet.SafeSetActive(true);
                                targetTreasureBoxEnd.SafeSetActive(true);
                                targetTreasureBox.SafeSetActive(false);
                            } else if (elapsed >= slotTime) {
                                // Between slotTime and slotTime + 1 the scroll stops and
                                // UICenterOnChild snaps the nearest cell to the centre.
                                reel.Scroll(0f);
                                reel.GetComponent<UICenterOnChild>().Recenter();
                            }
                        }

                        // Completion needs the end panel up and slotTime + 2 reached; disposing
                        // first stops later updates from repeating the callback.
                        if (targetTreasureBoxEnd != null && targetTreasureBoxEnd.activeSelf && elapsed >= slotTime + 2) {
                            disposable.SafeDispose();
                            disposable = null;
                            targetTreasureBoxGet.SafeSetActive(false);
                            targetTreasureBoxEnd.SafeSetActive(false);

                            // onDone runs before StokTreasureBox and before the subject fires, so
                            // the caller gets the item before the next box is dequeued.
                            lotteryModel.onDone.Call(winningItemEnum);

                            StokTreasureBox();

                            subject.OnNext(Unit.Default);
                            subject.OnCompleted();
                        }
                    })
                    .AddTo(gameObject);
            }

            return subject.AsObservable();
        }

        /// <summary>
        /// One queued box: its type picks red or blue graphics, the (item, ratio) pairs drive the
        /// draw, and onDone receives the result.
        /// </summary>
        class LotteryModel {
            public eMapObject treasureBoxEnum;
            public Tuple<eRaceItem, float>[] itemEnumAndRatios;
            public Action<eRaceItem> onDone;
        }

        /// <summary>
        /// Hides the box panels so nothing shows until a slot runs, and caches the item sprite
        /// loader and sound manager used by every slot.
        /// </summary>
        private void Awake() {
            spriteLoader4itemAtlas = GameSceneData.Instance.itemSpriteLoader;
            treasureBoxBlue.SetActive(false);
            treasureBoxRed.SetActive(false);
            treasureBoxOpenBlue.SetActive(false);
            treasureBoxOpenRed.SetActive(false);
            treasureBoxEnd.SetActive(false);
            treasureBoxGet.SetActive(false);
            treasureBoxWaitBlue2.SafeSetActive(false);
            treasureBoxWaitRed2.SafeSetActive(false);
            treasureBoxWaitBlue3.SafeSetActive(false);
            treasureBoxWaitRed3.SafeSetActive(false);
            treasureBoxWaitBlue4.SafeSetActive(false);
            treasureBoxWaitRed4.SafeSetActive(false);
            treasureBoxWaitEndBlue2.SafeSetActive(false);
            treasureBoxWaitEndBlue3.SafeSetActive(false);
            treasureBoxWaitEndBlue4.SafeSetActive(false);

            soundManager = SoundManager.Instance;
        }

        private void OnDestroy() {
            // Dropping queued boxes means their onDone callbacks never run; subscriptions tied
            // with AddTo end with this GameObject.
            lotteryModelQueue.Clear();
            spriteLoader4itemAtlas = null;
        }
    }
}
