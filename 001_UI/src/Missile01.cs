/*
 * Moves a pooled homing missile. OnEnable reads srcEntityCharacter, dstEntityCharacter and
 * timeOut, so these must be set before the object is activated. It then puts every per-flight
 * subscription into one CompositeDisposable: rotation each frame, steering and raycast each
 * physics step, timeout, destruction of either character, and smoke. OnDisable disposes them all.
 * Results leave only through hitObject and the inherited callbacks, and nothing here deactivates
 * the missile.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// ミサイルAI が必要とするコンポーネント群データ
/// </summary>
public class Missile01 : EntityMissile
{
    /// <summary>
    /// 初速度。ロケットの初速度と同様
    /// </summary>
    [Header("初速度")]
    public float initialSpeed;
    /// <summary>
    /// 加速度
    /// </summary>
    [Header("加速度")]
    public float acceleration;
    /// <summary>
    /// 最大速度
    /// </summary>
    [Header("最大速度")]
    public float maxSpeed;
    /// <summary>
    /// 指定時間過ぎたら射撃状態を解除する秒数
    /// </summary>
    [NonSerialized]
    public double timeOut;

    /// <summary>
    /// 速度 AddForce や velocity で使う用
    /// </summary>
    private float speed;

    private Collider2DEvent collider2DEvent;
    private Rigidbody2D rigidbody2d;
    private float initialDirAngleX;
    private Vector2 cacheDirection2D;
    private Vector3 cacheRotation;
    private Vector3 cacheVelocity3d;
    private Vector2 cacheVelocity2d;
    private RaycastHit cacheHitinfo;

    private CompositeDisposable disposables = new CompositeDisposable();
    /// <summary>
    /// ホーミング中かどうか
    /// </summary>
    bool isHoming = true;

    private void Awake()
    {
        //当たり判定用のコライダーを取得
        collider2DEvent = transform.GetComponent<Collider2DEvent>();
        rigidbody2d = transform.GetComponent<Rigidbody2D>();
    }

    protected override void OnEnable() 
    {
        base.OnEnable();

        // イベント購読処理の生成
        disposables = new CompositeDisposable();

        // プールされているゲームオブジェクトの親を変更
        transform.SetParent(transform, false);
        // Starts at the source's missile point but at z = -5, whatever z that point has.
        transform.position = new Vector3(srcEntityCharacter.missilePointTransform.position.x, srcEntityCharacter.missilePointTransform.position.y, -5f);

        collider2DEvent.IsTrigger = true;
        speed = initialSpeed;

        // 攻撃対象が死亡したら、タイムアウトと同義に扱う
        dstEntityCharacter.modelCenterTransform.SafeGetOrAddComponent<UniRx.Triggers.ObservableDestroyTrigger>().OnDestroyAsObservable().Subscribe(_ =>
        {
            // Disposing every subscription first means the timer, steering and the other destroy
            // trigger cannot raise the event again for this flight.
            disposables.SafeDispose();
            
            // 死亡した時にミサイルが落ちる用
            onTimedOutOrDestinationOrSrcOut.Call();

        }).AddTo(disposables);

        // 自身が死亡したら、タイムアウトと同義に扱う
        srcEntityCharacter.missilePointTransform.SafeGetOrAddComponent<UniRx.Triggers.ObservableDestroyTrigger>().OnDestroyAsObservable().Subscribe(_ =>
        {
            disposables.SafeDispose();

            // 自分が死亡した時にミサイルが落ちる用
            onTimedOutOrDestinationOrSrcOut.Call();

        }).AddTo(disposables);

        // 常に回転方向にミサイルの向きを更新し続ける
        Observable.EveryUpdate().Subscribe(time =>
        {
            // 回転角
            if (isHoming)
                cacheRotation.x = Mathf.Atan2(-rigidbody2d.velocity.y, rigidbody2d.velocity.x) * Mathf.Rad2Deg;
            else 
                cacheRotation.x = initialDirAngleX;

            // デプス調整のため
            cacheRotation.y = 90;
            // The heading is atan2(-vy, vx) in degrees on the X axis, with Y held at 90. While not
            // homing, the fixed angle given to DisableHoming is shown instead.
            transform.eulerAngles = cacheRotation;
        }).AddTo(disposables);

        // 常にプレイヤーの方向に向かってミサイルに力を与え続ける
        Observable.EveryFixedUpdate().Subscribe(time =>
        {
            // Speed grows linearly up to maxSpeed. For example, initialSpeed 2, acceleration 10
            // and fixedDeltaTime 0.02 add 0.2 per step, reaching maxSpeed 6 after 20 steps.
            speed = Mathf.Min(maxSpeed, speed + acceleration * Time.fixedDeltaTime);

            if (dstEntityCharacter != null && isHoming)
            {
                // 0割になる計算はしない
                if (Mathf.Approximately(0, (dstEntityCharacter.modelCenterTransform.position - transform.position).sqrMagnitude))
                {
                    // A zero offset cannot be normalized, so a unit velocity to the right is used
                    // for that step.
                    rigidbody2d.velocity = Vector2.right;
                }
                else
                {
                    cacheVelocity2d = (Vector2)(dstEntityCharacter.modelCenterTransform.position - transform.position).normalized * speed;
                    // Each step closes 10% of the gap between the current and desired velocity,
                    // which gives a curving turn instead of an instant snap.
                    rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, cacheVelocity2d, 0.1f);

                    Vector2 dstPos = new Vector2(dstEntityCharacter.modelCenterTransform.position.x, dstEntityCharacter.modelCenterTransform.position.y);
                    // The distance test uses the position one second ahead at the current
                    // velocity, not the missile's present position.
                    Vector2 missilePos = new Vector2(transform.position.x, transform.position.y) + rigidbody2d.velocity;
                    float rDist = (dstPos - missilePos).magnitude;

                    // Within 2.5 units with the target at positive z, homing either raises the
                    // event (debug flag) or drops the target. With dstEntityCharacter null, later
                    // steps take the 1.1 multiply branch and collisions are ignored.
                    if(rDist < 2.5f)   // ミサイルが落ちやすいように調整
                    {
                        // 攻撃対象のZ座標がプラスだったら
                        if(dstEntityCharacter.gameObject.transform.position.z > 0)
                        {
                            if(GlobalData.Instance.bDebugMissileExplodeOnDigging)  // 本番は false 想定
                            {
                                // ホーミングしない（爆発する） 
                                onTimedOutOrDestinationOrSrcOut.Call();
                            }
                            else
                            {
                                // 攻撃対象が戻ってくるまでホーミングしない
                                dstEntityCharacter = null;
                            }
                        }
                        else
                        {
                            // そのままホーミング
                        }
                    }
                }

            }
            // ホーミング取り消し後も加速する
            else if( isHoming ) {
                // Applied every fixed step, so with a 0.02 s step speed rises about 117-fold per
                // second, and maxSpeed does not limit it.
                rigidbody2d.velocity *= 1.1f;
            }
            else
            {
                // 止まってた場合に注ぐ込む。
                rigidbody2d.velocity =  Vector2.Lerp(rigidbody2d.velocity, (Quaternion.Euler(0, 0, -initialDirAngleX) * (Vector2.right * speed)), 0.1f);
            }

            // 256 << 12 is the mask for 3D physics layer 20. The ray runs along +Z from the
            // missile, and onHit is raised on every fixed step in which it hits something.
            if (Physics.Raycast(transform.position, Vector3.forward, out cacheHitinfo, Mathf.Infinity, 256 << 12))
            {
                hitObject = cacheHitinfo.collider.gameObject;
                onHit.Call();
            }

        }).AddTo(disposables);
        
        // 指定した秒数が経過したら射撃状態を解除
        Observable.Return(Unit.Default).Delay(System.TimeSpan.FromSeconds(timeOut)).Subscribe(_ =>
        {
            onTimedOutOrDestinationOrSrcOut.Call();

        }).AddTo(disposables);

        // 何かに触れた際のコールバック登録
        collider2DEvent.onCommonEnter = (other) =>
        {
            // 攻撃対象がいなければ何もしない
            if(dstEntityCharacter == null)
            {
                return;
            }

            // A collider under the source's model centre leaves hitObject unchanged, so onHit only
            // fires here if an earlier hit already set it.
            if (other.transform.parent != null && srcEntityCharacter.modelCenterTransform.Equals(other.transform.parent))
            {
                //自爆の場合、命中したオブジェクトを更新しない
            }
            else if (other.gameObject.tag == "NetworkPlayer" || other.gameObject.tag == "NPC" || other.gameObject.tag == "Player")
            {
                hitObject = other.transform.parent.parent.gameObject;
            }
            else
            {
                hitObject = other.gameObject;
            }

            if (hitObject != null)
            {
                onHit.Call();
            }
        };

        // ミサイル煙エフェクト発生
        Observable.Interval(TimeSpan.FromSeconds(0.1f)).Subscribe(_ => {
            FxHandler.Create(eFx.fx_missile_2 , transform);
        }).AddTo(disposables);

        FxHandler.Create(eFx.fx_missile_1 , transform);
    }

    protected override void OnDisable()
    {
        // The base clears the references and runs onReset before the subscriptions are disposed
        // and the collider callbacks dropped.
        base.OnDisable();

        // イベント購読解除
        disposables.SafeDispose();

        // コールバックの参照を破棄
        collider2DEvent.ClearCallBackReference();
    }

    public void EnableHoming()
    {
        // isHoming and the angle survive pooling because OnEnable never resets them, so each
        // launch has to set the mode it needs.
        isHoming = true;
        initialDirAngleX = 0;
    }

    public void DisableHoming(float inDirAngleX)
    {
        // While not homing, velocity eases toward right rotated by -inDirAngleX about Z. For
        // example, 30 gives (cos 30°, -sin 30°)·speed, whose shown angle atan2(-vy, vx) is again
        // 30.
        isHoming = false;
        initialDirAngleX = inDirAngleX;
    }

    
}
