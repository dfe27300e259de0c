/*
 * Shows the current machine's stats and builds a grid of colour buttons for it. Show finds the
 * machineList row whose first field matches machineIdProperty and writes its name and six star
 * ratings. It then subscribes to the id: each later emission hides grid buttons 1 to 6 and adds a
 * button for each enabled line of the matching colorList group. Each colour button sends its
 * colour id to the model's callback object through OnTouch_ColorButton. Tab, start and return
 * handlers forward to the model's actions; all but the colour tab first destroy every child of the
 * grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;

namespace UI
{
    public class UIColorSelectView : UIView
    {
        public class Model
        {
            public ReactiveProperty<int> machineIdProperty;
            public ReactiveProperty<int> moneyProperty;

            /// <summary>
            /// Each machineList row holds the id at 0, six star counts at 1 to 6 and a localisation
            /// key for the name at 7. Each colorList group is a list of '|'-separated lines.
            /// </summary>
            public List<List<string>> colorList;
            public List<List<string>> machineList;

            public Action onButtonTabColorClicked;
            public Action onButtonTabMachineClicked;
            public Action onButtonTabStageClicked;
            public Action onButtonStartClicked;
            public Action onButtonReturnClicked;
            public MonoBehaviour callback;
        }

        // カラーボタンの文字列。
        string[,] colorParaArray = new string[11, 5];
        /// <summary>
        /// Names of the grid buttons that are hidden before each rebuild.
        /// </summary>
        string[] colorSelectArray = new string[6] { "1", "2", "3", "4", "5", "6" };
        /// <summary>
        /// Maps a machine id to its colorList group: id 1 uses group 4 and id 3 uses group 2. Ids
        /// must be 0 to 8.
        /// </summary>
        int[] colorIndexArray = new int[9] { 0, 4, 0, 2, 5, 6, 3, 1 ,7};

        MonoBehaviour callback;
        public SpriteLoader spriteLoader4itemAtlas;
        public SpriteLoader spriteLoader4itemAtlas2;
        /// <summary>
        /// Read once in Show from moneyProperty; later changes are not followed.
        /// </summary>
        public int nowMoney;
        public GameObject objectsParent;
        Vector3 colorIndexPos;

        /// <summary>
        /// False until the first id emission, which only sets it. It is never reset, so only the
        /// first Show of this object skips the build.
        /// </summary>
        bool formatFlag = false;

        UILabel machineNameLabel;
        UILabel machineParaLabel1;
        UILabel machineParaLabel2;
        UILabel machineParaLabel3;
        UILabel machineParaLabel4;
        UILabel machineParaLabel5;
        UILabel machineParaLabel6;
        GameObject colorSelectObj;

        UIButton buttonTabColor;
        UIButton buttonTabMachine;
        UIButton buttonTabStage;
        UIButton buttonStart;
        UIButton buttonReturn;
        
        Action onButtonTabColor;
        Action onButtonTabMachine;
        Action onButtonTabStage;
        Action onButtonStart;
        Action onButtonReturn;
        
        CompositeDisposable disposables;

        bool cacheExitButtonEnabled;
        bool cacheSetupButtonEnabled;

        public override void Show(object[] input)
        {
            Model model = input [0] as Model;
            callback = model.callback;
            disposables = new CompositeDisposable ();

            // 機体情報を取得。
            foreach (var machineData in model.machineList)
            {
                // Stops at the first matching row; if no row matches, the labels keep their
                // earlier text.
                if (Convert.ToInt32(machineData[0]) == model.machineIdProperty.Value)
                {
                    machineNameLabel.text = LocalizedDataManager.GetText(machineData[7]);
                    machineParaLabel1.text = StarStringChenge(machineData[1]);
                    machineParaLabel2.text = StarStringChenge(machineData[2]);
                    machineParaLabel3.text = StarStringChenge(machineData[3]);
                    machineParaLabel4.text = StarStringChenge(machineData[4]);
                    machineParaLabel5.text = StarStringChenge(machineData[5]);
                    machineParaLabel6.text = StarStringChenge(machineData[6]);
                    break;
                }
            }

            nowMoney = model.moneyProperty.Value;

            // ReactiveProperty emits its current value on subscribe; while formatFlag is false,
            // that first value only sets the flag.
            model.machineIdProperty.Subscribe (colorSelect => {

                if (formatFlag == true)
                {
                    // 使わないボタンは非表示
                    for ( int i = 0; i < colorSelectArray.Length; i++ )
                    {
                        // GameObject.Find sees only active objects, so buttons already hidden are
                        // skipped.
                        if (GameObject.Find("TabColorFrame/ScrollView/Grid/" + colorSelectArray[i]) != null)
                        {
                            GameObject.Find("TabColorFrame/ScrollView/Grid/" + colorSelectArray[i]).SetActive( false );
                        }
                    }

                    // Resets the grid's x to -42 and keeps y and z.
                    colorIndexPos = objectsParent.transform.localPosition;
                    colorIndexPos.x = -42f;
                    objectsParent.transform.localPosition = colorIndexPos;

                    // colorSelectArray 内の colorSelect と同じ色が付いてるボタンを表示。
                    foreach ( string colorLineArray in model.colorList[colorIndexArray[colorSelect]] )
                    {
                        // Lines without '|' are skipped. Fields are: 0 colour id, 1 enable flag, 2
                        // and 4 kept in colorParaArray, 3 button name, 5 to 7 red, green and blue
                        // on a 0 to 255 scale.
                        if ( colorLineArray.Contains("|") )
                        {
                            string[] colorArray = colorLineArray.Split('|');

                            // Buttons already in the grid are not created again, so duplicate
                            // names in the data yield one button. A hidden button left from an
                            // earlier machine is removed so it is built again.
                            Transform oldButton = objectsParent.transform.Find(colorArray[3]);
                            // DestroyImmediate is used because Destroy waits until the end of the
                            // frame. The old same-named child would still exist, and the
                            // transform.Find calls below could return it instead of the new
                            // button.
                            if ( oldButton != null && !oldButton.gameObject.activeSelf )
                            {
                                DestroyImmediate(oldButton.gameObject);
                            }
                            if ( GameObject.Find("TabColorFrame/ScrollView/Grid/" + colorArray[3]) == null )
                            {
                                // Only lines whose flag is 1 get a button.
                                if ( Convert.ToInt32(colorArray[1]) == 1 )
                                {
                                    GameObject btObject = NGUITools.AddChild (GameObject.Find ("TabColorFrame/ScrollView/Grid"), colorSelectObj);
                                    btObject.name = colorArray[3].ToString() ;
                                    // Channels are scaled from 0–255 to 0–1; for example, 255,
                                    // 128, 0 gives about (1, 0.502, 0).
                                    transform.Find ("TabColorFrame/ScrollView/Grid/" + colorArray[3] + "/Frame/Color").GetComponent<UI2DSprite>().color = new Color (float.Parse (colorArray [5]) / 255, float.Parse (colorArray [6]) / 255, float.Parse (colorArray [7]) / 255);
                                    transform.Find ("TabColorFrame/ScrollView/Grid/" + colorArray[3] + "/Label").GetComponent<UILabel>().text = "";
                                    UIButton createButton = transform.Find ("TabColorFrame/ScrollView/Grid/" + colorArray[3] + "/Frame").GetComponent<UIButton> ();
                                    // NGUI resolves OnTouch_ColorButton on this view by name and
                                    // passes parameters[0], so each button sends its own colour
                                    // id.
                                    EventDelegate newDelegate = new EventDelegate(this, "OnTouch_ColorButton");
                                    newDelegate.parameters[0].value = Convert.ToInt32(colorArray[0]);
                                    createButton.onClick.Add(newDelegate);
                                    // The row is the colour id, so ids must be 0 to 10. Columns 0
                                    // to 3 take fields 0, 1, 2 and 4.
                                    colorParaArray[Convert.ToInt32(colorArray[0]), 0] = colorArray[0];
                                    colorParaArray[Convert.ToInt32(colorArray[0]), 1] = colorArray[1];
                                    colorParaArray[Convert.ToInt32(colorArray[0]), 2] = colorArray[2];
                                    colorParaArray[Convert.ToInt32(colorArray[0]), 3] = colorArray[4];
                                }
                            }
                        }
                    }
                    // Lays out the grid again after buttons were hidden or added.
                    GameObject.Find("TabColorFrame/ScrollView/Grid").GetComponent<UIGrid>().Reposition();
                }
                else
                {
                    formatFlag = true;
                }
            }).AddTo(disposables);

            onButtonTabColor = model.onButtonTabColorClicked;
            onButtonTabMachine = model.onButtonTabMachineClicked;
            onButtonTabStage = model.onButtonTabStageClicked;
            onButtonStart = model.onButtonStartClicked;
            onButtonReturn = model.onButtonReturnClicked;
        }

        /// <summary>
        /// Builds one star per unit of the number: 3 gives ★★★ and 0 gives an empty string.
        /// Non-numeric text makes int.Parse throw.
        /// </summary>
        public string StarStringChenge(string para)
        {
            string starLine = string.Empty;
            for (int i = 1; i <= int.Parse(para); i++)
            {
                starLine += "★";
            }

            return starLine;
        }

        public void OnTouch_ColorButton ( int inColorID )
        {
            UnityEngine.Debug.Log (inColorID);
            // SendMessage calls OnTouch_ColorButton on the callback's GameObject; Unity logs an
            // error if no component there has that method.
            callback.SendMessage ("OnTouch_ColorButton", inColorID);
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public override void OnLock()
        {
        }

        public override void OnUnLock()
        {
        }

        /// <summary>
        /// Invoke throws NullReferenceException if Show has not yet stored an action.
        /// </summary>
        public void OnButtonTabColorClicked()
        {
            onButtonTabColor.Invoke();
        }

        /// <summary>
        /// Grid buttons are removed before leaving the colour tab. Destroy takes effect at the end
        /// of the frame, so iterating the children here is unaffected.
        /// </summary>
        public void OnButtonTabMachineClicked()
        {
            foreach (Transform n in objectsParent.transform)
            {
                Destroy(n.gameObject);
            }
            onButtonTabMachine.Invoke();
        }

        public void OnButtonTabStageClicked()
        {
            foreach ( Transform n in objectsParent.transform )
            {
                Destroy( n.gameObject );
            }
            onButtonTabStage.Invoke();
        }

        public void OnButtonStartClicked ()
        {
            foreach ( Transform n in objectsParent.transform )
            {
                Destroy( n.gameObject );
            }
            onButtonStart.Invoke();
        }

        public void OnButtonReturnClicked()
        {
            foreach ( Transform n in objectsParent.transform )
            {
                Destroy( n.gameObject );
            }
            onButtonReturn.Invoke();
        }

        /// <summary>
        /// objectsParent is found scene-wide, so the grid must be active when Awake runs.
        /// </summary>
        void Awake()
        {
            // ボタンのプレファブ読み込み
            colorSelectObj = Resources.Load<GameObject> ("Prefabs/UI/SubUI/UIButtonColorButton");

            // 親を取得
            objectsParent = GameObject.Find("TabColorFrame/ScrollView/Grid");
            
            // Atlas を生成します。
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/MachineSelecAtlas");
            spriteLoader4itemAtlas2 = new SpriteLoader("AtlasOnRealTime/UIRTSysAtlas");
            
            buttonTabColor = transform.Find("TabColorFrame/TabColor/ButtonBg").GetComponent<UIButton>();
            buttonTabMachine = transform.Find("TabColorFrame/TabMachine/ButtonBg").GetComponent<UIButton>();
            buttonTabStage = transform.Find("TabColorFrame/TabStage/ButtonBg").GetComponent<UIButton>();
            buttonStart = transform.Find ("ButtonStart").GetComponent<UIButton>();
            buttonReturn = transform.Find ("ButtonReturn").GetComponent<UIButton>();
            machineNameLabel = transform.Find ("MoreDetail/LabelName").GetComponent<UILabel>();
            machineParaLabel1 = transform.Find ("MoreDetail/LabelStatusPara1").GetComponent<UILabel>();
            machineParaLabel2 = transform.Find ("MoreDetail/LabelStatusPara2").GetComponent<UILabel>();
            machineParaLabel3 = transform.Find ("MoreDetail/LabelStatusPara3").GetComponent<UILabel>();
            machineParaLabel4 = transform.Find ("MoreDetail/LabelStatusPara4").GetComponent<UILabel>();
            machineParaLabel5 = transform.Find ("MoreDetail/LabelStatusPara5").GetComponent<UILabel>();
            machineParaLabel6 = transform.Find ("MoreDetail/LabelStatusPara6").GetComponent<UILabel>();
            
            EventDelegate.Add(buttonTabColor.onClick, OnButtonTabColorClicked);
            EventDelegate.Add(buttonTabMachine.onClick, OnButtonTabMachineClicked);
            EventDelegate.Add(buttonTabStage.onClick, OnButtonTabStageClicked);
            EventDelegate.Add(buttonStart.onClick, OnButtonStartClicked);
            EventDelegate.Add (buttonReturn.onClick, OnButtonReturnClicked);
        }

        /// <summary>
        /// Detaches the five handlers added in Awake; colour buttons carry their own delegates and
        /// are not touched here.
        /// </summary>
        void OnDestroy()
        {
            EventDelegate.Remove (buttonTabColor.onClick, OnButtonTabColorClicked);
            EventDelegate.Remove(buttonTabMachine.onClick, OnButtonTabMachineClicked);
            EventDelegate.Remove(buttonTabStage.onClick, OnButtonTabStageClicked);
            EventDelegate.Remove(buttonStart.onClick, OnButtonStartClicked);
            EventDelegate.Remove (buttonReturn.onClick, OnButtonReturnClicked);

            onButtonTabColor = null;
            onButtonTabMachine = null;
            onButtonTabStage = null;
            onButtonStart = null;
            onButtonReturn = null;
        }

        void Update()
        {

        }
    }
}
