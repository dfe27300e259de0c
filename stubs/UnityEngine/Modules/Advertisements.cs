// Stand-in for UnityEngine.Advertisements (Unity's ad service): nothing is fetched, and an ad is ready unless a
// test made it not (Advertisement.TestIsReady, the stand-in's own); a shown ad completes at once with the
// result a test chose (Advertisement.TestShowResult, Finished by default). Both go back to their defaults at
// PlayerLoopHost.Reset.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public partial class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static partial class Advertisement
	{
		public static bool TestIsReady = true;
		public static ShowResult TestShowResult = ShowResult.Finished;

		static Advertisement()
		{
			PlayerLoopHost.OnReset += () =>
			{
				TestIsReady = true;
				TestShowResult = ShowResult.Finished;
			};
		}

		public static bool IsReady() { return TestIsReady; }

		public static void Show(ShowOptions showOptions)
		{
			Debug.Log("Advertisement.Show: " + TestShowResult);
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(TestShowResult);
		}
	}
}
