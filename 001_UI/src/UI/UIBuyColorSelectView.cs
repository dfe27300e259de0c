/*
 * Shows a grid of colour options for the machine held in a reactive property and lets the player
 * pick and buy one. Show subscribes to the machine id. On each later change it hides the six
 * option slots, reads that machine's colour entries, and creates or reuses one grid child per
 * entry. It then paints each child, registers its click and copies its fields into colorParaArray.
 * A colour click writes a message to the left label, stores the machine and colour ids and
 * forwards the colour id to the parent component; the decision button then checks CanBuy on those
 * ids before calling the decision callback.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIBuyColorSelectView : UIView
    {
        /// <summary>
        /// Input for Show, passed as the first element of its object array; Show copies the
        /// callbacks into fields, and the button handlers invoke them from there.
        /// </summary>
        public class Model
        {
            public ReactiveProperty<int> machineIdProperty;    //選択されているマシンのID
            /// <summary>
            /// Only its value at Show time is read, into nowMoney; later changes are not seen by
            /// CanBuy.
            /// </summary>
            public ReactiveProperty<int> moneyProperty;        //モニおｰ
            public List<List<string>> colorList;  //カラーの種類リスト
            public System.Action onButtonTabColorClicked;
            public System.Action onButtonTabMachineClicked;
            public System.Action onButtonTabRubyClicked;
            public System.Action<int, int> onButtonDecisionClicked;
            public System.Action onButtonReturnClicked;
            public MonoBehaviour callback;
        }

        /// <summary>
        /// Parent that receives the OnTouch_ColorButton message through SendMessage.
        /// </summary>
        MonoBehaviour callback;       //親のコンポーネント
        /// <summary>
        /// Snapshot of moneyProperty taken in Show and compared with the colour price in CanBuy.
        /// </summary>
        public int nowMoney;          //今のモニー
        /// <summary>
        /// Set in Awake to the grid object; each rebuild resets its local position, and the ruby,
        /// machine and return handlers destroy its children.
        /// </summary>
        public GameObject objectsParent;
        private Vector3 colorIndexPos;  //カラーオブジェクトの原点座標
        /// <summary>
        /// Stays false until the first value reaches the subscription; while it is false the
        /// handler only sets it, so that value builds nothing.
        /// </summary>
        private bool formatFlag = false;//カラーが整理されたの判断

        UILabel leftMsgLabel;         //左側メッセージ

        private GameObject colorSelectObj;  //カラー選択オブジェクト

        UIButton buttonTabColor;    //カラータグボタン
        UIButton buttonTabMachine;  //機体タグボタン
        UIButton buttonTabRuby;     //ルビータグボタン
        UIButton buttonDecision;    //決定ボタン
        UIButton buttonReturn;      //リターンボタン

        /// <summary>
        /// Read from GlobalData when the view is constructed and replaced by each colour click; the
        /// decision button uses these two ids.
        /// </summary>
        private int currentSelectMachindID = GlobalData.Instance.iMachineType;    //現在選択機体ID
        private int currentSelectColorID = GlobalData.Instance.iMachineColor;     //現在選択カラーID

        /// <summary>
        /// Rows are indexed by colour id, so ids 0 to 10 fit; columns 0 to 3 hold the id, the owned
        /// flag ("1" owned, "0" not), the localized name and the price, all as strings.
        /// </summary>
        private string[,] colorParaArray = new string[11,5];    //カラー情報保存用
        /// <summary>
        /// Names of the grid children hidden at the start of each rebuild; children with other
        /// names are not hidden.
        /// </summary>
        private string[] colorSelectArray = new string[]{"1","2","3","4","5","6"};//カラーオブジェクトネーム列表

        System.Action onButtonTabColor;
        System.Action onButtonTabMachine;
        System.Action onButtonTabRuby;
        System.Action<int,int> onButtonDecision;
        System.Action onButtonReturn;
        //Note: 購読解除を簡潔に書く為のクラス。
        private UniRx.CompositeDisposable disposables;
        //Note: イベント購読前の状態に戻す為に取得したフラグ
        private bool cacheExitButtonEnabled;
        private bool cacheSetupButtonEnabled;

        public override void Show(object[] input)
        {
            var model = input[0] as Model;
            this.callback = model.callback;
            // Created per Show and disposed in Hide, which ends the machine id subscription.
            this.disposables = new UniRx.CompositeDisposable();
            this.nowMoney = model.moneyProperty.Value;

            //Note: ボタン入力の状態の購読
            model.machineIdProperty.Subscribe(colorSelect =>
            {
                // UniRx's ReactiveProperty pushes its current value on subscribe, so on a new view
                // that push lands in the else branch and only sets the flag; building starts with
                // the next id change.
                if (formatFlag == true)
                {
                    // Hides slots "1" to "6" first, so the previous machine's colours disappear
                    // unless the new machine's entries reactivate them below.
                    for (int i = 0; i < colorSelectArray.Length; i++)
                    {
                        if (GameObject.Find("TabBuyColorFrame/ScrollView/Grid/" + colorSelectArray[i]) != null)
                        {
                            GameObject.Find("TabBuyColorFrame/ScrollView/Grid/" + colorSelectArray[i]).SetActive(false);
                        }
                    }
                    // Keeps z and puts the grid back at x -42, y -29 before the children are
                    // filled in.
                    colorIndexPos = this.objectsParent.transform.localPosition;
                    colorIndexPos.x = -42f;
                    colorIndexPos.y = -29f;
                    this.objectsParent.transform.localPosition = colorIndexPos;

                    // n is the index of the current machine's entry list in colorList.
                    int n = MySetting.FindMachineColorParamIndex(model.colorList, colorSelect); //現在選択機体のカラー参照

                    foreach (var item in model.colorList[n])
                    {
                        // Entries without '|' are skipped. The rest are split into fields: 0
                        // colour id, 1 owned flag, 2 name text key, 3 child object name, 4 price,
                        // and 5 to 7 red, green and blue on a 0 to 255 scale.
                        if (item.Contains("|") == true)    //初期値かどうか判断
                        {
                            var s = item.Split('|');

                            // The child is created only when none with that name exists, so a
                            // later rebuild repaints the existing object instead of adding
                            // another.
                            if (this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3]) == null) //一回機体しか変わらないと書き入れないように
                            {
                                //カラーオブjクトの生成
                                var newColorObj = NGUITools.AddChild(GameObject.Find("TabBuyColorFrame/ScrollView/Grid"), this.colorSelectObj);
                                newColorObj.name = s[3].ToString();
                            }

                            // Each channel is divided by 255; for example fields 5 to 7 of "255",
                            // "128", "0" give Color(1, about 0.502, 0).
                            this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3] + "/Frame/Color").GetComponent<UI2DSprite>().color = new Color(float.Parse(s[5]) / 255f, float.Parse(s[6]) / 255f, float.Parse(s[7]) / 255f);
                            //カラーラベルの色（kinahkrsk＋ruby）
                            if (Convert.ToInt32(s[1]) == 1)
                            {
                                this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3] + "/Label").GetComponent<UILabel>().text = LocalizedDataManager.GetText("sys21");//書き換え仕様、書いた時だけで大変だけど翻訳差し替えが楽になる//UI済み
                                this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3] + "/Label").GetComponent<UILabel>().color = new Color(255f, 0f, 0f);
                            }
                            else
                            {
                                this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3] + "/Label").GetComponent<UILabel>().text = s[4] + "gold";//書き換え仕様、書いた時だけで大変だけど翻訳差し替えが楽になる//UI済み
                                this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3] + "/Label").GetComponent<UILabel>().color = new Color(255f, 255f, 255f);
                            }
                            this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3]).gameObject.SetActive(true);
                            //クリックイベントの登録
                            UIButton btn = this.transform.Find("TabBuyColorFrame/ScrollView/Grid/" + s[3] + "/Frame").GetComponent<UIButton>();
                            // OnTouch_ColorButton is bound by name with two arguments: the colour
                            // id from field 0 and the machine id this rebuild was run for. The
                            // delegate is added to onClick on every rebuild.
                            EventDelegate colorClick = new EventDelegate(this, "OnTouch_ColorButton");
                            colorClick.parameters[0].value = Convert.ToInt32(s[0]);
                            colorClick.parameters[1].value = colorSelect;
                            btn.onClick.Add(colorClick);

                            //カラー情報の格納
                            colorParaArray[Convert.ToInt32(s[0]), 0] = s[0];                  //カラーID
                            colorParaArray[Convert.ToInt32(s[0]), 1] = s[1];                  //カラー所持状態
                            colorParaArray[Convert.ToInt32(s[0]), 2] = LocalizedDataManager.GetText(s[2]);  //カラー名文字
                            //Note: Lvなし機体だったら負ける値にしないと無料で選択可能になる。nowMcionyとの参照
                            colorParaArray[Convert.ToInt32(s[0]), 3] = s[4];                  //カラー金額
                        }
                    }
                    // Lays the grid out again once slots have been hidden and shown.
                    GameObject.Find("TabBuyColorFrame/ScrollView/Grid").GetComponent<UIGrid>().Reposition();
                }
                else
                {
                    formatFlag = true;
                }
            }).AddTo(this.disposables);
            this.onButtonTabColor = model.onButtonTabColorClicked;
            this.onButtonTabMachine = model.onButtonTabMachineClicked;
            this.onButtonTabRuby = model.onButtonTabRubyClicked;
            this.onButtonDecision = model.onButtonDecisionClicked;
            this.onButtonReturn= model.onButtonReturnClicked;
        }

        /// <summary>
        /// Buying needs three checks: the selected machine is owned according to GlobalData, the
        /// colour's owned flag is 0, and its price does not exceed nowMoney. For example, price
        /// "500" with nowMoney 300 gives false. Cells of a row never filled are null, which
        /// Convert.ToInt32 reads as 0.
        /// </summary>
        bool CanBuy(int inColorID)
        {
            bool isUsable = GlobalData.Instance.GetMachineState(currentSelectMachindID) == eShopItemState.Have;
            bool canBuy = Convert.ToInt32(colorParaArray[inColorID, 1]) == 0;
            bool enoughKinah = Convert.ToInt32(colorParaArray[inColorID, 3]) <= nowMoney;

            return isUsable && canBuy && enoughKinah;
        }

        /// <summary>
        /// The first matching case sets the left label: machine not owned gives sys48, colour owned
        /// gives sys21, buyable gives sys22 with the colour name in place of "&lt;tag:string&gt;",
        /// and anything else gives sys23. The ids are stored whichever case ran, and the colour id
        /// is sent to the parent.
        /// </summary>
        public void OnTouch_ColorButton(int inColorID,int inMachineID)
        {
            if(GlobalData.Instance.GetMachineState(inMachineID) == eShopItemState.Have)
            {
                if(Convert.ToInt32(colorParaArray[inColorID,1]) == 1)
                {
                    leftMsgLabel.text = LocalizedDataManager.GetText("sys21");      //こちらのマシンを使います
                }
                else if (CanBuy(inColorID) == true)
                {
                    leftMsgLabel.text = LocalizedDataManager.GetText("sys22").Replace("<tag:string>", this.colorParaArray[inColorID, 2]);//書き換え仕様、書いた時だけで大変だけど翻訳差し替えが楽になる//UI済み //こちらのマシンを購入します。
                }
                else
                {
                    leftMsgLabel.text = LocalizedDataManager.GetText("sys23");      //このマシンを購入するにはKinasが足りません。
                }
            }
            else
            {
                leftMsgLabel.text = LocalizedDataManager.GetText("sys48");
            }

            currentSelectMachindID = inMachineID;
            currentSelectColorID = inColorID;
            callback.SendMessage("OnTouch_ColorButton",inColorID);
        }

        /// <summary>
        /// Disposing ends the machine id subscription, so later id changes no longer rebuild the
        /// grid.
        /// </summary>
        public override void Hide()
        {
            this.disposables.SafeDispose();
        }

        /// <summary>
        /// Unlike the other tab and return handlers, this one leaves the grid children in place.
        /// </summary>
        public void OnButtonTabColorClicked()
        {
            this.onButtonTabColor();
        }
        public void OnButtonTabRubyClicked()
        {

            // Unity's Destroy takes effect at the end of the frame, so the children still exist
            // while the callback below runs.
            foreach (Transform child in this.objectsParent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            this.onButtonTabRuby();
        }
        public void OnButtonTabMachineClicked()
        {

            foreach (Transform child in this.objectsParent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            this.onButtonTabMachine();
        }
        public void OnButtonDecisionClicked()
        {
            // Uses the ids stored by the last colour click, or the GlobalData values if no colour
            // was clicked.
            if (CanBuy(currentSelectColorID) == true)
            {
                SoundManager.Instance.PlaySE(eSoundEffect.ID025_GetCoin, false);
                leftMsgLabel.text = LocalizedDataManager.GetText("sys21");      //こちらのマシンを使います
                this.onButtonDecision(currentSelectMachindID,currentSelectColorID);
            }
            else
            {
                // Plays only a touch sound; the label and the callback are left alone.
                SoundManager.Instance.PlaySE(eSoundEffect.ID002_Touch, false);
            }


        }
        public void OnButtonReturnClicked()
        {

            foreach (Transform child in this.objectsParent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            this.onButtonReturn();
        }

        /// <summary>
        /// Show depends on the prefab, grid and label set here, and the five buttons are wired to
        /// their handlers.
        /// </summary>
        void Awake()
        {
            this.colorSelectObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIButtonColorButton");
            // Found globally by path rather than under this transform.
            this.objectsParent = GameObject.Find("TabBuyColorFrame/ScrollView/Grid");

            this.buttonTabColor = this.transform.Find("TabBuyColorFrame/TabColor/ButtonBg").GetComponent<UIButton>();
            this.buttonTabMachine = this.transform.Find("TabBuyColorFrame/TabMachine/ButtonBg").GetComponent<UIButton>();
            this.buttonTabRuby = this.transform.Find("TabBuyColorFrame/TabRuby/ButtonBg").GetComponent<UIButton>();
            this.buttonDecision = this.transform.Find("ButtonDecision").GetComponent<UIButton>();
            this.buttonReturn = this.transform.Find("ButtonReturn").GetComponent<UIButton>();
            this.leftMsgLabel = this.transform.Find("Msg2/Label").GetComponent<UILabel>();

            EventDelegate.Add(this.buttonTabColor.onClick, this.OnButtonTabColorClicked);
            EventDelegate.Add(this.buttonTabMachine.onClick, this.OnButtonTabMachineClicked);
            EventDelegate.Add(this.buttonTabRuby.onClick, this.OnButtonTabRubyClicked);
            EventDelegate.Add(this.buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Add(this.buttonReturn.onClick, this.OnButtonReturnClicked);
        }

        /// <summary>
        /// Removes the five handlers added in Awake and drops the model callbacks.
        /// </summary>
        void OnDestroy()
        {
            EventDelegate.Remove(this.buttonTabColor.onClick, this.OnButtonTabColorClicked);
            EventDelegate.Remove(this.buttonTabMachine.onClick, this.OnButtonTabMachineClicked);
            EventDelegate.Remove(this.buttonTabRuby.onClick, this.OnButtonTabRubyClicked);
            EventDelegate.Remove(this.buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Remove(this.buttonReturn.onClick, this.OnButtonReturnClicked);
            this.onButtonTabColor = null;
            this.onButtonTabMachine = null;
            this.onButtonTabRuby = null;
            this.onButtonDecision = null;
            this.onButtonReturn = null;
        }
    }
}
