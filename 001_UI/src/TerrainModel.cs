/*
 * Defines serializable map data. MapModel holds a ground type, a number, a goal x position and a
 * jump flag. MapObjectModel lists placed objects together with a far position, and each
 * ObjectModel gives an object kind, a position and the values scalex and eulerz.
 */
using System;
using UnityEngine;

[Serializable]
public struct MapModel
{
    public eGroundType groundType;
    public int terrainAndMapObjectsNumber;
    public int goalPositionX;
    public bool noJump;
    public MapModel(eGroundType groundType, int terrainNumber, int inGoalPositionX, bool inNoJump) {
        this.groundType = groundType;
        this.terrainAndMapObjectsNumber = terrainNumber;
        this.goalPositionX = inGoalPositionX;
        this.noJump = inNoJump;
    }
}
[Serializable]
public struct MapObjectModel {
    [SerializeField] ObjectModel[] oms;
    [SerializeField] Vector3 f;
    /// <summary>
    /// Stores the array reference as given, and objectModels returns it unchanged. The caller, this
    /// struct and all its copies therefore share one array.
    /// </summary>
    public MapObjectModel(ObjectModel[] objectModls, Vector3 farPosition) {
        this.oms = objectModls;
        this.f = farPosition;
    }

    public ObjectModel[] objectModels {
        get {
            return this.oms;
        }
    }

    public Vector3 farPosition {
        get {
            return this.f;
        }
    }
    [Serializable]
    public struct ObjectModel {
        [SerializeField] eMapObject ie;
        [SerializeField] Vector3 p;
        [SerializeField] float s;
        [SerializeField] float r;

        /// <summary>
        /// Parameters come in the order kind, position, scalex, eulerz. The fields keep short
        /// serialized names, so renaming one changes the key Unity stores it under.
        /// </summary>
        public ObjectModel(eMapObject itemenum, Vector3 position, float scalex, float eulerz) {
            this.ie = itemenum;
            this.p = position;
            this.s = scalex;
            this.r = eulerz;
        }
        public Vector3 position {
            get {
                return this.p;
            }
        }
        public eMapObject mapObjectEnum {
            get {
                return this.ie;
            }
        }
        public float scalex {
            get {
                return this.s;
            }
        }
        public float eulerz {
            get {
                return this.r;
            }
        }
    }
}
