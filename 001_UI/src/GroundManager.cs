/*
 * At Awake, builds one inactive instance under this object for each configured ground type, and
 * keeps the chosen one active through Switch. lastGameObject is set only by Switch, so StopScroll
 * relies on Switch having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GroundManager : MonoBehaviour
{
    [Serializable]
    public class GroundModel
    {
        public eGroundType typeEnum;
        public GameObject prefab;
    }
    public GroundModel[] groundModelArray = new GroundModel[0];
    Dictionary<eGroundType, GameObject> type2GameObjectDictionary = new Dictionary<eGroundType, GameObject>();

    GameObject lastGameObject;

    public void StopScroll()
    {
        lastGameObject.GetComponent<Ground>().StopScroll();
    }

    public void Switch(eGroundType newtype)
    {
        lastGameObject.SafeSetActive(false);
        // Indexing throws for a type that was skipped or never configured.
        lastGameObject = type2GameObjectDictionary[newtype];
        lastGameObject.SafeSetActive(true);
    }

    private void Awake()
    {
        // Entries with type none or without a prefab are skipped, and a repeated type makes
        // ToDictionary throw.
        type2GameObjectDictionary = groundModelArray
            .Where(m => m.typeEnum != eGroundType.none)
            .Where(m => m.prefab != null)
            .ToDictionary(m => m.typeEnum, m =>
            {
                var go = Instantiate(m.prefab);
                go.transform.SetParent(transform, false);
                go.transform.Reset();
                go.SetActive(false);
                return go;
            });
    }
}
