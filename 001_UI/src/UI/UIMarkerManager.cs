/*
 * Shows an overlay for every registered character. Characters near the screen get a mini HP bar
 * above them. Characters farther off get an edge marker at the left or right of the UI showing
 * their score difference from the player. AddTraget takes a marker and a bar from the object pool
 * for each character and keeps them in a Model with the reactive score and HP values; RemoveTarget
 * returns them and AppearOrDisappear toggles them. Once the player's own model is registered,
 * LateUpdate places everything each frame and then sets each bar's ranking from GameSceneData's
 * ordered character list.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIMarkerManager : MonoBehaviour
    {
        [SerializeField] GameObject prefabMachine;
        [SerializeField] GameObject prefabMiniHpBar;

        /// <summary>
        /// Lift in UI camera world units, added to a bar's y so it sits above the character.
        /// </summary>
        const float yAboveOffset = 0.15f;

        ObjectPoolService objectPoolService;
        Model playerModel;

        private SpriteLoader spriteLoader;

        #region Property
        /// <summary>
        /// Viewport points 20% of the screen width beyond each edge at depth 10; a character past
        /// either one gets an edge marker instead of a bar.
        /// </summary>
        readonly Vector3 LeftViewPortPosition4OnOff = new Vector3(-0.2f, 0, 0) + Vector3.forward * 10;
        readonly Vector3 RightViewPortPosition4onOff = new Vector3(1.2f, 0, 0) + Vector3.forward * 10;
        readonly List<Model> models = new List<Model>();        
        /// <summary>
        /// Local x of the right edge marker, set in Awake; the left one is its negation.
        /// </summary>
        float uiLocalRightPosition;
        float uiLeftLocalPosition;
        List<EntityCharacter> orderedCharacters;
        #endregion Property

        #region API

        /// <summary>
        /// Both pooled objects start inactive while the new Model's isAppear is true, so LateUpdate
        /// shows them on the next frame. A character whose tag is TagName.Player also becomes the
        /// reference for score differences.
        /// </summary>
        public void AddTraget(Transform trans, int machineId, ReactiveProperty<int> mgmProperty, ReactiveProperty<float> hpProperty, float maxHp, string name, eMachineColor inColor)
        {
            // Marker life cycle
            var mk = objectPoolService.ReSpawnGameObjectFromPrefab(prefabMachine, true).transform;

            mk.name = name;

            int targetMachineID = machineId;

            // Ids from 9 up are reduced modulo 100, so 105 becomes 5 while 9 stays 9; with a color
            // value of 2 that yields the sprite name marker_5_2.
            if (targetMachineID >= 9)
                targetMachineID = targetMachineID % 100;

            // 색상별 마커 스프라이트 설정
            string spriteName =  string.Format("marker_{0}_{1}", targetMachineID, (int)inColor);
            Sprite useSprite = spriteLoader.GetSprite(spriteName);
            mk.GetComponent<UI2DSprite>().sprite2D = useSprite;

            mk.SetParent(this.transform, false);
            mk.Reset();
            mk.gameObject.SetActive(false);

            // 미니 체력바 life cycle
            var mhp = objectPoolService.ReSpawnGameObjectFromPrefab(prefabMiniHpBar, true).transform;
            mhp.SetParent(this.transform, false);
            mhp.Reset();
            mhp.gameObject.SetActive(false);

            UIHUDMiniHPBar uihMiniHpBar = mhp.SafeGetOrAddComponent<UIHUDMiniHPBar>();
            uihMiniHpBar.text = name;

            var model = new Model
            {
                targetModelCenterTransform = trans,
                mgmProperty = mgmProperty,
                uiHUDMarker = mk.SafeGetOrAddComponent<UIHUDMarker>(),
                uiHUDMiniHPBar = uihMiniHpBar,
                hpProperty = hpProperty,
                maxHp = maxHp,
            };

            models.Add(model);

            if (trans.tag == TagName.Player)
            {
                playerModel = model;
            }
        }

        /// <summary>
        /// trans must have been registered, since a missing model makes Find return null and the
        /// next line then dereferences it.
        /// </summary>
        public void RemoveTarget(Transform trans)
        {
            var model = models.Find(m => m.targetModelCenterTransform.Equals(trans));
            objectPoolService.ReleaseGameObject(model.uiHUDMarker.gameObject);
            objectPoolService.ReleaseGameObject(model.uiHUDMiniHPBar.gameObject);
            models.Remove(model);

            if (trans.tag == TagName.Player)
            {
                playerModel = null;
            }
        }

        public void AppearOrDisappear(Transform trans, bool isAppear)
        {
            Model model = models.Find(m => m.targetModelCenterTransform.Equals(trans));
            // Does nothing for an unknown transform or when the state already matches, so calling
            // it with true right after AddTraget has no effect.
            if (null == model || model.isAppear == isAppear)
                return;

            model.uiHUDMarker.gameObject.SetActive(isAppear);
            model.uiHUDMiniHPBar.gameObject.SetActive(isAppear);
            model.isAppear = isAppear;
        }

        #endregion API

        #region UnityMsgs

        void Awake()
        {
            objectPoolService = ObjectPoolService.Instance;
            cacheCam = Camera.main;
            cacheUICam = UICamera.mainCamera;

            spriteLoader = GameSceneData.Instance.hudMarkerSpriteLoader;

            // The fraction of the UI width, measured from the centre, at which edge markers sit;
            // 4:3 screens use 0.6 instead of 0.45.
            float rateUIPosition = 0.45f; //default 16:9
            if (UIAspectAdjuster.GetAspectRatio() == eAspectRatio.ratio4_3)
                rateUIPosition = 0.6f;

            // Needs a UIRoot on the parent. With minimumHeight 720 at 1920x1080 this is 720 ×
            // 1.778 × 0.45 = 576; at 1024x768 it is 720 × 1.333 × 0.6, also 576.
            uiLocalRightPosition = transform.parent.GetComponent<UIRoot>().minimumHeight * ((float)Screen.width / (float)Screen.height) * rateUIPosition;
            uiLeftLocalPosition = -uiLocalRightPosition;

            orderedCharacters = GameSceneData.Instance.orderedCharacters;
        }

        void OnDestroy()
        {
            // Passes both prefabs to the pool's ReleaseGameObjects, then drops all models.
            objectPoolService.ReleaseGameObjects(prefabMachine);
            objectPoolService.ReleaseGameObjects(prefabMiniHpBar);

            models.Clear();
        }

        /// <summary>
        /// Reused every frame by LateUpdate instead of locals.
        /// </summary>
        Camera cacheCam;
        Camera cacheUICam;
        Model cacheModel;
        float cacheScale;
        Vector3 cachePosition;
        int cacheIndex;
        int cacheMgm;

        void LateUpdate()
        {
            // No placement happens until a player model exists, because every marker text is
            // relative to the player's score.
            if (playerModel == null)
            {
                return;
            }

            for (int i = models.Count - 1; i >= 0; i--)
            {
                cacheModel = models[i];
                // Every model, hidden ones included, gets this text first; the branches below
                // overwrite it whenever a marker is shown.
                cacheModel.uiHUDMarker.text = "100";   //default

                if (!cacheModel.isAppear) continue;

                /* 마커 및 ~
                 * 캐릭터의 뷰포트 상 X 위치에 따라 점수가 표시될 위치를 화면 바깥 Left/Right, model 머리 위 선택.
                 */
                cachePosition = cacheCam.WorldToScreenPoint(cacheModel.targetModelCenterTransform.position);
                // The screen point of the character, with z dropped, is turned into the UI
                // camera's world space; its y places both the marker and the bar.
                cachePosition.z = 0;
                cachePosition = cacheUICam.ScreenToWorldPoint(cachePosition);
                if (cacheModel.targetModelCenterTransform.gameObject.activeSelf)
                {
                    // Compares the character's world x with the world x of the off-screen point,
                    // so a character more than 20% of the screen past the right edge gets the
                    // right-hand marker.
                    if (cacheModel.targetModelCenterTransform.position.x > cacheCam.ViewportToWorldPoint(RightViewPortPosition4onOff).x)
                    {
                        cacheModel.uiHUDMarker.transform.SetLocalXPos(uiLocalRightPosition);
                        cacheModel.uiHUDMarker.transform.SetYPos(cachePosition.y);
                        cacheMgm = cacheModel.mgmProperty.Value - playerModel.mgmProperty.Value;
                        // The difference gets a plus sign when zero or above: 120 against the
                        // player's 100 shows +20, 80 shows -20, and an equal score shows +0.
                        cacheModel.uiHUDMarker.text = (cacheMgm < 0 ? string.Empty : "+") + cacheMgm.ToString();
                        cacheModel.uiHUDMarker.gameObject.SetActive(true);
                        cacheModel.uiHUDMiniHPBar.gameObject.SetActive(false);
                        continue;
                    }
                    else if (cacheModel.targetModelCenterTransform.position.x < cacheCam.ViewportToWorldPoint(LeftViewPortPosition4OnOff).x)
                    {                        
                        cacheModel.uiHUDMarker.transform.SetLocalXPos(uiLeftLocalPosition);
                        cacheModel.uiHUDMarker.transform.SetYPos(cachePosition.y);
                        cacheMgm = cacheModel.mgmProperty.Value - playerModel.mgmProperty.Value;
                        cacheModel.uiHUDMarker.text = (cacheMgm < 0 ? string.Empty : "+") + cacheMgm.ToString();
                        cacheModel.uiHUDMarker.gameObject.SetActive(true);
                        cacheModel.uiHUDMiniHPBar.gameObject.SetActive(false);
                        continue;
                        
                    }
                    else
                    {
                        // Near the screen the bar replaces the marker.
                        cachePosition.y = cachePosition.y + yAboveOffset;
                        cacheModel.uiHUDMiniHPBar.transform.position = cachePosition;
                        // Moves the fill 20% of the way toward the HP fraction each frame: from
                        // 1.0 toward 50/100 it goes to 0.9, then 0.82.
                        cacheModel.uiHUDMiniHPBar.fillAmount = Mathf.Lerp(cacheModel.uiHUDMiniHPBar.fillAmount, cacheModel.hpProperty.Value / cacheModel.maxHp, 0.2f);
                        cacheModel.uiHUDMarker.gameObject.SetActive(false);
                        cacheModel.uiHUDMiniHPBar.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // With the character's object inactive, its position does not decide the side;
                    // a lower score than the player puts the marker on the left, and an equal or
                    // higher one on the right.
                    if (cacheModel.mgmProperty.Value < playerModel.mgmProperty.Value)
                    {                        
                        cacheModel.uiHUDMarker.transform.SetLocalXPos(uiLeftLocalPosition);
                        cacheModel.uiHUDMarker.transform.SetYPos(cachePosition.y);
                        cacheMgm = cacheModel.mgmProperty.Value - playerModel.mgmProperty.Value;
                        cacheModel.uiHUDMarker.text = (cacheMgm < 0 ? string.Empty : "+") + cacheMgm.ToString();
                    }
                    else
                    {
                        cacheModel.uiHUDMarker.transform.SetLocalXPos(uiLocalRightPosition);
                        cacheModel.uiHUDMarker.transform.SetYPos(cachePosition.y);
                        cacheMgm = cacheModel.mgmProperty.Value - playerModel.mgmProperty.Value;
                        cacheModel.uiHUDMarker.text = (cacheMgm < 0 ? string.Empty : "+") + cacheMgm.ToString();
                    }
                    Debug.Log(cacheMgm);
                    cacheModel.uiHUDMarker.gameObject.SetActive(true);
                    cacheModel.uiHUDMiniHPBar.gameObject.SetActive(false);
                }                
            } // for (int i

            // miniHP Ranking
            for (int i = models.Count - 1; i >= 0; i--)
            {
                cacheModel = models[i];
                cacheIndex = orderedCharacters.FindIndex(c => c.modelCenterTransform == cacheModel.targetModelCenterTransform);
                // Ranking counts down from the number of models by the character's index in
                // orderedCharacters: with 4 models, index 0 gives 4 and index 3 gives 1, while a
                // character missing from the list gets index -1 and ranking 5.
                cacheModel.uiHUDMiniHPBar.ranking = models.Count - cacheIndex;
            }
        }
        #endregion UnityMsgs

        /// <summary>
        /// Per-character record linking the followed transform, its pooled marker and bar, and the
        /// reactive score and HP values read each frame; isAppear starts true.
        /// </summary>
        class Model
        {
            public Transform targetModelCenterTransform;
            public UIHUDMarker uiHUDMarker;
            public UIHUDMiniHPBar uiHUDMiniHPBar;

            public ReactiveProperty<int> mgmProperty;
            public ReactiveProperty<float> hpProperty;
            public float maxHp;

            public bool isAppear = true;
        }
    }
}
