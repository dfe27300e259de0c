/*
 * Turns touches into game controls for a two-part on-screen pad: a steering pad with up and down
 * buttons, and a dig-and-gear group with left, right and center buttons. Show stores the model's
 * callbacks and calls AssignCrossPad, which picks the normal or auto pad from the gear type and
 * binds the button sprites and press delegates. Each Update raycasts up to two touches against the
 * button colliders and routes hits through HandleRaycastHit. currentKey and secondKey remember
 * which button each touch holds, so one-shot buttons fire once per press. OnPress places or hides
 * the steering pad and records where the touch began, and Update uses that point to set the
 * character's drive speed.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIUserInputView : UIView
    {
        private const float AppropriateHeightOffset = 80f;
        private const float AppropriateHorizontalLimit = 510f;
        /// <summary>
        /// The steering pad's local Z is set back to this value after every move, so placing it at
        /// a world-space touch point does not leave it at the touch depth.
        /// </summary>
        private const float CrossPadLocalOffsetZ = -5f;

        [SerializeField] private GameObject CrossPad;
        [SerializeField] private GameObject CrossPadAuto;

        [SerializeField] private Sprite leftAutoSprite_on;
        [SerializeField] private Sprite leftAutoSprite_off;

        [SerializeField] private Sprite upDownSprite_on;
        [SerializeField] private Sprite upDownSprite_off;
        [SerializeField] private Sprite leftSprite_on;
        [SerializeField] private Sprite leftSprite_off;
        [SerializeField] private Sprite rightSprite_on;
        [SerializeField] private Sprite rightSprite_off;
        [SerializeField] private Sprite centerSprite_on;
        [SerializeField] private Sprite centerSprite_off;
        /// <summary>
        /// Cooldown reads indices 0 to 3 of this array, so it needs at least four sprites; each one
        /// stays up for CooldownSeqInterval seconds.
        /// </summary>
        [SerializeField] private Sprite[] centerSprite_on_sequence;
        [SerializeField] private float CooldownSeqInterval;

        /// <summary>
        /// Passed as input[0] to Show. The value of gearTypeProperty at Show time decides which pad
        /// layout and which press delegates are used.
        /// </summary>
        public class Model
        {
            public Action onUpPressing;
            public Action onDownPressing;
            public Action onLeftClicked;
            public Action<bool> onLeftClickedAuto;
            public Action onRightClicked;
            public Action onCenterClicked;
            public ReactiveProperty<eGearType> gearTypeProperty;
            public EntityCharacter playerCharacter;
        }

        /// <summary>
        /// SteeringRoot of the chosen pad. OnPress moves and shows it, and Update slides it
        /// vertically while Up or Down is held.
        /// </summary>
        private Transform selectedCrossPadTransform;
        private UI2DSprite buttonLeftSprite;
        private UI2DSprite buttonRightSprite;
        private UI2DSprite buttonUpSprite;
        private UI2DSprite buttonDownSprite;
        private UI2DSprite buttonCenterSprite;

        enum Key
        {
            None, Up, Down, Right, Left, Center
        }

        private Action onUpPressing;
        private Action onDownPressing;
        private Action onLeftClicked;
        private Action onRightClicked;
        private Action onCenterClicked;
        private Action<bool> onLeftClickedAuto;
        private ReactiveProperty<eGearType> gearTypeProperty;

        /// <summary>
        /// Button under the first touch, kept across frames. Center, Left and Right then fire only
        /// when the touch enters them, not on every frame they are held.
        /// </summary>
        private Key currentKey = Key.None;

        /// <summary>
        /// Delegates chosen in AssignCrossPad for the active gear type and axis setting.
        /// HandleRaycastHit calls these, not the model callbacks directly.
        /// </summary>
        private Action resetToOffButtons;
        private Action rightPressing;
        private Action leftPressing;
        private Action upPressing;
        private Action downPressing;
        private Action centerPressing;

        private RaycastHit cacheHit;
        /// <summary>
        /// Set by OnLock and cleared by OnUnLock; while it is set, Update and OnPress return at
        /// once.
        /// </summary>
        private bool isLock = false;
        private Camera cacheUICamera;
        private Vector3 cachePosition = Vector3.zero;

        /// <summary>
        /// True between OnLeftPressAuto and OnLeftReleaseAuto. Update uses it so that the release,
        /// and its false callback, happens once when the finger leaves the left button or lifts.
        /// </summary>
        private bool isLeftPressingAuto = false;
        /// <summary>
        /// True while the Cooldown coroutine runs; CenterPressing ignores presses during that time.
        /// </summary>
        private bool isDiggingCooldown;

        public override void Show(object[] input)
        {
            cacheGlobalData = GlobalData.Instance;

            Model model = input[0] as Model;
            onUpPressing = model.onUpPressing;
            onDownPressing = model.onDownPressing;
            onLeftClicked = model.onLeftClicked;
            onLeftClickedAuto = model.onLeftClickedAuto;
            onRightClicked = model.onRightClicked;
            onCenterClicked = model.onCenterClicked;
            gearTypeProperty = model.gearTypeProperty;

            // Both pads are switched off first. Find with a plain name searches only direct
            // children, so AssignCrossPad then re-enables exactly one pad: the parent of its
            // SteeringRoot.
            CrossPad.SetActive(false);
            CrossPadAuto.SetActive(false);
            AssignCrossPad(gearTypeProperty.Value == eGearType.auto);

            // Update reads this character's actorComponent on every frame with a touch, so it must
            // be set before touches arrive.
            playerCharacter = model.playerCharacter;
        }

        public override void Hide()
        {
            onRightClicked = onUpPressing = onDownPressing = onLeftClicked = null;
            onLeftClickedAuto = null;
        }

        public override void OnLock()
        {
            isLock = true;
        }

        public override void OnUnLock()
        {
            isLock = false;
        }

        /// <summary>
        /// Binds everything to one pad. Both the steering root and the dig-and-gear root are looked
        /// up under the pad chosen by isAuto. The button sprites are cached from those roots. The
        /// press and reset delegates are picked from the gear type, and the steering root starts
        /// hidden.
        /// </summary>
        private void AssignCrossPad(bool isAuto)
        {
            /*推し*/
            selectedCrossPadTransform = isAuto ? CrossPadAuto.transform.Find("SteeringRoot").transform : CrossPad.transform.Find("SteeringRoot").transform;
            /*掘る+ギア*/
            var digAndGearTransform = isAuto ? CrossPadAuto.transform.Find("DigAndGearRoot").transform : CrossPad.transform.Find("DigAndGearRoot").transform;

            // 掘る+ギア側
            {
                //X座標をInvert
                if (cacheGlobalData.bInvertUIXAxis == true) digAndGearTransform.SetLocalXPos(-50f);
                // The auto pad is not searched for a right button. buttonRightSprite is looked up
                // only for the normal pad, and rightPressing is left null in auto mode.
                if (!isAuto) buttonRightSprite = digAndGearTransform.Find("RightButton").GetComponent<UI2DSprite>();
                buttonLeftSprite = digAndGearTransform.Find("LeftButton").GetComponent<UI2DSprite>();
                buttonCenterSprite = digAndGearTransform.Find("CenterButton").GetComponent<UI2DSprite>();
            }

            // 推し側
            {
                buttonUpSprite = selectedCrossPadTransform.Find("UpButton").GetComponent<UI2DSprite>();
                buttonDownSprite = selectedCrossPadTransform.Find("DownButton").GetComponent<UI2DSprite>();
            }

            // Auto mode uses an empty reset, so the auto left sprite stays on until release. In
            // normal mode left and right are forced back to off at the start of every Update, so
            // their on sprites last only until the next frame.
            resetToOffButtons = gearTypeProperty.Value == eGearType.auto ? (Action)ResetToOffButtonsAuto : ResetToOffButtons;
            rightPressing = gearTypeProperty.Value == eGearType.auto ? null : (Action)RightPressing;
            leftPressing = gearTypeProperty.Value == eGearType.auto ? LeftPressingAuto : (Action)LeftPressing;
            // With bInvertMoveYAxis the two delegates are swapped: touching UpButton runs the down
            // callback and DownButton runs the up callback. The Up and Down keys that Update uses
            // to slide the pad still follow the button actually touched.
            if (cacheGlobalData.bInvertMoveYAxis == true)
            {
                upPressing = DownPressing;
                downPressing = UpPressing;
            }
            else
            {
                upPressing = UpPressing;
                downPressing = DownPressing;
            }

            centerPressing = CenterPressing;

            // The pad container is shown, but the steering root stays hidden until OnPress
            // activates it, and the up and down sprites are not drawn.
            selectedCrossPadTransform.parent.gameObject.SetActive(true);
            selectedCrossPadTransform.SetLocalZPos(CrossPadLocalOffsetZ);
            selectedCrossPadTransform.gameObject.SetActive(false);
            buttonUpSprite.enabled = false;
            buttonDownSprite.enabled = false;

        }

        private void ResetToOffButtons()
        {
            buttonRightSprite.sprite2D = rightSprite_off;
            buttonLeftSprite.sprite2D = leftSprite_off;
        }

        private void ResetToOffButtonsAuto()
        {
        }

        private void UpPressing()
        {
            onUpPressing();
        }

        private void DownPressing()
        {
            onDownPressing.Call();
        }

        private void RightPressing()
        {
            buttonRightSprite.sprite2D = rightSprite_on;
            onRightClicked();
        }

        private void LeftPressing()
        {
            buttonLeftSprite.sprite2D = leftSprite_on;
            onLeftClicked();
        }

        private void LeftPressingAuto()
        {
            OnLeftPressAuto();
        }

        /// <summary>
        /// Entered once per arrival on the left button, because of the key check in
        /// HandleRaycastHit. It sends true, and OnLeftReleaseAuto later sends false.
        /// </summary>
        private void OnLeftPressAuto()
        {
            buttonLeftSprite.sprite2D = leftAutoSprite_on;
            onLeftClickedAuto(true);
            isLeftPressingAuto = true;
        }

        private void OnLeftReleaseAuto()
        {
            buttonLeftSprite.sprite2D = leftAutoSprite_off;
            onLeftClickedAuto(false);
            isLeftPressingAuto = false;
        }

        private void CenterPressing()
        {
            // Presses that arrive during the cooldown are dropped, and the callback is not queued.
            if (isDiggingCooldown) return;

            onCenterClicked();
            StartCoroutine(Cooldown());
        }

        /// <summary>
        /// Steps the center button through four sprites, then back to off. For example, with
        /// CooldownSeqInterval 0.2 the dig button is blocked for 0.8 seconds in total.
        /// </summary>
        private IEnumerator Cooldown()
        {
            isDiggingCooldown = true;
            buttonCenterSprite.sprite2D = centerSprite_on_sequence[0];
            yield return new WaitForSeconds(CooldownSeqInterval);
            buttonCenterSprite.sprite2D = centerSprite_on_sequence[1];
            yield return new WaitForSeconds(CooldownSeqInterval);
            buttonCenterSprite.sprite2D = centerSprite_on_sequence[2];
            yield return new WaitForSeconds(CooldownSeqInterval);
            buttonCenterSprite.sprite2D = centerSprite_on_sequence[3];
            yield return new WaitForSeconds(CooldownSeqInterval);
            buttonCenterSprite.sprite2D = centerSprite_off;
            isDiggingCooldown = false;
        }

        /// <summary>
        /// Makes this object the UICamera fall-through receiver, so input events that no other
        /// object handles come here; OnPress depends on this.
        /// </summary>
        private void Awake()
        {
            cacheUICamera = UICamera.mainCamera;
            UICamera.fallThrough = this.gameObject;

            cacheGlobalData = GlobalData.Instance;
        }

        void OnDestroy()
        {
            // Removes the fall-through registration, so UICamera is not left pointing at a
            // destroyed object.
            UICamera.fallThrough = null;
            resetToOffButtons = rightPressing = leftPressing = upPressing = downPressing = null;
        }

        private EntityCharacter playerCharacter;
        /// <summary>
        /// Screen position where the current press began; set in OnPress and read by Update for the
        /// drive scale.
        /// </summary>
        private Vector3 touchStartPosition;

        private GlobalData cacheGlobalData;

        private Key secondKey = Key.None;

        void Update()
        {
            if (isLock) return;

            // The reset runs before hit handling, so a button pressed this frame shows its on
            // sprite after the reset.
            resetToOffButtons.Call();

            var touchScreenPosition = InputWrapper.GetTouchScreenPosition(0);
            // The code treats -Vector3.one as no first touch. Both keys are then cleared and any
            // held auto-left is released, so the next touch fires buttons afresh.
            if (touchScreenPosition == -Vector3.one)
            {
                currentKey = secondKey = Key.None;
                if (isLeftPressingAuto)
                    OnLeftReleaseAuto();
                return;
            }

            // スクロールレバーの移動量で加速度を計算
            float lStickMove = Mathf.Clamp(Mathf.Abs(touchScreenPosition.y - touchStartPosition.y) / (float)cacheGlobalData.DebugDriveYLength, 0f, 1f);
            lStickMove *= lStickMove;
            lStickMove *= playerCharacter.actorComponent.driveYMax;
            playerCharacter.actorComponent.driveYScale = lStickMove;

            // The ray starts at z -1 from the UI-camera world point and points along +Z. It hits
            // colliders in layer mask 32, triggers included.
            cachePosition = cacheUICamera.ScreenToWorldPoint(touchScreenPosition);
            cachePosition.z = -1f;

            if (Physics.Raycast(cachePosition, Vector3.forward, out cacheHit, Mathf.Infinity, 32, QueryTriggerInteraction.Collide) == true)
            {
                // While Up is held, the pad moves only when the finger is at or above the up
                // button. It then eases toward the finger by DebugFingerSliedeLerpValue each
                // frame; Down mirrors this below the down button.
                if (currentKey == Key.Up)
                {
                    if (buttonUpSprite.transform.position.y <= cachePosition.y)
                        selectedCrossPadTransform.SetYPos(Mathf.Lerp(selectedCrossPadTransform.position.y, cachePosition.y, (float)cacheGlobalData.DebugFingerSliedeLerpValue));
                }
                else if (currentKey == Key.Down)
                {
                    if (buttonDownSprite.transform.position.y >= cachePosition.y)
                        selectedCrossPadTransform.SetYPos(Mathf.Lerp(selectedCrossPadTransform.position.y, cachePosition.y, (float)cacheGlobalData.DebugFingerSliedeLerpValue));
                }

                selectedCrossPadTransform.SetLocalZPos(CrossPadLocalOffsetZ);
                HandleRaycastHit(cacheHit);
            }
            else
            {
                // The first touch is off every button, so entering a one-shot button again will
                // fire it.
                currentKey = Key.None;
            }

            // The second touch goes through the same raycast but writes only secondKey, so two
            // fingers can hold different buttons at once.
            if (Input.touchCount > 1)
            {
                var sndTouchScreenPosition = InputWrapper.GetTouchScreenPosition(1);
                var cachePosition2 = cacheUICamera.ScreenToWorldPoint(sndTouchScreenPosition);
                cachePosition2.z = -1f;
                RaycastHit cacheHit2;
                if (Physics.Raycast(cachePosition2, Vector3.forward, out cacheHit2, Mathf.Infinity, 32, QueryTriggerInteraction.Collide) == true)
                {
                    HandleRaycastHit(cacheHit2, true);
                }
                else
                {
                    secondKey = Key.None;
                }
            }
            else
            {
                secondKey = Key.None;
            }

            // マルチタッチで他の方向に切り替わった場合にオート解除
            if (isLeftPressingAuto)
            {
                // Auto-left is released as soon as neither touch is on the left button, for
                // example when the finger slides onto Up.
                if (currentKey != Key.Left && secondKey != Key.Left)
                {
                    OnLeftReleaseAuto();
                }
            }
        }

        /// <summary>
        /// Dispatches by the hit collider's name. Center, Right and Left fire only when neither
        /// touch already holds that key, which gives one call per press. Up and Down fire on every
        /// frame they are touched, which gives continuous input. inMultiHit chooses whether
        /// secondKey or currentKey records the button.
        /// </summary>
        private void HandleRaycastHit(RaycastHit inHit, bool inMultiHit = false)
        {
            if (inHit.collider.name == "CenterButton")
            {
                if (currentKey != Key.Center && secondKey != Key.Center)
                {
                    centerPressing.Call();
                    if (inMultiHit)
                    {
                        secondKey = Key.Center;
                    }
                    else
                    {
                        currentKey = Key.Center;
                    }
                }
            }
            else if (inHit.collider.name == "UpButton")
            {
                upPressing.Call();
                if (inMultiHit)
                {
                    secondKey = Key.Up;
                }
                else
                {
                    currentKey = Key.Up;
                }
            }
            else if (inHit.collider.name == "DownButton")
            {
                downPressing.Call();
                if (inMultiHit)
                {
                    secondKey = Key.Down;
                }
                else
                {
                    currentKey = Key.Down;
                }
            }
            else if (inHit.collider.name == "RightButton")
            {
                if (currentKey != Key.Right && secondKey != Key.Right)
                {
                    rightPressing.Call();
                    if (inMultiHit)
                    {
                        secondKey = Key.Right;
                    }
                    else
                    {
                        currentKey = Key.Right;
                    }
                }
            }
            else if (inHit.collider.name == "LeftButton")
            {
                if (currentKey != Key.Left && secondKey != Key.Left)
                {
                    leftPressing.Call();
                    if (inMultiHit)
                    {
                        secondKey = Key.Left;
                    }
                    else
                    {
                        currentKey = Key.Left;
                    }
                }
            }
        }

        /// <summary>
        /// On release it hides the steering pad. On press it records the start point and shows the
        /// pad, then moves it under the finger, unless the finger is on a 2D collider in mask 32.
        /// </summary>
        void OnPress(bool pressed)
        {
            if (isLock) return;

            var touchScreenPosition = InputWrapper.GetTouchScreenPosition(0);
            cachePosition = cacheUICamera.ScreenToWorldPoint(touchScreenPosition);

            if (pressed == false)
            {
                selectedCrossPadTransform.gameObject.SetActive(false);
                return;
            }

            touchStartPosition = touchScreenPosition;

            selectedCrossPadTransform.gameObject.SetActive(true);

            var hitCollider2D = Physics2D.OverlapPoint(cachePosition, 32);
            // When the press lands on such a collider, the pad stays where it was instead of
            // jumping under the finger.
            if (hitCollider2D != null) return;

            // Z is set to 0 before the pad is placed. The local Z is then set back to
            // CrossPadLocalOffsetZ.
            cachePosition.z = 0f;

            float touchOffsetY = 0f;

            selectedCrossPadTransform.position = cachePosition;

            selectedCrossPadTransform.SetLocalYPos(selectedCrossPadTransform.localPosition.y + touchOffsetY);
            selectedCrossPadTransform.SetLocalXPos(selectedCrossPadTransform.localPosition.x);

            selectedCrossPadTransform.SetLocalZPos(CrossPadLocalOffsetZ);
        }
    }
}
