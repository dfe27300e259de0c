/*
 * Shows a loading overlay. Show sets the panel depth once from the Model and subscribes to load
 * progress, showing it as a whole percent clamped to 0 to 100. Hide disposes the subscription.
 */
using UniRx;

namespace UI
{
	public class UINowLoadingView : UIView
	{
		public class Model
		{
			public ReactiveProperty<float> loadDataProperty;
			public ReactiveProperty<int> panelDapthProperty;
		}

		private float nowData;
		private UIPanel UiPanel;
		private UILabel loadDataLabel;
		private UniRx.CompositeDisposable disposables;

		private bool cacheExitButtonEnabled;
		private bool cacheSetupButtonEnabled;

		public override void Show (object[] input)
		{

			var _Model = input [0] as Model;

			disposables = new UniRx.CompositeDisposable ();

			// The depth is read only once, so later changes to panelDapthProperty are not applied.
			UiPanel.depth = _Model.panelDapthProperty.Value;

			_Model.loadDataProperty
				.Subscribe (now => 
					{
                        nowData = now;
						// Clamping before the cast means 123.7 shows "100%" and -3 shows "0%". The
						// int cast truncates, so 45.9 shows "45%".
						nowData = UnityEngine.Mathf.Clamp(nowData, 0, 100);
						loadDataLabel.text = ((int)nowData) + "%";
					}
			)
				.AddTo (disposables);
		}

		public override void Hide ()
		{
			disposables.SafeDispose ();
		}

		#region UnityEvent

		private void Awake ()
		{
			UiPanel = transform.Find("Panel").GetComponent<UIPanel>();
			loadDataLabel = transform.Find("Panel/Label").GetComponent<UILabel>();
		}

		#endregion
	}
}
