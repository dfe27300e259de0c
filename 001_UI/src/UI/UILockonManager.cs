/*
 * Keeps two NGUI cursors over 3D objects: one on the locked-on target character and one on the
 * player. Each LateUpdate projects the tracked world position through the main camera into
 * viewport space and back out through the NGUI camera, so the cursor sits over the object on the
 * UI plane. The target cursor clears itself and raises onTargetOut once the target leaves the
 * viewport. The player cursor stays until ClearPlayerLockedon is called.
 */
using System;
using UnityEngine;

namespace UI
{
    public class UILockonManager : MonoBehaviour
    {
        Transform TargetTransform;
        EntityCharacter TargetCharacter;
        Transform PlayerTransform;

        [SerializeField] GameObject TargetLockonGO;
        [SerializeField] GameObject PlayerLockedonGO;

        /// <summary>
        /// Viewport bounds; Contains tests only x and y against the 0 to 1 range.
        /// </summary>
        static readonly Rect ViewportRect = new Rect(0, 0, 1, 1);

        public Action<EntityCharacter> onTargetOut;

        /// <summary>
        /// The character must not be null, since its modelCenterTransform is read at once; if this
        /// is called before Start, Start hides the cursor again.
        /// </summary>
        public void SetTarget(EntityCharacter i_TargetCharcter)
        {
            TargetCharacter = i_TargetCharcter;
            TargetTransform = TargetCharacter.modelCenterTransform;
            TargetLockonGO.SetActive(true);
        }

        public void ClearTarget()
        {
            // The listener gets the outgoing character before the fields are cleared.
            onTargetOut.Call(TargetCharacter);

            TargetCharacter = null;
            TargetTransform = null;
            TargetLockonGO.SetActive(false);
        }

        public void SetPlayerLockedon(Transform i_PlayerTransform)
        {
            PlayerTransform = i_PlayerTransform;
            PlayerLockedonGO.SetActive(true);
        }

        public void ClearPlayerLockedon()
        {
            PlayerTransform = null;
            PlayerLockedonGO.SetActive(false);
        }

        void Awake()
        {
            
        }

        void Start()
        {
            TargetLockonGO.SetActive(false);
            PlayerLockedonGO.SetActive(false);
        }

        void UpdateTargetCursor()
        {
            Camera cam = Camera.main;
            Camera uicam = UICamera.mainCamera;

            var viewportPosition = cam.WorldToViewportPoint(TargetTransform.position);
            if (!ViewportRect.Contains(viewportPosition))
            {
                ClearTarget();
                return;
            }

            // The viewport point keeps the main camera's depth as z; z is then forced to 0 to put
            // the cursor on the UI plane.
            var position = uicam.ViewportToWorldPoint(viewportPosition);
            position.z = 0;

            TargetLockonGO.transform.position = position;
        }

        void UpdatePlayerCursor()
        {
            Camera cam = Camera.main;
            Camera uicam = UICamera.mainCamera;

            var viewportPosition = cam.WorldToViewportPoint(PlayerTransform.position);

            var position = uicam.ViewportToWorldPoint(viewportPosition);
            position.z = 0;

            PlayerLockedonGO.transform.position = position;
        }

        /// <summary>
        /// Runs after Update so the cursors follow positions moved this frame. UpdateTargetCursor
        /// may null TargetTransform through ClearTarget, and the player check still runs after it.
        /// </summary>
        void LateUpdate()
        {
            if (TargetTransform != null) UpdateTargetCursor();
            if (PlayerTransform != null) UpdatePlayerCursor();
        }
    }
}
