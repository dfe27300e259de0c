/*
 * Shows a wipe window that follows the player's fired missile or net. While enabled it listens to
 * the player's shoot and net events; an event while the view is inactive aims the view, starts a
 * timeout and sets the object's onReset, and either of these hides the view. Disabling
 * unsubscribes, stops coroutines and disposes the timer.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace UI
{
	public class UIWipeWindowController : UIController<UIWipeWindowView>
	{
		IDisposable timeoutDisposable;
		
		GameSceneData gameData;
		EntityCharacter cacheEntityCharacter;
		
		protected override IEnumerator Show()
		{
			gameData.player.onShootForWipeWindow += OnShoot;
			gameData.player.onUseNetForWipeWindow += OnNet;
			yield break;
		}

		protected override void Hide()
		{
			base.Hide();
			gameData.player.onShootForWipeWindow -= OnShoot;
			gameData.player.onUseNetForWipeWindow -= OnNet;
			StopAllCoroutines();
			timeoutDisposable.SafeDispose();
		}
			
		private void OnNet(Net net)
		{
			if (view.isActive) {
				return;
			}
			view.SetCameraPosition(net.transform.position);
			// On timeout onReset is cleared so a later reset cannot schedule a second hide; the
			// view hides at once.
			timeoutDisposable = Observable.Timer(TimeSpan.FromSeconds(MySetting.WipeWindowTimeOut)).Subscribe(_ => {
				net.onReset = null;
				OnHide(0f);
			});
			
			// A reset hides the view 5 seconds later for a net, 2 for a missile; OnHide also
			// cancels the timeout.
			net.onReset = () => {
				OnHide(5f);
			};

			StartCoroutine(ShowCoroutine());
		}

		private void OnShoot(EntityMissile missile)
		{
			if (view.isActive) {
				return;
			}
			
			view.SetTarget(missile.GetComponent<Rigidbody2D>());

			timeoutDisposable = Observable.Timer(TimeSpan.FromSeconds(MySetting.WipeWindowTimeOut)).Subscribe(_ => {
				missile.onReset = null;
				OnHide(0f);
			});
			
			missile.onReset = () => {
				OnHide(2f);
			};

			StartCoroutine(ShowCoroutine());
		}

		private void OnHide(float wait)
		{
            // Unity's overloaded == makes a destroyed component equal null, so a late callback
            // returns here instead of starting a coroutine.
            if(this == null)
            { return; }
			timeoutDisposable.SafeDispose();
			StartCoroutine(HideCoroutine(wait));
		}

		private IEnumerator ShowCoroutine()
		{
			yield return new WaitForEndOfFrame();
			view.Show();
		}

		private IEnumerator HideCoroutine(float wait)
		{
			yield return new WaitForSeconds(wait);
			view.Hide();
		}
		
		protected override void Awake()
		{
			base.Awake();
			gameData = GameSceneData.Instance;
		}
	}
}
