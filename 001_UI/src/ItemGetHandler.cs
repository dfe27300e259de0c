/*
 * Plays a paired pickup animation: one pooled marker is constrained to the source Transform and
 * one to the destination, and both show the dropped item's sprite. Each marker returns to the pool
 * when its animator behaviour reports exit.
 */
using System.Linq;
using UnityEngine;
using UniRx;

public class ItemGetHandler : PelnoTia.MonoBehaviour
{
	#region Editor Fields
    [SerializeField]
    private GameObject prefabPlus;
	[SerializeField]
    private GameObject prefabMinus;
	#endregion
	
	private static ItemGetHandler instance;
	private ObjectPoolService objectPoolService;
    private SpriteLoader spriteLoader;
    private Sprite defaultSprite;
	
	
	
	/// <summary>
	/// Does nothing when no handler instance exists.
	/// </summary>
	public static void Absorb (Transform from, Transform to, int itemid)
	{
        if (instance != null)
		{
            instance.internalAbsorb(from, to, itemid);
		}
	}

    private void internalAbsorb(Transform from, Transform to, int itemid)
    {
        var plus = objectPoolService.ReSpawnGameObjectFromPrefab(prefabPlus, true).GetComponent<TextAndItem>();
        var minus = objectPoolService.ReSpawnGameObjectFromPrefab(prefabMinus, true).GetComponent<TextAndItem>();
        // The sprite name is built from the item id, so itemid 7 looks up "drop_7". A missing
        // sprite logs an error and falls back to the drop_1 sprite cached in Awake.
        plus.item = spriteLoader.GetSprite(string.Format("drop_{0}", itemid));
        if (plus.item == null)
        {
            Debug.LogError("sprite for itemid=" + itemid + " does not exist");
            plus.item = defaultSprite;
        }
        minus.item = plus.item;
        plus.transform.ConstraintParent(from, transform.position.z);
        minus.transform.ConstraintParent(to, transform.position.z);
        var ab = plus.GetComponent<Animator>().GetBehaviour<AnimatorBehaviour>();
        ab.onExit = () =>
        {
            objectPoolService.ReleaseGameObject(plus.gameObject);
        };
        var ab2 = minus.GetComponent<Animator>().GetBehaviour<AnimatorBehaviour>();
        ab2.onExit = () =>
        {
            objectPoolService.ReleaseGameObject(minus.gameObject);
        };
    }
	
	void Awake()
	{
        objectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
        spriteLoader = GameSceneData.Instance.dropItemSpriteLoader;
        defaultSprite = spriteLoader.GetSprite(string.Format("drop_{0}", 1));
		instance = this;
	}
	
	/// <summary>
	/// Asks the pool to release objects of both marker prefabs before the static instance is
	/// cleared.
	/// </summary>
	void OnDestroy()
	{
		objectPoolService.ReleaseGameObjects(prefabPlus);
		objectPoolService.ReleaseGameObjects(prefabMinus);
		instance = null;
	}
}
