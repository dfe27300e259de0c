/*
 * Moves a Rigidbody2D character whose vertical layout hinges on the line y = actorStayY (42).
 * ManagedFixedUpdate steers the heading angle (currentRadian) toward the current MovingMotion,
 * eases the actual speed toward a target set by UpdateAccerelationAndSpeedOnUpdate, and writes the
 * resulting velocity. ManagedUpdate counts dashes down, clamps the position, runs JumpControl and
 * tilts the transform along the velocity. JumpControl launches the actor above the line, ramps
 * gravity back in, and drops it below again by toggling the ground collider's trigger mode.
 * SetModel must run before updating because it creates the reactive base speed, and Awake needs
 * the named child collider objects.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;
using UniRx;
using UnityRx = UniRx;

public class Actor : ManagedUpdateNormerelBehaviour
{
	/// <summary>
	/// Full gravityScale while airborne; JumpControl ramps it up from 0 to this value.
	/// </summary>
	private const float GravityScale = 300.0f;
	/// <summary>
	/// The gravity ramp lasts twice as long as the jump phase (flyOutDuration).
	/// </summary>
	private const float FlyoutGravityTimeScale = 2.0f;
	/// <summary>
	/// World y the actor is moved to when its bottom edge falls below actorStayY - 52, which is
	/// -10.
	/// </summary>
	private const float BugfixBottomBorder = -9;
	private const float JumpDuration = 1.5f;
	/// <summary>
	/// Clash pushes the actor back at between 3 and 5, growing with the forward speed up to 35.
	/// </summary>
	private const float MaxClashSpeed = 5f;
	private const float MaxSpeedWhenClashed = 35f;
	/// <summary>
	/// Lane boundary; jumping and landing compare the ground collider's y against this value plus
	/// or minus its radius.
	/// </summary>
	private const float actorStayY = 42f;

	/// <summary>
	/// 前進時に減速するやつ
	/// </summary>
	[SerializeField]
	float DecelerationMultiplier;

	public bool isDebugDisableRotation;
	public bool isDebugStay;

    /// <summary>
    /// Multiplier on the base speed, read once at the start of a jump.
    /// </summary>
    public System.Func<float> funcJump;
    /// <summary>
    /// Read on every fixed step while a dash lasts, and used as the speed outright.
    /// </summary>
    public System.Func<float> funcDashSpeed;
    /// <summary>
    /// Speed applied when a dash ends or when GoBack cancels one.
    /// </summary>
    public System.Func<float> funcDashEndSpeed;

    #region JumpControl
    /// <summary>
    /// Remaining time of the gravity ramp; the start value is kept so the ramp ratio can be
    /// computed.
    /// </summary>
    float flyOutDurationGravityControl;
    float flyOutDurationGravityControlStart;
    #endregion

    /// <summary>
    /// Turning rate is multiplied by (1 + driveYScale), so -1 stops turning and 1 doubles it.
    /// </summary>
    public float driveYScale; // -1..1
	public float driveYMax = 3f;
	/// <summary>
	/// Jump phase countdown; while it is still counting, the jump does not end even if the ground
	/// collider leaves contact.
	/// </summary>
	float flyOutDuration;
	public Action<Collider2D> onCollided;
	Collider2DEvent groundEventPhysics;
	Collider2DEvent BottomEdgeEvent;
	EventTrigger Touch3DEventTrigger;
	public UnityEvent onTouch;

	readonly Vector3 InitialEulerRotaion = new Vector3(0f, 90f, 0f);

	#region oldsource
	/// <summary>
	/// Base speed from the model; both the target speed and the jump speed derive from it.
	/// </summary>
	public ReactiveProperty<float> pureMeterPerSecondProperty;

	public float acceleration;
    float turningRadianPerSecond;
    float gripMaxRadian;
	#endregion

	public float maxSpeedMultiplier = 1;
	public float currentSpeedMultiplier = 1;

	public float HPDecreaseMultiplier = 1;

	/// <summary>
	/// Actual signed speed along the heading. It goes negative after Clash, which skips steering
	/// and tilting.
	/// </summary>
	public float lastPureMeterPerSecondXchisouMultiplier;
	public MovingMotion currentMovingMotion ;
	/// <summary>
	/// Target speed that lastPureMeterPerSecondXchisouMultiplier is eased toward.
	/// </summary>
	public float pureMeterPerSecondXchisouMultiplier;
	public float accelerationAfterPenalty;
    /// <summary>
    /// Heading in radians, kept within ±gripMaxRadian while steering.
    /// </summary>
    public float currentRadian;

    /// <summary>
    /// Set when a jump starts; cleared once the ground collider drops to actorStayY - radius or
    /// below.
    /// </summary>
    public bool isMoreThanEqualGround;
    public bool isJumping;
    public bool isSky;

    /// <summary>
    /// True only above the line, touching the ground collider, and past the jump phase.
    /// </summary>
    public bool isOnGround {
		get {
			return isMoreThanEqualGround && groundEventPhysics.IsColliding && !isJumping;
		}
	}

	public bool isOnBottomEdge { get; private set; }

	/// <summary>
	/// The speed multiplier scales the velocity without being stored into the speed itself.
	/// </summary>
	public float currentSpeed
	{
		get
		{
			return lastPureMeterPerSecondXchisouMultiplier * currentSpeedMultiplier;
		}
	}

	public Rigidbody2D rigidbody2d { get; private set; }

	public Transform collidersTransform { get; private set; }

	public float radius
	{
		get
		{
			return ((CircleCollider2D)modelEventPhysics.mycollider).radius;
		}
	}

    public float dashDuration { get; private set; }
	public bool isDash
	{
		get
		{
			return dashDuration > 0f;
		}
	}


	public Collider2DEvent modelEventPhysics { get; private set; }

	public bool isBack
	{
		get; private set;
	}

	/// <summary>
	/// Resets the heading and sets the target speed to the raw base speed until the next
	/// UpdateAccerelationAndSpeedOnUpdate call.
	/// </summary>
	public void SetModel(CharacterModel.ActorModel model)
	{
		pureMeterPerSecondProperty = new ReactiveProperty<float>(model.pureMeterPerSecond);
		acceleration = model.acceleration;

		pureMeterPerSecondXchisouMultiplier = pureMeterPerSecondProperty.Value;

		turningRadianPerSecond = model.turningDegreePerSecond * Mathf.Deg2Rad;
		gripMaxRadian = model.gripMaxDegree * Mathf.Deg2Rad;

		driveYMax = model.driveYMax;

		currentRadian = 0f;
	}

	Tweener clashRotateTweener;
	/// <summary>
	/// Builds a reusable spin on the root bone: 4 yoyo loops of 0.15 s to 180° on Y and back.
	/// Auto-kill is off so Clash can replay it, and OnComplete zeroes the angles and rewinds so the
	/// next Play starts fresh.
	/// </summary>
	public void SetRootBoneTransform(Transform rootBoneTransform)
	{
		if (rootBoneTransform != null)
		{
			var complete = new Vector3(0f, 180f, 0f);
			clashRotateTweener =
				rootBoneTransform
					.DOLocalRotate(complete, 0.15f)
					.SetLoops(4, LoopType.Yoyo)
					.SetEase(Ease.Linear)
					.SetAutoKill(false)
					.OnComplete(() => 
						{
							rootBoneTransform.localEulerAngles = Vector3.zero;
							clashRotateTweener.Rewind();
						});
		}
	}

    /// <summary>
    /// Does nothing above the line or while already back. It disables the three colliders, ends any
    /// dash, then runs a sequence: move to z 20 at 2/3 speed, face away, wait `duration`, return to
    /// z 0 at 2/3 speed, then re-enable everything.
    /// </summary>
    public void GoBack(float duration, Action onPreBack, Action onBack, Action onPreFront, Action onFront)
    {
        if (isMoreThanEqualGround || isBack)
        {
            return;
        }
		isBack = true;
		groundEventPhysics.mycollider.enabled = false;
		BottomEdgeEvent.mycollider.enabled = false;
		modelEventPhysics.mycollider.enabled = false;
		if (dashDuration > 0f)
        {
			dashDuration = 0f;
			lastPureMeterPerSecondXchisouMultiplier = funcDashEndSpeed();
			HPDecreaseMultiplier = 1f;
        }
		onPreBack.Call();
		currentSpeedMultiplier = (2f / 3f);
        DOTween.Sequence()
			.Append(transform.DOLocalMoveZ(20, 1))
			.Join(transform.DOLocalRotate(Vector3.zero, 1))
			.AppendCallback(()=> 
				{
					onBack.Call();
					currentSpeedMultiplier = 1;
				}
			)
			.AppendCallback(() =>
				{
					// InitialEulerRotaion * 2 is (0, 180, 0), so the actor faces the opposite way
					// while back.
					gameObject.transform.localEulerAngles = InitialEulerRotaion * 2;

				})
			.AppendInterval(duration)
			.AppendCallback(()=> 
				{
					onPreFront.Call();
					currentSpeedMultiplier = (2f / 3f);
				}
			)
			.Append(
				transform.DOLocalMoveZ(0, 1)
			)
			.Join(
				transform.DOLocalRotate(InitialEulerRotaion, 1)
			)
			.OnComplete(() =>
				{
					isBack = false;
					groundEventPhysics.mycollider.enabled = true;
					BottomEdgeEvent.mycollider.enabled = true;
					modelEventPhysics.mycollider.enabled = true;
					onFront.Call();
					currentSpeedMultiplier = 1;
			}
		)
		.Play()
		.SetId(transform);
	}

	public void SetMaxSpeedMultiplier(float multiplier)
	{
		maxSpeedMultiplier = multiplier;
	}

	public void SetCurrentSpeedMultiplier(float multilpier)
	{
		currentSpeedMultiplier = multilpier;
	}

	public void ChangeSpeedSuddenly(float speed)
	{
		lastPureMeterPerSecondXchisouMultiplier = speed;
	}

	/// <summary>
	/// Example: base 10, maxSpeedMultiplier 1.2 and speedMutiplier 0.5 give a target of 6;
	/// acceleration scales separately.
	/// </summary>
	public void UpdateAccerelationAndSpeedOnUpdate(float speedMutiplier, float accelerationPenaltyMultiplier)
	{
		pureMeterPerSecondXchisouMultiplier = pureMeterPerSecondProperty.Value * maxSpeedMultiplier * speedMutiplier;
		accelerationAfterPenalty = acceleration * accelerationPenaltyMultiplier;
	}

	public void Dash(float duration)
	{
		dashDuration = duration;
	}

	public void Clash()
	{
		// Example: speed 17.5 gives t = 0.5 and backSpeed 4; speed 35 or more gives 5; speed 0 or
		// negative gives 3, because Lerp clamps t.
		float backSpeed = Mathf.Lerp(MaxClashSpeed - 2f, MaxClashSpeed, Mathf.Min(lastPureMeterPerSecondXchisouMultiplier, MaxSpeedWhenClashed) / MaxSpeedWhenClashed);
		lastPureMeterPerSecondXchisouMultiplier = -backSpeed;
		clashRotateTweener.Play();
	}

	/// <summary>
	/// Only stores the motion; steering and jumping read it on later updates.
	/// </summary>
	public void Move(MovingMotion dir, bool isPlayer = false)
	{
		if (currentMovingMotion == dir)
		{
			return ;
		}
		currentMovingMotion = dir;
	}

	public void Reset()
	{
	}

	protected override void Awake()
	{
		base.Awake();

		collidersTransform = transform.Find("Colliders");

		groundEventPhysics = collidersTransform.Find("GroundEventPhysics").GetComponent<Collider2DEvent>();
		BottomEdgeEvent = collidersTransform.Find("BottomEdgePhysicsEvent").GetComponent<Collider2DEvent>();
		modelEventPhysics = collidersTransform.Find("ModelEventPhysics").GetComponent<Collider2DEvent>();
		Touch3DEventTrigger = collidersTransform.Find("TouchEventPhysics").GetComponent<EventTrigger>();

		rigidbody2d = GetComponent<Rigidbody2D>();

		// Moves the model collider to the default layer.
		modelEventPhysics.gameObject.layer = 0;
	}

    protected void Start()
	{

		rigidbody2d.velocity = Vector3.zero;
		modelEventPhysics.onCommonEnter = (coll2d) =>
		{
			onCollided.Call(coll2d);
		};
		// Cached for JumpControl; the ground collider must be a CircleCollider2D or this cast
		// throws.
		cacheGroundPhysicsRadius = ((CircleCollider2D)groundEventPhysics.mycollider).radius;
		// 判定サークルで動くので物理判定不要
		modelEventPhysics.IsTrigger = true;
		BottomEdgeEvent.IsTrigger = true;

		var clickEvent = new EventTrigger.Entry();
		clickEvent.eventID = EventTriggerType.PointerClick;
		clickEvent.callback.AddListener((eventData) => {
			if (onTouch != null) onTouch.Invoke();
		});
		Touch3DEventTrigger.triggers.Add(clickEvent);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		modelEventPhysics.onCommonEnter = null;
		// Kills the GoBack sequence, which uses the transform as its id.
		DG.Tweening.DOTween.Kill(transform);
		clashRotateTweener.Kill();
	}

	float cacheGroundPhysicsRadius;
	float cacheRatio;
	private void JumpControl()
	{

		// 地面の座標が下りて来ればジャンプ開始
		if (currentMovingMotion == MovingMotion.Upward && !isMoreThanEqualGround)
		{
			// でも、地面よりは、チャリの半径分高い位置にいないとダメ
			if (groundEventPhysics.transform.position.y > actorStayY - cacheGroundPhysicsRadius)
			{
				// Ratio of the ground collider's y between 42 + r·scale (giving 0) and 42 -
				// r·scale (giving 1). Example with r 4 and scale 1: y 42 gives 0.5, so the jump
				// phase lasts 0.75 s and the gravity ramp 1.5 s.
				cacheRatio = Mathf.InverseLerp(actorStayY + cacheGroundPhysicsRadius * transform.localScale.y, actorStayY - cacheGroundPhysicsRadius * transform.localScale.y, groundEventPhysics.transform.position.y);

				flyOutDuration = JumpDuration * cacheRatio;
				flyOutDurationGravityControlStart = flyOutDuration * FlyoutGravityTimeScale;
				flyOutDurationGravityControl = flyOutDurationGravityControlStart;
				isMoreThanEqualGround = true;
                isJumping = true;
				// Jump speed replaces the current speed, for example base 10 × funcJump() 1.5 =
				// 15.
				lastPureMeterPerSecondXchisouMultiplier = pureMeterPerSecondProperty.Value * funcJump();
            }
		}

		if (flyOutDuration >= 0f)
		{
			flyOutDuration -= Time.deltaTime;
		}
		if (flyOutDurationGravityControl >= 0f)
		{
			flyOutDurationGravityControl -= Time.deltaTime;

			// Gravity grows linearly from 0 to 300 as the ramp runs out; halfway through it is
			// 150.
			rigidbody2d.gravityScale = GravityScale * ( 1f - Mathf.Clamp01(flyOutDurationGravityControl / flyOutDurationGravityControlStart));
		}

		// && binds tighter than ||, so the jump also ends whenever the ground collider rises above
		// y 72.
		if ((isJumping && flyOutDuration < 0) && !groundEventPhysics.IsColliding || groundEventPhysics.transform.position.y > 72)
		{
			// 飛行判定終了
			groundEventPhysics.IsTrigger = false;
			isJumping = false;

			// Restores the ramp value when gravity was zeroed by the grounded or pinned branches
			// below.
			if ( rigidbody2d.gravityScale == 0f)
			{
				rigidbody2d.gravityScale = GravityScale * ( 1f - Mathf.Clamp01(flyOutDurationGravityControl / flyOutDurationGravityControlStart));
			}
		}
		// これからはy>42の場合はModelEventで刺さっている
		bool forceGoinDown = false;
		// After a jump, the actor is not allowed to sink into the band above the line; it is
		// snapped to 42 + r - 1 and treated as grounded.
		if (isMoreThanEqualGround && !isJumping)
		{
			// 地面よりは、チャリの半径分高い位置にいないとダメ
			if (groundEventPhysics.transform.position.y < actorStayY + cacheGroundPhysicsRadius)
			{
				transform.SetLocalYPos(actorStayY + cacheGroundPhysicsRadius - 1f);
				forceGoinDown = true;
			}
		}

        isSky = isMoreThanEqualGround && !groundEventPhysics.IsColliding;

        // 地面より下がったらisJumpingはfalse
        if (isOnGround && currentMovingMotion == MovingMotion.Downward || groundEventPhysics.transform.position.y <= actorStayY - cacheGroundPhysicsRadius)
		{
            // たたきつけられる
			rigidbody2d.gravityScale = 0f;

			groundEventPhysics.IsTrigger = true;
			isMoreThanEqualGround = false;
			isJumping = false;
		}
		else if (isOnGround || forceGoinDown)
        {
            // 輪ゴムの挙動を模倣
            rigidbody2d.gravityScale = 0f;
            currentRadian = 0f;
        }
		else if (currentMovingMotion != MovingMotion.Upward && !isJumping && rigidbody2d.gravityScale == 0f)
		{
			if (groundEventPhysics.transform.position.y > actorStayY - cacheGroundPhysicsRadius
            && currentMovingMotion != MovingMotion.Downward)
			{
				transform.SetLocalYPos(actorStayY - cacheGroundPhysicsRadius - 1);
			}
		}
	}

	public enum MovingMotion
	{
		Stay,
		Straight,
		Upward,
		Downward
	}

	public override bool ManagedUpdate()
	{
		// When connected, only the owner or the host simulates; returning false skips this frame.
		if (NetworkService.isConnect)
		{
			if (!this.normerelView.isMine && AlneTec.NormerelNetwork.isHost == false)
			{
				return false;
			}
		}

		if ( BottomEdgeEvent.IsColliding && currentMovingMotion == MovingMotion.Downward)
		{
			isOnBottomEdge = true;
		}
		else
		{
			isOnBottomEdge = false;
		}

		if ( BottomEdgeEvent.transform.position.y < actorStayY - 52f)
		{
			transform.SetYPos(BugfixBottomBorder);
		}

		// When the countdown crosses zero, the dash-end speed is applied once and the HP
		// multiplier is reset.
		if ( dashDuration > 0f)
		{
			dashDuration -= Time.deltaTime;

			if (dashDuration <= 0f)
			{
				lastPureMeterPerSecondXchisouMultiplier = funcDashEndSpeed();
				HPDecreaseMultiplier = 1f;
			}
		}

		// With jumping disabled or while back, y is capped at the line and JumpControl is skipped.
		if (isBack || GlobalData.Instance.bNoJump)
		{
			if (transform.position.y > actorStayY)
            {
				transform.SetYPos(actorStayY);
            }

			if ( isBack)
			{
				return false;
			}
		}
		else
		{
			JumpControl();
		}

		// Grounded actors keep a fixed rotation; backward motion keeps whatever rotation they
		// already have.
		if ( isDebugDisableRotation || isOnGround )
		{
			transform.localEulerAngles = InitialEulerRotaion;

			return true;
		}
		else if ( lastPureMeterPerSecondXchisouMultiplier < 0f)
		{
			return true;
		}

		var radianZ = Mathf.Atan2(rigidbody2d.velocity.y, rigidbody2d.velocity.x);
		var degree = radianZ * Mathf.Rad2Deg;
		var degreeForZ = degree;

		var degreeABSForY = Mathf.Abs(degree);


		if (float.IsNaN(degree)) {
			throw new System.Exception("degree is NaN");
		}
			

		cacheEulerAngle.y = 90 ;
		// X follows the heading closely (factor 0.9) and Z leans slowly (factor 0.1). Example:
		// heading 30° from x 0 gives x = -27.
		cacheEulerAngle.x = Mathf.LerpAngle(cacheEulerAngle.x, -degreeForZ, 0.9f);
		cacheEulerAngle.z = Mathf.LerpAngle(cacheEulerAngle.z, -degreeABSForY, 0.1f);


		transform.localEulerAngles = cacheEulerAngle;
		
		return true;
	}

	Vector3 cacheEulerAngle;
	public Vector2 cacheCurrentVelocity2d;
	public override void ManagedFixedUpdate()
	{
		if (NetworkService.isConnect)
		{
			if (!this.normerelView.isMine && AlneTec.NormerelNetwork.isHost == false)
			{
				return ;
			}
		}

		// 空中でもかまわず移動できる
		if (isJumping || isSky)
		{
		}
		else
		{
		    if  ( lastPureMeterPerSecondXchisouMultiplier >= 0f)
			{
				// 角速度
				var radianPerSecond = turningRadianPerSecond * Time.deltaTime;
				
				// Example: 90°/s is about 1.571 rad/s; at dt 0.02 with driveYScale 0, that is
				// about 0.0314 rad per step.
				radianPerSecond *= 1f + driveYScale;

				radianPerSecond *= GlobalData.Instance.DebugTurnAngleScale;

				// Upward and Downward turn toward ±gripMaxRadian; Stay and Straight return to 0
				// without overshooting.
				switch (currentMovingMotion)
				{
					case MovingMotion.Downward:
						currentRadian -= radianPerSecond;
						currentRadian = Mathf.Max(currentRadian, -gripMaxRadian);
						break;
					case MovingMotion.Upward:
						currentRadian += radianPerSecond;
						currentRadian = Mathf.Min(currentRadian, gripMaxRadian);
						break;
					case MovingMotion.Stay:
					case MovingMotion.Straight:
						if (currentRadian > 0f)
						{
							currentRadian -= radianPerSecond;
							if (currentRadian < 0f)
							{
								currentRadian = 0f;
							}
						}
						else if ( currentRadian < 0f)
						{
							currentRadian += radianPerSecond;
							if (currentRadian > 0f)
							{
								currentRadian = 0f;
							}
						}
						break;
				}
			}
		}
		
		// 加速度
		if (isDash)
		{
			lastPureMeterPerSecondXchisouMultiplier = funcDashSpeed();
		}
		else if (currentMovingMotion == MovingMotion.Stay || isDebugStay)
		{
			lastPureMeterPerSecondXchisouMultiplier = 0f;
		}
		else if (Mathf.Approximately(pureMeterPerSecondXchisouMultiplier, lastPureMeterPerSecondXchisouMultiplier))
		{
		}
		else if (pureMeterPerSecondXchisouMultiplier > lastPureMeterPerSecondXchisouMultiplier)
		{
			// Example: target 10, current 9.9, acceleration 20 and dt 0.02 give 10.3, which is
			// capped to 10.
			lastPureMeterPerSecondXchisouMultiplier =  lastPureMeterPerSecondXchisouMultiplier + accelerationAfterPenalty * Time.deltaTime;
			// 上がりすぎ
			lastPureMeterPerSecondXchisouMultiplier = Mathf.Min(lastPureMeterPerSecondXchisouMultiplier, pureMeterPerSecondXchisouMultiplier);
		}
		else if (pureMeterPerSecondXchisouMultiplier < lastPureMeterPerSecondXchisouMultiplier)
		{

			lastPureMeterPerSecondXchisouMultiplier =  lastPureMeterPerSecondXchisouMultiplier - accelerationAfterPenalty * DecelerationMultiplier * Time.deltaTime;
			// 減りすぎ
			lastPureMeterPerSecondXchisouMultiplier = Mathf.Max(lastPureMeterPerSecondXchisouMultiplier, pureMeterPerSecondXchisouMultiplier);
		}
		
		// Splits the signed speed along the heading, so a negative speed moves the actor backward
		// along the same angle.
		cacheCurrentVelocity2d.x = lastPureMeterPerSecondXchisouMultiplier * Mathf.Cos(currentRadian);
		cacheCurrentVelocity2d.y = lastPureMeterPerSecondXchisouMultiplier * Mathf.Sin(currentRadian);

		rigidbody2d.velocity = cacheCurrentVelocity2d * currentSpeedMultiplier;
	}
}
