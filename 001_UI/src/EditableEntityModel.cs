/*
 * Declares the base for editable model components, whose SetModel fills the component from a boxed
 * runtime model. It also declares the miscellaneous settings pair built on that base, where
 * MiscModels and EditableMiscModels copy one PitBoundModel in each direction.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class EditableEntityModel : MonoBehaviour {
    public abstract void SetModel(object clone);
}

[Serializable]
public class EditableMiscModels : EditableEntityModel {
    [Header("PITがバウンドして出現")]
    public PitBoundModel pitBoundModel;
    public override void SetModel(object clone) {
        var origin = (MiscModels)clone;
        // PitBoundModel is a struct, so its fields are copied. Its appearingDistances field is an
        // array reference, however, so both sides share one array.
        this.pitBoundModel = origin.pitBoundModel;
    }
}
[Serializable]
public struct MiscModels {
    public PitBoundModel pitBoundModel;
    public MiscModels(EditableMiscModels clone) {
        this.pitBoundModel = clone.pitBoundModel;
    }
}
[Serializable]
public struct PitBoundModel {
    public float[] appearingDistances;
    public float timeOut;
    public float force;
    public PitBoundModel(float[] appearingDistances, float timeout, float force) {
        this.appearingDistances = appearingDistances;
        this.timeOut = timeout;
        this.force = force;
    }
}
