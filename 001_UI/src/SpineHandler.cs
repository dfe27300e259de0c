/*
 * Maps Spine ids to prefabs and instantiates animated skeletons on request. The singleton is found
 * in the scene or, failing that, instantiated from the Resources path "Spine/SpineHandler". Its
 * Awake fills the map before Create can be used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class SpineHandler : MonoBehaviour
{
#region Private Class

    [Serializable]
    class Model
    {
        public eSpine   SpineID;
        public GameObject Prefab;
        public string   JsonPath;
        public string   AtlasPath;
    }
#endregion


#region Private field

    [SerializeField]
    private Model[]     Models;
    private Dictionary<eSpine, GameObject> SpineID2PrefabDictionary = new Dictionary<eSpine, GameObject>();

#endregion

#region SingleTon
    private static SpineHandler instance = null;

    public static SpineHandler Instance
    {
        get
        {
            if( instance != null )
            {
                return instance;
            }

            Type type = typeof(SpineHandler);
            // An instance already in the scene takes precedence over loading the prefab.
            instance = FindObjectOfType(type) as SpineHandler;
            if( instance == null )
            {
				Debug.Log (string.Format("<color=green>{0}</color>",  "instance == null in " + type.Name));

                SpineHandler handler = ResourcesWrapper.Load<SpineHandler>("Spine/" + type.Name);
                // Instantiating runs Awake, so the map is filled before the instance is returned.
                instance = Instantiate<SpineHandler>(handler);
            }

            return instance;
        }
    }
    
    public Spine.AnimationState Create(eSpine inSpineID, Transform inTransform, float inScale = 1.0f)
    {
		GameObject prefabObj = null;
		// An unknown id logs a warning and returns null, so callers must check the result.
		if( SpineID2PrefabDictionary.TryGetValue(inSpineID, out prefabObj) == false )
		{
			Debug.LogWarning("SpineHandler: " + inSpineID + " does not exist.");
            return null;
		}

		GameObject createObj = Instantiate(prefabObj);
		createObj.transform.position = inTransform.position;
		createObj.transform.parent = inTransform;
		createObj.transform.localScale = Vector3.one * inScale;

		SkeletonAnimation skeletonAnimation = createObj.GetComponent<SkeletonAnimation>();
		skeletonAnimation.Initialize(false);

		var anim = skeletonAnimation.state;
		// The object is destroyed on the first Complete event of any track, so looping animations
		// remove it after their first cycle.
		anim.Complete += ( Spine.TrackEntry track ) =>{
			Destroy( createObj );
		};

        return anim;
    }

    #endregion SingleTon

    #region Private Method
    /// <summary>
    /// リソースファイル等の初期化をします。先ずはJsonやAtlasを全てロードしておいて
    /// あとで探しやすいようにするか、それと同様にDictionaryに登録しておく。
    /// </summary>
    private void InitResource()
    {
        // count is the element index, used only in the warning.
        int count = 0;
        foreach( var model in Models )
        {
            // Entries with id none, no prefab or a null path are skipped. A duplicate id makes Add
            // throw.
            if( model.SpineID == eSpine.none
                || model.Prefab == null
                || model.JsonPath == null
                || model.AtlasPath == null )
            {
                Debug.LogWarning("SpineHandler: Found wrong data model. Element: " + count);
                count++;
                continue;
            }

            SpineID2PrefabDictionary.Add(model.SpineID, model.Prefab);
            Resources.Load(model.JsonPath);
            Resources.Load(model.AtlasPath);

            count++;
        }
    }

    #endregion Private Method

    #region Cache
    private void Awake()
    {
        InitResource();
    }
    #endregion Cache
}
