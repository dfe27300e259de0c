using UniRx;
using UnityEngine;

public static class Util
{
	/// <summary> Emits each frame the seconds of game time passed since the call. </summary>
	public static IObservable<float> RxElapsedUpdate()
	{
		float start = Time.time;
		return Observable.EveryUpdate().SelectMany(_ => Observable.Return(Time.time - start));
	}
}
