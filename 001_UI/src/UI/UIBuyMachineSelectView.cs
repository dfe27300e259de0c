/*
 * Shows a grid of machines built from rows of strings, marks each machine by its state and price,
 * and lets the player pick and buy one. Show creates a grid child per row when one is missing and
 * picks its sprite, background and label from the state and the money snapshot. It registers
 * clicks only when the grid was empty and copies stats, name, state and price into
 * machineParaArray. A machine click turns the six stat values into star strings, writes a message,
 * stores the id and forwards it to the parent; the decision button checks CanBuy on that id before
 * calling the decision callback. Awake must have loaded the prefab, sprite loaders and labels
 * before Show runs.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIBuyMachineSelectView : UIView
    {
        /// <summary>
        /// Input for Show, passed as the first element of its object array. Each MachineList row
        /// holds the machine id at 0, six stat values at 1 to 6, a name text key at 7, a state at 9
        /// and a price at 10, all as strings.
        /// </summary>
        public class Model
        {
            public List<List<string>> MachineList;      //機体情報リスト
            public System.Action onButtonTabColorClicked;
            public System.Action onButtonTabMachineClicked;
            public System.Action onButtonTabRubyClicked;
            public System.Action<int> onButtonDecisionClicked;
            public System.Action onButtonReturnClicked;
            /// <summary>
            /// Only its value at Show time is copied into nowMoney.
            /// </summary>
            public ReactiveProperty<int> moneyProperty;        //モニおｰ
            public MonoBehaviour callback;
        }

        MonoBehaviour callback;       //親のコンポーネント
        /// <summary>
        /// Supplies the machine images; the second loader supplies the button backgrounds.
        /// </summary>
        SpriteLoader spriteLoader4itemAtlas;  //ロード
        SpriteLoader spriteLoader4itemAtlas2;
        /// <summary>
        /// Snapshot of the money taken in Show, used both for the sprite choice and for CanBuy.
        /// </summary>
        int nowMoney;          //今のモニー

        UILabel machineNameLabel;     //機体名
        UILabel leftMsgLabel;         //左側メッセージ
        /// <summary>
        /// The six labels each show one stat as stars, in the order of columns 1 to 6.
        /// </summary>
        UILabel machineParaLabel1;    //左側メッセージ
        UILabel machineParaLabel2;    //左側メッセージ
        UILabel machineParaLabel3;    //左側メッセージ
        UILabel machineParaLabel4;    //左側メッセージ
        UILabel machineParaLabel5;    //左側メッセージ
        UILabel machineParaLabel6;    //左側メッセージ

        private GameObject machineSelectObj;  //機体オブジェクト

        UIButton buttonTabColor;    //カラータグボタン
        UIButton buttonTabMachine;  //機体タグボタン
        UIButton buttonTabRuby;     //ルビータグボタン
        UIButton buttonDecision;    //決定ボタン
        UIButton buttonReturn;      //リターンボタン

        /// <summary>
        /// Rows are indexed by machine id, so ids 0 to 8 fit; columns 1 to 6 hold stats, 7 the
        /// localized name, 9 the state and 10 the price.
        /// </summary>
        private string[,] machineParaArray = new string[9,11];   //機体情報保存用

        /// <summary>
        /// Read from GlobalData when the view is constructed, replaced by each machine click and
        /// used by the decision button.
        /// </summary>
        private int currentSelectMachindID = GlobalData.Instance.iMachineType;    //現在選択機体ID

        System.Action onButtonTabColor;
        System.Action onButtonTabMachine;
        System.Action onButtonTabRuby;
        System.Action<int> onButtonDecision;
        System.Action onButtonReturn;
        //Note: 購読解除を簡潔に書く為のクラス。
        private UniRx.CompositeDisposable disposables;

        public override void Show(object[] input)
        {
            //機体リストの中身がを参照して、没の機体を明確化

            bool prefabFlag = false;

            // Children under the grid mean an earlier Show already created buttons and registered
            // their clicks, so registration below is skipped and the same delegate is not added
            // twice.
            if (this.transform.Find("TabBuyMachineFrame/ScrollView/Grid").childCount > 0)
            {
                prefabFlag = true;
            }

            var model = input[0] as Model;
            this.callback = model.callback;
            this.disposables = new UniRx.CompositeDisposable();
            this.nowMoney = model.moneyProperty.Value;

            foreach (var item in model.MachineList)
            {
                var box = this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0]);

                if (box == null)
                {
                    //機体オブjクトの生成
                    var newMachineObj = NGUITools.AddChild(this.transform.Find("TabBuyMachineFrame/ScrollView/Grid").gameObject, this.machineSelectObj);
                    // The child is named with the machine id, so later lookups and later Shows
                    // find it instead of creating another.
                    newMachineObj.name = item[0];
                }

                //生成した機体のg建と購入状態の制御
                int i = Convert.ToInt32(item[9]);
                // The image sprite is "Machine" plus the id, with "_b" added for state 2, for
                // example "Machine3_b".
                string str = item[0];
                if (i == 2)
                {
                    str = str + "_b";
                }
                this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/Img").GetComponent<UI2DSprite>().sprite2D = this.spriteLoader4itemAtlas.GetSprite("Machine" + str);
                // State 0 is the not-owned case. If the price fits nowMoney, the button gets
                // UISys_0510; otherwise it gets UISys_0512 and the image switches to the "_g"
                // variant. Example: id "4", price "800", nowMoney 500 gives "Machine4_g" and the
                // label "800gold".
                if (Convert.ToInt32(item[9]) == 0)
                {
                    if (Convert.ToInt32(item[10]) <= this.nowMoney)
                    {
                        this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/ButtonBg").GetComponent<UI2DSprite>().sprite2D = this.spriteLoader4itemAtlas2.GetSprite("UISys_0510");
                        this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/Label").GetComponent<UILabel>().text = item[10] + "gold";

                    }
                    else
                    {
                        this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/ButtonBg").GetComponent<UI2DSprite>().sprite2D = this.spriteLoader4itemAtlas2.GetSprite("UISys_0512");
                        this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/Img").GetComponent<UI2DSprite>().sprite2D = this.spriteLoader4itemAtlas.GetSprite("Machine" + str + "_g");
                        this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/Label").GetComponent<UILabel>().text = item[10] + "gold";
                    }
                }
                else if (Convert.ToInt32(item[9]) == 1)
                {
                    // State 1 shows the sys21 text wrapped in NGUI colour markup, so it renders in
                    // FE0000 red.
                    this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/ButtonBg").GetComponent<UI2DSprite>().sprite2D = this.spriteLoader4itemAtlas2.GetSprite("UISys_0510");
                    this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/Label").GetComponent<UILabel>().text = "[FE0000]"+ LocalizedDataManager.GetText("sys21") +"[-]";
                }
                else
                {
                    // Any other state gets UISys_0512, and its price is replaced by "??????".
                    this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/ButtonBg").GetComponent<UI2DSprite>().sprite2D = this.spriteLoader4itemAtlas2.GetSprite("UISys_0512");
                    this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/Label").GetComponent<UILabel>().text = "??????";
                }

                if (prefabFlag != true)
                {
                    //クリックイベントの登録
                    UIButton btn = this.transform.Find("TabBuyMachineFrame/ScrollView/Grid/" + item[0] + "/ButtonBg").GetComponent<UIButton>();
                    // OnTouch_MachineButton is bound by name, with the machine id as its only
                    // argument.
                    EventDelegate machineClick = new EventDelegate(this, "OnTouch_MachineButton");
                    machineClick.parameters[0].value = Convert.ToInt32(item[0]);
                    btn.onClick.Add(machineClick);
                }

                //機体情報の格納
                //機体ID                                           
                //速度　//防御力　//耐久力　//リジェネレーション　//エンジェライト力　//アドバンス発動条件　
                //機体名前
                //機体状態
                //機体金額
                //機体状態（kinahkrsk＋ruby）

                this.machineParaArray[Convert.ToInt32(item[0]), 7] = LocalizedDataManager.GetText(item[7]);                                                      //機体名文字

                // The row comes from Convert.ToInt32 on item[0], so an id outside 0 to 8 throws
                // IndexOutOfRangeException. Columns 0 and 8 are never written and stay null.
                this.machineParaArray[Convert.ToInt32(item[0]), 9] = item[9];                             //機体所持状態


                //Note: Lvなし機体だったら負ける値にしないと無料で選択可能になる。nowMcionyとの参照
                this.machineParaArray[Convert.ToInt32(item[0]), 10] = item[10];                       //機体金額        
                this.machineParaArray[Convert.ToInt32(item[0]), 1] = item[1];
                this.machineParaArray[Convert.ToInt32(item[0]), 2] = item[2];
                this.machineParaArray[Convert.ToInt32(item[0]), 3] = item[3];
                this.machineParaArray[Convert.ToInt32(item[0]), 4] = item[4];
                this.machineParaArray[Convert.ToInt32(item[0]), 5] = item[5];
                this.machineParaArray[Convert.ToInt32(item[0]), 6] = item[6];


            }
            this.onButtonTabColor = model.onButtonTabColorClicked;
            this.onButtonTabMachine = model.onButtonTabMachineClicked;
            this.onButtonTabRuby = model.onButtonTabRubyClicked;
            this.onButtonDecision = model.onButtonDecisionClicked;
            this.onButtonReturn = model.onButtonReturnClicked;
            // Lays the grid out again after children may have been added.
            GameObject.Find("TabBuyMachineFrame/ScrollView/Grid").GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Buying needs state "0" and a price not above nowMoney; for example state "0", price
        /// "300" and nowMoney 500 give true. Null cells read as 0 through Convert.ToInt32.
        /// </summary>
        bool CanBuy(int inMachineID)
        {
            bool canBuy = Convert.ToInt32(machineParaArray[inMachineID, 9]) == 0;
            bool enoughKinah = Convert.ToInt32(machineParaArray[inMachineID, 10]) <= nowMoney;
            return canBuy && enoughKinah;
        }

        /// <summary>
        /// The six stat labels are filled first, and then the message is chosen. State 1 gives
        /// sys21; state 2 gives sys24 and replaces every stat with "Unknown"; buyable gives sys22
        /// with the machine name; anything else gives sys23. The id is stored and sent to the
        /// parent whichever case ran.
        /// </summary>
        public void OnTouch_MachineButton(int inMachineID)
        {
            // Writes debug output only.
            Debug.Log(inMachineID);
            Debug.Log("スピード" + machineParaArray[inMachineID, 1]);

            this.machineParaLabel1.text = this.StarStringChenge(machineParaArray[inMachineID, 1]);
            this.machineParaLabel2.text = this.StarStringChenge(machineParaArray[inMachineID, 2]);
            this.machineParaLabel3.text = this.StarStringChenge(machineParaArray[inMachineID, 3]);
            this.machineParaLabel4.text = this.StarStringChenge(machineParaArray[inMachineID, 4]);
            this.machineParaLabel5.text = this.StarStringChenge(machineParaArray[inMachineID, 5]);
            this.machineParaLabel6.text = this.StarStringChenge(machineParaArray[inMachineID, 6]);

            if (Convert.ToInt32(machineParaArray[inMachineID,9]) == 1)
            {
                leftMsgLabel.text = LocalizedDataManager.GetText("sys21");      //こちらのマシンを使います

            }
            else if (Convert.ToInt32(machineParaArray[inMachineID, 9]) == 2)
            {
                leftMsgLabel.text = LocalizedDataManager.GetText("sys24");

                this.machineParaLabel1.text = "Unknown";
                this.machineParaLabel2.text = "Unknown";
                this.machineParaLabel3.text = "Unknown";
                this.machineParaLabel4.text = "Unknown";
                this.machineParaLabel5.text = "Unknown";
                this.machineParaLabel6.text = "Unknown";
            }
            else if (CanBuy(inMachineID) == true)
            {
                leftMsgLabel.text = LocalizedDataManager.GetText("sys22").Replace("<tag:string>", this.machineParaArray[inMachineID, 7]);//書き換え仕様、書いた時だけで大変だけど翻訳差し替えが楽になる//UI済み
                //こちらのマシンを購入します。
            }
            else
            {
                leftMsgLabel.text = LocalizedDataManager.GetText("sys23");      //このマシンを購入するにはKinasが足りません。

            }

            currentSelectMachindID = inMachineID;
            callback.SendMessage("OnTouch_MachineButton", inMachineID);
        }

        /// <summary>
        /// Disposes the composite created in Show; nothing in this class adds a subscription to it.
        /// </summary>
        public override void Hide()
        {
            this.disposables.SafeDispose();
        }

        /// <summary>
        /// These tab handlers only call the stored model callbacks and leave the grid children in
        /// place.
        /// </summary>
        public void OnButtonTabColorClicked()
        {
            this.onButtonTabColor();
        }
        public void OnButtonTabRubyClicked()
        {
            this.onButtonTabRuby();
        }
        public void OnButtonTabMachineClicked()
        {
            this.onButtonTabMachine();
        }
        public void OnButtonDecisionClicked()
        {
            // Uses the id of the last machine click, or the GlobalData value if no machine was
            // clicked.
            if (CanBuy(currentSelectMachindID) == true)
            {
                SoundManager.Instance.PlaySE(eSoundEffect.ID025_GetCoin, false);
                leftMsgLabel.text = LocalizedDataManager.GetText("sys21");      //こちらのマシンを使います
                this.onButtonDecision(currentSelectMachindID);
            }
            else
            {
                // Plays only a touch sound; the label and the callback are left unchanged.
                SoundManager.Instance.PlaySE(eSoundEffect.ID002_Touch, false);
            }
        }
        public void OnButtonReturnClicked()
        {
            this.onButtonReturn();
        }

        /// <summary>
        /// Repeats "★" once per unit of the parsed value, so "3" gives "★★★" and "0" or a negative
        /// number gives an empty string. int.Parse throws FormatException on non-numeric text and
        /// ArgumentNullException on null.
        /// </summary>
        public string StarStringChenge(string para)
        {
            string tempStar = string.Empty;

            // The loop bound is parsed again on each pass.
            for (int i = 1; i <= int.Parse(para); i++)
            {
                tempStar += "★";
            }

            return tempStar;
        }

        /// <summary>
        /// Loads the prefab and both atlases and looks up the buttons and labels that Show and
        /// OnTouch_MachineButton write to, then wires the five buttons.
        /// </summary>
        void Awake()
        {
            this.machineSelectObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIButtonMachineSelect");
            this.spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/MachineSelecAtlas");
            this.spriteLoader4itemAtlas2 = new SpriteLoader("AtlasOnRealTime/UIRTSysAtlas");

            this.buttonTabColor = this.transform.Find("TabBuyMachineFrame/TabColor/ButtonBg").GetComponent<UIButton>();
            this.buttonTabMachine = this.transform.Find("TabBuyMachineFrame/TabMachine/ButtonBg").GetComponent<UIButton>();
            this.buttonTabRuby = this.transform.Find("TabBuyMachineFrame/TabRuby/ButtonBg").GetComponent<UIButton>();
            this.buttonDecision = this.transform.Find("ButtonDecision").GetComponent<UIButton>();
            this.buttonReturn = this.transform.Find("ButtonReturn").GetComponent<UIButton>();

            this.leftMsgLabel = this.transform.Find("Msg2/Label").GetComponent<UILabel>();

            this.machineParaLabel1 = this.transform.Find("MoreDetail/LabelStatusPara1").GetComponent<UILabel>();
            this.machineParaLabel2 = this.transform.Find("MoreDetail/LabelStatusPara2").GetComponent<UILabel>();
            this.machineParaLabel3 = this.transform.Find("MoreDetail/LabelStatusPara3").GetComponent<UILabel>();
            this.machineParaLabel4 = this.transform.Find("MoreDetail/LabelStatusPara4").GetComponent<UILabel>();
            this.machineParaLabel5 = this.transform.Find("MoreDetail/LabelStatusPara5").GetComponent<UILabel>();
            this.machineParaLabel6 = this.transform.Find("MoreDetail/LabelStatusPara6").GetComponent<UILabel>();

            EventDelegate.Add(this.buttonTabColor.onClick, this.OnButtonTabColorClicked);
            EventDelegate.Add(this.buttonTabMachine.onClick, this.OnButtonTabMachineClicked);
            EventDelegate.Add(this.buttonTabRuby.onClick, this.OnButtonTabRubyClicked);
            EventDelegate.Add(this.buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Add(this.buttonReturn.onClick, this.OnButtonReturnClicked);
        }

        /// <summary>
        /// Removes the five handlers added in Awake and drops the model callbacks, so none of them
        /// is called after the view is destroyed.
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
