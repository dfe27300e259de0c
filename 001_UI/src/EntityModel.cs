/*
 * Holds a character's stats in two forms: an editable component, EditableCharacterModel, and a
 * runtime class, CharacterModel. Each has its own nested ActorModel for driving values and
 * TerrainSpeedModel for per-terrain speed multipliers. The CharacterModel constructor turns an
 * editable component into a runtime model, and SetModel turns a runtime model back into editable
 * fields. Both directions build new nested objects and a new terrain array with LINQ Select, so
 * the two sides share no nested instances. CharacterModel and its nested types are classes, so
 * holders of one instance all see the same object.
 */
using System;
using System.Linq;
using UnityEngine;


[Serializable]
public class EditableCharacterModel : EditableEntityModel {
    public ActorModel actorModel;
    public TerrainSpeedModel[] terrainSpeedModelsArray;
    public string fbxPrefabName;
    public float defence;
    public float maxHP;
    public float stamina;
    public float attack;
    public eGearType gear;
    public eEngineType engine;
    public string description;

    /// <summary>
    /// Expects a CharacterModel, and any other type makes the cast throw InvalidCastException. A
    /// null argument fails at the first member access. A null terrainSpeedModels array makes Select
    /// throw ArgumentNullException. Unqualified nested names here resolve to this class's own
    /// nested types.
    /// </summary>
    public override void  SetModel(object clone) {
        var origin = (CharacterModel)clone;
        this.actorModel = new ActorModel(origin.actorModel);
        this.terrainSpeedModelsArray = origin.terrainSpeedModels.Select(m => new EditableCharacterModel.TerrainSpeedModel(m)).ToArray();
        this.fbxPrefabName = origin.fbxPrefabName;
        this.defence = origin.defence;
        this.maxHP = origin.maxHP;
        this.stamina = origin.stamina;
        this.attack = origin.attack;
        this.gear = origin.gearTypeEnum;
        this.engine = origin.engineTypeEnum;
        this.description = origin.description;
    }

    /// <summary>
    /// Editable mirror of CharacterModel.ActorModel, and its constructor copies the six driving
    /// values from a runtime instance.
    /// </summary>
    [Serializable]
    public class ActorModel {
        public float pureMeterPerSecond;
        public float acceleration;
        [Header("押すとgripMinDegreeに方向が変わり、その後、gripMaxDegreeまで一秒間にturningDegreePerSecondずつ近く")]
        public float turningDegreePerSecond;
        public float gripMinDegree;
        public float gripMaxDegree;
        [Header("DriveYMax(指をスライドさせた時にかかる角度の変化量の補正値の最大値)")]
        public float driveYMax;

        public ActorModel(CharacterModel.ActorModel clone) {
            this.pureMeterPerSecond = clone.pureMeterPerSecond;
            this.acceleration = clone.acceleration;
            this.turningDegreePerSecond = clone.turningDegreePerSecond;
            this.gripMinDegree = clone.gripMinDegree;
            this.gripMaxDegree = clone.gripMaxDegree;
            this.driveYMax = clone.driveYMax;
        }
        
    }
    [Serializable]
    public class TerrainSpeedModel {
        public eTerrain terrain;
        public float speedMultiplier;

        /// <summary>
        /// Lets an entry be created directly from a terrain and a multiplier rather than copied
        /// from a runtime model.
        /// </summary>
        public TerrainSpeedModel(eTerrain terrain, float speedMultiplier) {
            this.terrain = terrain;
            this.speedMultiplier = speedMultiplier;
        }
        public TerrainSpeedModel(CharacterModel.TerrainSpeedModel clone) {
            this.terrain = clone.terrain;
            this.speedMultiplier = clone.speedMultiplier;
        }
    
    }
}

/// <summary>
/// Runtime character model whose values live in short-named serialized fields and are exposed only
/// through getters. After construction, the only change to its values is made through
/// ActorModel.adjustTurningDegree.
/// </summary>
[Serializable]
public class CharacterModel {
    [SerializeField]ActorModel am;
    [SerializeField]TerrainSpeedModel[] tsms;
    [SerializeField]string fn;
    [SerializeField]float d;
    [SerializeField]float hp;
    [SerializeField]float s;
    [SerializeField]float a;
    [SerializeField]eGearType g;
    [SerializeField]eEngineType e;
    [SerializeField]string desc;

