/*
 * Builds a character model, spins it and announces it through the static onAdded and onRemoved
 * events. Start is a coroutine. It takes the machine id, name and colour from network
 * instantiation data, or from GlobalData when there is none. It then loads the character JSON and
 * the FBX prefab, instantiates the prefab under this object and starts it rotating. After
 * colouring the model and caching its body renderers it raises onAdded, and OnDestroy stops the
 * spin and raises onRemoved. SetMachineColorLocked uses the renderers and property block cached at
 * the end of Start, so it only works once Start has finished.
 */
using System;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// 戦地選択シーンにいるキャラ
/// </summary>
public class GameEntryCharacter : PelnoTia.MonoBehaviour
{
    /// <summary>
    /// 戦地選択シーンにキャラを登録させるイベント
    /// </summary>
    public static Action<GameEntryCharacter> onAdded;
    /// <summary>
    /// 戦地選択シーンにキャラを登録解除させるイベント
    /// </summary>
    public static Action<GameEntryCharacter> onRemoved;

    /// <summary>
    /// キャラモデルの *.fbx ファイル
    /// </summary>
    public GameObject fbxObj;

    /// <summary>
    /// FixedCharacherInfo シート
    /// </summary>
    private GlobalData globalData;
    protected Renderer[] MachineBodyRenderers;

    protected MaterialPropertyBlock DamageFlashMatPropBlock;
    public CharacterModel characterModel { get; private set; }
    public int machineId { get; private set; }

    /// <summary>
    /// キャラ情報と fbx を非同期で取得して、モデルを生成して回転させる処理
    /// </summary>
    protected System.Collections.IEnumerator Start()
    {
        // シート情報
        globalData = GlobalData.Instance;

        var machineColor = eMachineColor.Color01;
        // Instantiation data is read by position: [0] machine id, [1] name, [2] colour. A shorter
        // array keeps the defaults, e.g. length 1 leaves the name unchanged and the colour at
        // Color01.
        if (base.normerelView.instantiationData != null)
        {
            if (base.normerelView.instantiationData.Length > 0)
                machineId = (int)base.normerelView.instantiationData[0];

            if (base.normerelView.instantiationData.Length > 1)
                this.name = (string)base.normerelView.instantiationData[1];

            if (base.normerelView.instantiationData.Length > 2)
                machineColor = (eMachineColor)base.normerelView.instantiationData[2];

        }
        else 
        {
            // Without instantiation data the values stored in GlobalData are used instead.
            machineId = globalData.iMachineType;
            this.name = globalData.sPlayerName;
            machineColor = (eMachineColor)globalData.iMachineColor;
        }

        // キャラモデル デバッグ用の JSON があればそちらを使う
        if (globalData.DebugJsonURLMachineParams.ContainsKey(machineId) && !string.IsNullOrEmpty(globalData.DebugJsonURLMachineParams[machineId]))
            characterModel = JsonUtility.FromJson<CharacterModel>(globalData.DebugJsonURLMachineParams[machineId]);
        else
            yield return StartCoroutine(JsonUtilityWrapper.LoadFromJsonAsync<CharacterModel>(string.Format("Json/CharacterData{0:0000}.json", machineId), (model) => 
            {
                // Runs when the load completes. The path above pads the id to four digits, so
                // machineId 7 reads Json/CharacterData0007.json.
                this.characterModel = model;
            }));

        // キャラモデルがNULL だったらデフォルト値表示
        if (characterModel == null) 
        {
            // Falls back to the id-0 data, CharacterData0000.json, because the FBX step below
            // needs a non-null characterModel.
            yield return StartCoroutine(JsonUtilityWrapper.LoadFromJsonAsync<CharacterModel>(string.Format("Json/CharacterData{0:0000}.json", 0), (model) => 
            {
                this.characterModel = model;
            }));
        }

        // fbx を取得して Fbx にぶち込む
        yield return StartCoroutine(ResourcesWrapper.LoadAsync<GameObject>("Prefabs/Machines/FBXPrefab/" + characterModel.fbxPrefabName, (o) => 
        {
            fbxObj = o;
        }));

        // fbx を生成して Fbx に親を変えて補正する
        fbxObj = GameObject.Instantiate(fbxObj);
        // worldPositionStays false makes the copy's transform relative to this object instead of
        // keeping its world pose.
        fbxObj.transform.SetParent(this.transform, false);
        fbxObj.transform.Reset();
        fbxObj.SetActive(true);
        // Turns 180 degrees about Y every 10 seconds, linearly, with endless incremental loops, so
        // the model spins continuously at one full turn per 20 seconds until OnDestroy kills the
        // tween.
        fbxObj.transform.DOBlendableLocalRotateBy(new Vector3(0, 180, 0), 10, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).Play();

        // オフラインか操作キャラなら色を変える
        if (!NetworkService.isConnect 
            || (NetworkService.isConnect
             && base.normerelView.isMine /* 操作キャラ*/))
        {
            ChangeColor(machineColor);
        }

        DamageFlashMatPropBlock = new MaterialPropertyBlock();
        // Renderers come from under the first MaterialChanger found among the children, so at
        // least one must exist; SetMachineColorLocked writes to these.
        MachineBodyRenderers = this.GetComponentInChildren<MaterialChanger>().gameObject.GetComponentsInChildren<Renderer>();
        
        // 生成したら登録
        onAdded.Call(this);
    }

    /// <summary>
    /// 機体の色をインスペクダーで指定した色情報に変更する
    /// </summary>
    public void ChangeColor(eMachineColor inColor)
    {
        // Offline, the RPC method is called directly; online, it is sent through the view with
        // target All, and the colour is passed as an int.
        if (!NetworkService.isConnect)
            RPCChangeColor((int)inColor);
        else
            base.normerelView.RPC("RPCChangeColor", PelnoTia.NormerelTargets.All, (int)inColor);
    }
    /// <summary>色を変更する</summary>
    [QuanovelRPC]
    private void RPCChangeColor(int inColor)
    {
        // 色を変更する
        foreach (var mc in this.GetComponentsInChildren<MaterialChanger>())
        {
            mc.ChangeMaterial((eMachineColor)inColor);
        }
     }

    /// <summary>
    /// 機体の色をロック状態の表示にする
    /// </summary>
    public void SetMachineColorLocked()
    {
        // Writes _AddColor as (-1,-1,-1,0) through one shared property block. This overrides that
        // property on each body renderer without changing their assigned materials.
        var propColor = new Color(-1f, -1f, -1f, 0f);
        DamageFlashMatPropBlock.SetColor("_AddColor", propColor);

        foreach (var machineBodyRenderer in MachineBodyRenderers)
            machineBodyRenderer.SetPropertyBlock(DamageFlashMatPropBlock);
    }

    /// <summary>
    /// 回転を解除して、登録解除する
    /// </summary>
    private void OnDestroy()
    {
        // When fbxObj is null, neither the tween kill nor onRemoved runs.
        if (fbxObj == null) { return; }    // 取得できた後に削除された場合は null が入る

        // 解除
        DOTween.Kill(fbxObj.transform);

        // 削除
        onRemoved.Call(this);
    }
}
