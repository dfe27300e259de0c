/*
 * Defines the serializable player records: option settings, a Dictionary that Unity's serializer
 * can store through parallel key and value lists, and the per-machine shop state. On each
 * serialize, MechaState writes its table out as JSON text into sState, and it rebuilds the table
 * from that text after deserializing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OptionData
{
	/// <summary>
	/// Vibration and both volumes start on, with 1 as full volume; the other flags start false.
	/// </summary>
	public bool bUseVibration = true;
	public bool bMuteBGM;
	public bool bMuteSE;
	public bool bInvertMoveYAxis;
	public bool bInvertUIXAxis;
	public float fVolBGM = 1f;
	public float fVolSE = 1f;
	public int iDataVer;
}

[System.Serializable]
public class SerializableDict<TKey, TVal> : Dictionary<TKey, TVal>, ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> keys = new List<TKey>();
    [SerializeField]
    private List<TVal> vals = new List<TVal>();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        vals.Clear();
        foreach (var pair in this)
        {
            keys.Add(pair.Key);
            vals.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        this.Clear();
        // Uses the shorter list, so unmatched keys or values are dropped; a repeated key keeps its
        // last value.
        int count = ((keys.Count <= vals.Count) ? keys.Count : vals.Count);
        for (int i = 0; i < count; ++i)
        {
            this[keys[i]] = vals[i];
        }
    }
}

[System.Serializable]
public class MechaState : ISerializationCallbackReceiver
{
	public string sState = string.Empty;
	public SerializableDict<int, int> StateTable = new SerializableDict<int, int>();

	public MechaState() { ResetState(); }


	/// <summary> 指定されたマシンの状態を返す </summary>
	public eShopItemState GetState(int i_iMachineType)
	{
		// Machines absent from the table read as Locked.
		if (!StateTable.ContainsKey(i_iMachineType)) { return eShopItemState.Locked; }

		return (eShopItemState)StateTable[i_iMachineType];
	}

	public eShopItemState GetState(eMachineType i_eMachineType) { return GetState((int)i_eMachineType); }


	/// <summary> 指定されたマシンの状態をセットする </summary>
	public void SetState(int i_iMachineType, eShopItemState i_eShopState)
	{
		// Unknown machine IDs are ignored, so only entries created by ResetState can change.
		if (!StateTable.ContainsKey(i_iMachineType)) { return; }

		StateTable[i_iMachineType] = (int)i_eShopState;
	}

	public void SetState(eMachineType i_eMachineType, eShopItemState i_eShopState) { SetState((int)i_eMachineType, i_eShopState); }

	/// <summary>
	/// ShopStateを全て初期値に戻す
	/// </summary>
	public void ResetState()
	{
		StateTable.Clear();
		foreach (eMachineType eMachine in System.Enum.GetValues(typeof(eMachineType)))
		{
			// NONE and MAX are skipped; Mogu starts as Have and every other machine as Revert.
			if (eMachine == eMachineType.NONE || eMachine == eMachineType.MAX) continue;
			if (eMachine == eMachineType.Mogu) {
				StateTable[(int)eMachine] = (int)eShopItemState.Have;
				continue;
			}
			StateTable[(int)eMachine] = (int)eShopItemState.Revert;
		}
	}

	public void OnBeforeSerialize()
	{
		// JsonUtility runs the table's own OnBeforeSerialize, so the JSON carries its key and
		// value lists.
		sState = UnityEngine.JsonUtility.ToJson(StateTable);
	}
	public void OnAfterDeserialize()
	{
		StateTable = UnityEngine.JsonUtility.FromJson<SerializableDict<int, int>>(sState);
	}
}
