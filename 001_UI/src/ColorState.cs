/*
 * Tracks a shop state for each machine type and colour as ints in nested dictionaries, and mirrors
 * each dictionary in a JSON string so Unity's serializer can store it. The outer table maps each
 * machine type to a ColorState_Internal, which holds a colour-to-state table. GetState and
 * SetState look up both levels and read or write the int as an eShopItemState. Before
 * serialization each StateTable is written into its sState field with JsonUtility, and after
 * deserialization it is rebuilt from that string.
 */
using UnityEngine;
using AppServer;
using System;

[System.Serializable]
public class ColorState : ISerializationCallbackReceiver
{
	/// <summary>
	/// Colour-to-state table for one machine type, mirrored to JSON the same way as the outer
	/// class.
	/// </summary>
	[System.Serializable]
    public class ColorState_Internal : ISerializationCallbackReceiver
    {
        public string sState;
        public SerializableDict<int, int> StateTable;

        /// <summary>
        /// Every colour starts at 1 except Black, which starts at 2. Mogu raises White, Purple and
        /// Red to 2, Takoashi raises Red to 2, and every other type keeps the defaults. Example: a
        /// new Mogu table holds Black, White, Purple and Red at 2 and the other three colours at 1.
        /// </summary>
        public ColorState_Internal(eMachineType i_MachineType)
        {
            sState = string.Empty;
            StateTable = new SerializableDict<int, int>
            {
                {(int)eMachineColor.Black, 2},
                {(int)eMachineColor.Blue, 1},
                {(int)eMachineColor.Gold, 1},
                {(int)eMachineColor.Green, 1},
                {(int)eMachineColor.Purple, 1},
                {(int)eMachineColor.Red, 1},
                {(int)eMachineColor.White, 1},
            };

            switch (i_MachineType)
            {
                case eMachineType.Mogu:
                    StateTable[(int)eMachineColor.White] = 2;
                    StateTable[(int)eMachineColor.Purple] = 2;
                    StateTable[(int)eMachineColor.Red] = 2;
                    break;

                case eMachineType.Takoashi:
                    StateTable[(int)eMachineColor.Blue] = 1;
                    StateTable[(int)eMachineColor.Red] = 2;
                    break;

                case eMachineType.TwinDrillStar:
                case eMachineType.WoodyWonder:
                case eMachineType.KongBattler:
                case eMachineType.SingleDriller:
                case eMachineType.RollerBattler:
                case eMachineType.ShellBall:
                default:
                    break;
            }
        }
		
        public void OnBeforeSerialize()
        {
            sState = JsonUtility.ToJson(StateTable);
        }
		
        public void OnAfterDeserialize()
        {
            StateTable = JsonUtility.FromJson<SerializableDict<int, int>>(sState);
        }
    }

    public string sState;
	public SerializableDict<int, ColorState_Internal> StateTable;

    /// <summary>
    /// Only these eight machine types get an entry, so any other type reads as Locked and is
    /// ignored by SetState.
    /// </summary>
    public ColorState()
    {
        sState = string.Empty;
        StateTable = new SerializableDict<int, ColorState_Internal>
        {
            {(int)eMachineType.Mogu, new ColorState_Internal(eMachineType.Mogu)},
            {(int)eMachineType.TwinDrillStar, new ColorState_Internal(eMachineType.TwinDrillStar)},
            {(int)eMachineType.RollerBattler, new ColorState_Internal(eMachineType.RollerBattler)},
            {(int)eMachineType.KongBattler, new ColorState_Internal(eMachineType.KongBattler)},
            {(int)eMachineType.SingleDriller, new ColorState_Internal(eMachineType.SingleDriller)},
            {(int)eMachineType.Takoashi, new ColorState_Internal(eMachineType.Takoashi)},
            {(int)eMachineType.ShellBall, new ColorState_Internal(eMachineType.ShellBall)},
            {(int)eMachineType.WoodyWonder, new ColorState_Internal(eMachineType.WoodyWonder)},
        };
    }

    /// <summary>
    /// An unknown machine type or colour yields Locked rather than throwing; otherwise the stored
    /// int is cast straight to eShopItemState.
    /// </summary>
    public eShopItemState GetState(int i_iMachineType, int i_iMachineColor)
    {
        if (!StateTable.ContainsKey(i_iMachineType))
        {
            return eShopItemState.Locked;
        }

        if (!StateTable[i_iMachineType].StateTable.ContainsKey(i_iMachineColor))
        {
            return eShopItemState.Locked;
        }

        return (eShopItemState) StateTable[i_iMachineType].StateTable[i_iMachineColor];
    }

    public eShopItemState GetState(eMachineType i_eMachineType, eMachineColor i_eMachineColor)
    {
        return GetState((int) i_eMachineType, (int) i_eMachineColor);
    }

    /// <summary>
    /// Silently does nothing for a machine type or colour not already in the tables, so it can
    /// change states but never add entries.
    /// </summary>
    public void SetState(int i_iMachineType, int i_iMachineColor, eShopItemState i_eShopState)
    {
        if (!StateTable.ContainsKey(i_iMachineType))
        {
            return;
        }
        
        if (!StateTable[i_iMachineType].StateTable.ContainsKey(i_iMachineColor))
        {
            return;
        }

        StateTable[i_iMachineType].StateTable[i_iMachineColor] = (int) i_eShopState;
    }

    public void SetState(eMachineType i_eMachineType, eMachineColor i_eMachineColor, eShopItemState i_eShopState)
    {
        SetState((int) i_eMachineType, (int) i_eMachineColor, i_eShopState);
    }

    public void OnBeforeSerialize()
    {
        sState = JsonUtility.ToJson(StateTable);
    }
    
	/// <summary>
	/// Replaces the whole table with the one parsed from sState, so whatever the constructor built
	/// is overwritten.
	/// </summary>
	public void OnAfterDeserialize()
    {
        StateTable = JsonUtility.FromJson<SerializableDict<int, ColorState_Internal>>(sState);
    }
}