    public CharacterModel(EditableCharacterModel clone) {
        this.am = new ActorModel(clone.actorModel);
        // A null terrainSpeedModelsArray on the component makes Select throw
        // ArgumentNullException. A null element reaches the TerrainSpeedModel constructor and
        // fails there.
        this.tsms =  clone.terrainSpeedModelsArray.Select(editmodel => new TerrainSpeedModel(editmodel)).ToArray();
        this.fn  = clone.fbxPrefabName;
        this.d = clone.defence;
        this.hp = clone.maxHP;
        this.s = clone.stamina;
        this.a = clone.attack;
        this.g = clone.gear;
        this.e = clone.engine;
        this.desc = clone.description;
    }

    public ActorModel actorModel {
        get {
            return am;
        }
    
    }
    /// <summary>
    /// Returns the stored array itself, so a caller that replaces an element changes this model's
    /// data.
    /// </summary>
    public TerrainSpeedModel[] terrainSpeedModels {
        get {
            return this.tsms;
        }
    }
    public string fbxPrefabName {
        get {
            return this.fn;
        }
    }
    public float defence {
        get {
            return this.d;
        }
    }
    public float maxHP {
        get {
            return this.hp;
        }
    }
    public float stamina {
        get {
            return this.s;
        }
    }
    public float attack {
        get {
            return this.a;
        }
    }
    public eGearType gearTypeEnum {
        get {
            return this.g;
        }
    }
    public eEngineType engineTypeEnum {
        get {
            return this.e;
        }
    }
    public string description {
        get {
            return this.desc;
        }
    }
    
    [Serializable]
    public class ActorModel {
        [SerializeField]float m;
        [SerializeField]float a;
        [SerializeField]float td;
        [SerializeField]float nd;
        [SerializeField]float xd;
        [SerializeField]float dy;

        public ActorModel(EditableCharacterModel.ActorModel clone) {
            this.m = clone.pureMeterPerSecond;
            this.a = clone.acceleration;
            this.td = clone.turningDegreePerSecond;
            this.nd = clone.gripMinDegree;
            this.xd = clone.gripMaxDegree;
            this.dy = clone.driveYMax;
        }

        public float pureMeterPerSecond {
            get {
                return this.m;
            }
        }
        public float acceleration {
            get {
                return this.a;
            }
        }
        public float turningDegreePerSecond {
            get {
                return this.td;
            }
        }
        /// <summary>
        /// Multiplies the stored turn rate in place, and repeated calls compound: 90 scaled by 0.5
        /// twice gives 22.5. Because actorModel returns the shared instance, every holder of the
        /// owning CharacterModel sees the new rate.
        /// </summary>
        public void adjustTurningDegree(float inAdjustScale) {
            this.td *= inAdjustScale;
        }
        public float gripMinDegree {
            get {
                return this.nd;
            }
        }
        public float gripMaxDegree {
            get {
                return this.xd;
            }
        }
        public float driveYMax {
            get {
                return this.dy;
            }
        }

        /// <summary>
        /// Formats through the properties, so the turn rate shown includes any adjustTurningDegree
        /// calls.
        /// </summary>
        public override string ToString() {
            return string.Format("[ActorModel: pureMeterPerSecond={0}, acceleration={1}, turningDegreePerSecond={2}, gripMinDegree={3}, gripMaxDegree={4}, driveYMax={5}]", pureMeterPerSecond, acceleration, turningDegreePerSecond, gripMinDegree, gripMaxDegree, driveYMax);
        }


    }
    [Serializable]
    public class TerrainSpeedModel {
        [SerializeField]eTerrain t;
        [SerializeField]float sm;

        public TerrainSpeedModel(EditableCharacterModel.TerrainSpeedModel clone) {
            this.t = clone.terrain;
            this.sm = clone.speedMultiplier;
        }
        public eTerrain terrain {
            get{
                return this.t;
            }
        }
        public float speedMultiplier {
            get{
                return this.sm;
            }
        }
    }
}
