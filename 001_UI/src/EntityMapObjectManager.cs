/*
 * Base class for map object managers that turns an MO's collision into a callback followed by a
 * release, with the release itself left to the subclass. Collided masks the enum down to its
 * category. Items, treasures and bonuses are released at once, while obstacles and reserves blink
 * for about 0.4 seconds before release. EditableMapObjectManager hands Collided to each spawned MO
 * as its onCollided.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class EntityMapObjectManager : MonoBehaviour
{
    public Action<MO> onHitObstacle, onHitReserve, onGetItem, onGetTreasure;

    protected void Collided(MO mapObject)
    {
        // Masking with Mask4Type reduces the value to its category, so every enum of a category
        // reaches the same case.
        switch (mapObject.mapObjectEnum & eMapObject.Mask4Type)
        {
            case eMapObject.item:
                onGetItem.Call(mapObject);
                ReleaseMapObject(mapObject);
                break;
            case eMapObject.obstacle:
                onHitObstacle.Call(mapObject);
                // isReleasing stops repeated hits during the blink from starting a second
                // coroutine and releasing the object twice.
                if (!mapObject.isReleasing)
                    StartCoroutine(BlinkAndReleaseObjCoroutine(mapObject));
                break;
            case eMapObject.reservel:
                onHitReserve.Call(mapObject);
                if (!mapObject.isReleasing)
                    StartCoroutine(BlinkAndReleaseObjCoroutine(mapObject));
                break;
            case eMapObject.treasure:
                onGetTreasure.Call(mapObject);
                ReleaseMapObject(mapObject);
                break;
            case eMapObject.bonus:
                // The bonus sound plays only when the last collider was tagged Player, but the
                // object is released either way.
                if (mapObject.lastCollidedObject.tag == "Player")
                    SoundManager.Instance.PlaySE(eSoundEffect.ID029_GetBonus);
                ReleaseMapObject(mapObject);
                break;
            default:
                Debug.LogError("unknown hit with " + mapObject.mapObjectEnum);
                break;
        }
    }

    IEnumerator BlinkAndReleaseObjCoroutine(MO inMapObject)
    {
        inMapObject.isReleasing = true;
        GameObject go = inMapObject.gameObject;
        // When there is a child, the first child blinks instead, so the root that holds the MO
        // component stays active.
        if (go.transform.childCount > 0)
        {
            go = inMapObject.gameObject.transform.GetChild(0).gameObject;
        }
        // Six off/on cycles, each with two waits of 1/30 s, give about 0.4 s before the release.
        for (int i = 0; i < 6; i++)
        {
            go.SetActive(false);
            yield return new WaitForSeconds(1f / 30f);
            go.SetActive(true);
            yield return new WaitForSeconds(1f / 30f);
        }
        ReleaseMapObject(inMapObject);
    }

    protected abstract void ReleaseMapObject(MO mapObject);
}
