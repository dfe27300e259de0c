/*
 * Shows the character panel view and hands it a reactive panel index that starts at 0 and is not
 * changed here.
 */
using System.Collections;
using UniRx;
using UnityEngine;

namespace UI
{
	public class UICharacterPanelController : UIController<UICharacterPanelView>
	{
		private ReactiveProperty<int> panelProperty = new ReactiveProperty<int>(0);

		protected override IEnumerator Show()
		{
			view.Show(new UICharacterPanelView.Model
			{
				panelProperty = panelProperty
			});

			yield break;
		}

		private void OnGUI()
		{

		}
	}
}
