/*
 * Converts an item-to-probability table between an editable component, whose elements are classes,
 * and a runtime struct, whose elements are structs. Each direction builds new elements with
 * Select, so neither side shares elements with the other.
 */
using System;
using System.Linq;
using UnityEngine;



[System.Serializable]
public class EditableTreasureSlotModel : EditableEntityModel {
    [Header("アイテムと対応した出現確率(0.0~1.0)テーブル")]
    public SlotElementModel[] slotElementModels;
    public EditableTreasureSlotModel() {
    }
    public override void SetModel(object clone) {
        var origin = (TreasureSlotModel)clone;
        // The ratios are copied as they are, with no range check or normalization here. A null
        // array makes Select throw ArgumentNullException.
        this.slotElementModels = 
                origin.slotElementModels.Select(e => new EditableTreasureSlotModel.SlotElementModel(){item=e.item, ratio=e.ratio}).ToArray();
    }


    [Serializable]
    public class SlotElementModel
    {
        public eRaceItem item;
        public float ratio;
    }
}

[Serializable]
public struct TreasureSlotModel
{
    public SlotElementModel[] slotElementModels;
    public TreasureSlotModel(EditableTreasureSlotModel editableTreasureSlotModel) {
        this.slotElementModels = editableTreasureSlotModel.slotElementModels.Select(e => new SlotElementModel(){item = e.item, ratio = e.ratio}).ToArray();
    }
    [Serializable]
    public struct SlotElementModel
    {
        public eRaceItem item;
        public float ratio;
    }
}
