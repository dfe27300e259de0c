/*
 * Shows a pooled emergency pit effect that follows a target each frame and reports through an
 * observable when its animation exits. SupplyEnergy goes through the static instance set in Awake;
 * with no instance, the observable errors instead.
 */
using UnityEngine;
using UniRx;
using System;

public class EmergencyPitHandler : ManagedUpdateMonoBehaviour
{
	#region Editor Fields
#pragma warning disable 169
	[SerializeField]
	private GameObject prefabPitEmergency;
	[SerializeField]
	private GameObject prefabPitEmergencyOtherPlayer;
#pragma warning restore 169
	#endregion
	
	private static EmergencyPitHandler instance;
	private ObjectPoolService objectPoolService;

	public static UniRx.IObservable<Unit> SupplyEnergy(Transform on, bool isPlayer)
	{
		// A ReplaySubject lets a caller that subscribes after the animation has ended still
		// receive the value and the completion.
		var ret = new ReplaySubject<Unit>();
		if (instance != null)
		{
			instance.internalSupplyEnergy(on, isPlayer, ret);
		}
		else
		{
			ret.OnError(new UnityException("instance == null @ " + typeof(EmergencyPitHandler).Name));
		}
		return ret.AsObservable();
	}

	private void internalSupplyEnergy(Transform on, bool isPlayer, ReplaySubject<Unit> subject)
	{
		GameObject pitObj = null;
		if (isPlayer)
		{
			pitObj = objectPoolService.ReSpawnGameObjectFromPrefab(prefabPitEmergency, true);
		}
		else
		{
			pitObj = objectPoolService.ReSpawnGameObjectFromPrefab(prefabPitEmergencyOtherPlayer, true);
		}
		pitObj.transform.parent = transform;
		pitObj.transform.Reset();
		pitObj.transform.position = on.position;
		pitObj.transform.SetZPos(transform.position.z);

		// The follow subscription is tied to the target's GameObject through AddTo, and it is also
		// disposed when the animation exits.
		var disposable = Observable.EveryUpdate()
			.Subscribe(_ =>
				{
					pitObj.transform.position = on.position;
					pitObj.transform.SetZPos(transform.position.z);
				})
			.AddTo(on.gameObject);

		var ab = pitObj.transform.GetComponent<Animator>().GetBehaviour<AnimatorBehaviour>();
		ab.onExit = () =>
		{
			disposable.Dispose();
			objectPoolService.ReleaseGameObject(pitObj);
			// Clearing the callback before the pooled object is reused keeps a later spawn from
			// running this closure.
			ab.onExit = null;

			subject.OnNext(Unit.Default);
			subject.OnCompleted();
		};
	}

	protected override void Awake()
	{
		base.Awake();
		objectPoolService = SceneSingletonMonoBehaviour<ObjectPoolService>.Instance;
		instance = this;
	}

	protected override void OnDestroy ()
	{
		instance = null;
	}
}
