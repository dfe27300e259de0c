/*
 * Moves a camera toward a tracked target each LateUpdate and widens its orthographic size for
 * speed, missile and jump zooms, with the largest zoom winning. Awake loads the zoom model from a
 * debug JSON string or from a JSON file. SetModel turns the model's multipliers into absolute
 * sizes. SetTarget must then supply the target, the ground and the speed properties before any
 * tracking happens. A hole camera's size is kept equal to the main camera's, a child edge collider
 * is scaled with the zoom, and the ground is kept under the camera horizontally.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private CameraModel model;
    
    private float maxMissileZoomOutOrthSize;
    private float maxSpeedZoomOutSize;
    private float maxJumpZoomOutOrthSize;
    
    //ゲームのスピードが変わることがあるので
    private ReactiveProperty<float> targetMaxSpeedProperty;
    private ReactiveProperty<float> targetCurrentSpeedProperty;
    private Transform targetTransform;
    
    private Transform groundTransform;

    private bool isMissileZoom = false;
    private float currentjumpZoomOutOrthSize = 0;

    private Camera cam;
    private Camera holeCam;
    public float holeCamOffsetPositiony { get; private set; }

    private readonly CompositeDisposable commonDisposables = new CompositeDisposable();

    private Vector3 destPosition;

    public float DefaultOrthGraphicSize { get; private set; }

    /// <summary>
    /// Returns the size the camera is easing toward in LateUpdate, not the camera's current size,
    /// which lags behind it.
    /// </summary>
    public float CurrentOrthGraphicSize
    {
        get
        {
            return cacheOrthGraphicSize;
        }
    }

    private Transform edgeColliderTransform4emergencyPit;
    private float originalOrthSize4emergencyPit;

    public void SetTarget(Transform target, Transform ground, ReactiveProperty<float> speedProperty, ReactiveProperty<float> maxSpeedProperty)
    {
        targetTransform = target;
        // Snaps the camera onto the target at once so the first LateUpdate does not ease in from
        // an old position.
        transform.position = target.position;
        transform.SetZPos(0f);

        groundTransform = ground;
        // Only the ground's x is updated later, so the y and z captured here stay fixed until the
        // next SetTarget.
        cacheGroundPosition = groundTransform.position;
        cacheGroundPosition.x = target.position.x;

        targetMaxSpeedProperty = maxSpeedProperty;
        targetCurrentSpeedProperty = speedProperty;
    }

    public void MissileZoomOut()
    {
        // A repeated call while the zoom is active is ignored, so the timer is not extended.
        if (isMissileZoom)
        {
            return;
        }

        isMissileZoom = true;
        
        Observable.Return(Unit.Default).Delay(TimeSpan.FromSeconds(model.missileZoomDuration))
        .Subscribe((_) =>
        {
            isMissileZoom = false;
        }).AddTo(commonDisposables);
    }

    public void JumpZoomOut(float heightAboveGround)
    {
        // Lerp clamps its factor to [0,1], so any height at or above
        // heightWhenMaxZoomOutForJumpIsApplied gives the full jump size. A height of 0 gives the
        // default size. The value stays in force until the next call.
        currentjumpZoomOutOrthSize = Mathf.Lerp(
            model.defaultOrthgraphicSize,
            maxJumpZoomOutOrthSize,
            heightAboveGround / model.heightWhenMaxZoomOutForJumpIsApplied);
    }

    public void Stop()
    {
        // With both references null, LateUpdate skips tracking and leaves the ground where it is.
        targetTransform = groundTransform = null;
    }

    public override string ToString()
    {
        return string.Format(
            "speedratio {0:F2}, camsize {1:F1}, offsetx {2:F1}",
            cacheSpeedRatio,
            cam.orthographicSize,
            targetTransform == null ? -1f : transform.position.x - targetTransform.position.x
        );
    }
    
    private void SetModel(CameraModel myModel)
    {
        this.model = myModel;
        cam.orthographicSize = myModel.defaultOrthgraphicSize;
        // Each max size is the default size times its multiplier. For example, a default of 5 with
        // a multiplier of 1.5 gives 7.5.
        maxMissileZoomOutOrthSize = myModel.defaultOrthgraphicSize * myModel.maxZoomOutMultiplierForMissile;
        maxJumpZoomOutOrthSize = myModel.defaultOrthgraphicSize * myModel.maxZoomOutMultiplierForJump;
        maxSpeedZoomOutSize = myModel.defaultOrthgraphicSize * myModel.maxZoomOutMultiplierForSpeed;

        //betweenは[0,1]
        cacheUsedForZoomCalclation = 1f / (1f - myModel.cameraZoomStartSpeedRatio);

        DefaultOrthGraphicSize = myModel.defaultOrthgraphicSize;
    }
    
    #region Caching
    private void Awake()
    {
        cam = Camera.main;
        holeCam = GameObject.FindGameObjectWithTag("DiggingHoleCamera").GetComponent<Camera>();
        holeCamOffsetPositiony = holeCam.transform.localPosition.y;
        edgeColliderTransform4emergencyPit = transform.Find("EdgeCollider4EmergencyPit");
        // This is read before SetModel changes the size, so the collider scale is relative to the
        // size set in the scene.
        originalOrthSize4emergencyPit = cam.orthographicSize;

        if (!string.IsNullOrEmpty(GlobalData.Instance.DebugJsonURLCameraParams))
        {
            SetModel(JsonUtility.FromJson<CameraModel>(GlobalData.Instance.DebugJsonURLCameraParams));
        }
        else
        {
            SetModel(JsonUtilityWrapper.LoadFromJson<CameraModel>("Json/CameraData.json"));
        }
    }
    
    private void OnDestroy()
    {
        commonDisposables.Dispose();
    }

    private void LateUpdate()
    {
        if (targetTransform != null)
        {
            // The ratio is clamped so speeds above the maximum zoom no further than the maximum.
            cacheSpeedRatio = Mathf.Clamp01(targetCurrentSpeedProperty.Value / targetMaxSpeedProperty.Value);
            destPosition = targetTransform.transform.position;
            // Only y is clamped; x follows the target and z is reset to 0 after the move.
            destPosition.y = Mathf.Clamp(destPosition.y,
                model.minPositionY,
                model.maxPositionY);
            
            if (cacheSpeedRatio >= model.cameraZoomStartSpeedRatio)
            {
                cacheOrthGraphicSize = Mathf.Lerp(
                    model.defaultOrthgraphicSize,
                    maxSpeedZoomOutSize,
                    (cacheSpeedRatio - model.cameraZoomStartSpeedRatio) * cacheUsedForZoomCalclation);

                // f is scaled by 1.4 and passed through PingPong, so the lead offset grows to its
                // full value at f = 1/1.4 and then falls back. For example, f = 0.5 gives 0.7 of
                // horizontalMeterOffsetX, and f = 1 gives 1.4, which PingPong folds to 0.6. Below
                // the start ratio, x stays on the target.
                var f = (cacheSpeedRatio - model.cameraZoomStartSpeedRatio) * cacheUsedForZoomCalclation;
                f*=1.4f;
                destPosition.x = Mathf.Lerp(targetTransform.position.x, targetTransform.position.x + model.horizontalMeterOffsetX, Mathf.PingPong(f, 1f));
            }
            else
            {
                cacheOrthGraphicSize = model.defaultOrthgraphicSize;
            }

            if (isMissileZoom)
            {
                cacheOrthGraphicSize = Mathf.Max(cacheOrthGraphicSize, maxMissileZoomOutOrthSize);
            }
            
            // currentjumpZoomOutOrthSize starts at 0, so it has no effect until JumpZoomOut is
            // called.
            cacheOrthGraphicSize = Mathf.Max(cacheOrthGraphicSize, currentjumpZoomOutOrthSize);

            var holeDest = holeCam;
            float am;
            // Each frame the size moves a deltaTime × cameraZoomSpeed fraction of the remaining
            // gap, an eased approach. The hole camera gets the same value so both views keep the
            // same scale.
            cam.orthographicSize =  am = Mathf.Lerp(cam.orthographicSize, cacheOrthGraphicSize, Time.deltaTime * model.cameraZoomSpeed);
            holeDest.orthographicSize = am;
            
            // The position moves a fixed cameraMoveSpeed fraction of the gap each frame, not a
            // time-scaled one.
            transform.position = Vector3.Lerp(transform.position, destPosition, model.cameraMoveSpeed);
            transform.SetZPos(0f);

            // For example, if the camera has zoomed from 5 to 7.5 against an original size of 5,
            // the collider scale becomes 1.5.
            edgeColliderTransform4emergencyPit.localScale = Vector3.one * (cam.orthographicSize / originalOrthSize4emergencyPit);
        }
        
        if (groundTransform != null)
        {
            // The ground follows the camera's x even after Stop has cleared the target, as long as
            // the ground is still set.
            cacheGroundPosition.x = transform.position.x;
            groundTransform.position = cacheGroundPosition;
        }
    }
    #endregion

    #region CacheVariables
    private GameObject cacheGameObject;
    private Vector3 cacheGroundPosition;
    private float cacheSpeedRatio;

    private float cacheOrthGraphicSize;

    private Vector3 cacheCurrentVelocity;
    private float cacheCurrentVelocityY;

    private float cacheUsedForZoomCalclation;
    #endregion
}
