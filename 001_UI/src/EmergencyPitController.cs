/*
 * Places pooled emergency pits as the player's x position passes each threshold in the pit model's
 * appearingDistances, one pit per threshold, in array order. Each pit sits 5 units right of and 5
 * units above the player and hangs under the camera's parent. A pit goes back to the pool when its
 * timeout fires or when a Player, NetworkPlayer or NPC tagged collider enters it. Only a Player
 * entry also pushes the pit UI. ManagedUpdate returns false once every threshold is used.
 */
using System;
using UnityEngine;
using UniRx;

public class EmergencyPitController : ManagedUpdateMonoBehaviour
{
	#region MonoBehaviour

	[SerializeField] private GameObject prefabEmergencyPit;

	#endregion

	#region Private Field

	private GameSceneData gamedata;
	private ObjectPoolService objectPoolService;
	private int nowAppearingDistanceIndex;
	private IDisposable timeoutDisposable;

	private PitBoundModel cachePitBounceModel;

	#endregion

	protected override void Awake()
	{
		base.Awake();

		gamedata = GameSceneData.Instance;
		objectPoolService = ObjectPoolService.Instance;

		cachePitBounceModel = gamedata.pitBoundModel;
	}

	#region Private Function

	private void PlacePit(Vector3 position)
	{
		GameObject pitObject = objectPoolService.ReSpawnGameObjectFromPrefab(prefabEmergencyPit, true);
		pitObject.transform.position = position
		                               + Vector3.right * 5f
		                               + Vector3.up * 5f;
		// scroll follow.
		pitObject.transform.parent = Camera.main.transform.parent;

		EmergencyPit pit = pitObject.GetComponent<EmergencyPit>();


		// This is declared before the lambda so that hideAction can dispose the timer, which is
		// created after it. The closure reads the variable when it runs, not when it is built.
		IDisposable pitTimeout = null;
		var hideAction = new Action(() =>
		{
			pitTimeout.Dispose();
			objectPoolService.ReleaseGameObject(pitObject);
			// Clearing the handler stops a pooled object that is reused later from carrying this
			// pit's closure.
			pit.Collider2dEvent.onCommonEnter = null;
		});

		// time out
		timeoutDisposable = pitTimeout = Observable.Timer(TimeSpan.FromSeconds(cachePitBounceModel.timeOut)).Subscribe(_ => { hideAction(); });

		pit.Collider2dEvent.onCommonEnter = coll =>
		{
			switch (coll.tag)
			{
				case "Player":
					UIHandler.Push(eUI.game_pit);
					hideAction();
					break;
				case "NetworkPlayer":
				case "NPC":
					hideAction();
					break;
				default:
					break;
			}
		};
	}

	#endregion

	public override bool ManagedUpdate()
	{
		if (cachePitBounceModel.appearingDistances.Length <= nowAppearingDistanceIndex)
		{
			return false;
		}

		// Only one threshold is used per call. If the player passes several in one frame, the
		// later pits appear on the following frames, each at the player's position at that time.
		if (gamedata.player.transform.position.x > cachePitBounceModel.appearingDistances[nowAppearingDistanceIndex])
		{
			PlacePit(gamedata.player.transform.position);

			nowAppearingDistanceIndex++;
		}

		return true;
	}

	protected override void OnDestroy()
	{
		timeoutDisposable.SafeDispose();
	}
}
