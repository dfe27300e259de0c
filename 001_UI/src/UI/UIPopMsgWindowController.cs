/*
 * Shows a one-message popup whose text and width come from reactive properties shared with the
 * view, so setting Msg or WindowWidth after Show still updates it. The close button forwards to
 * onButtonClose when that is set.
 */
using System.Collections;
using UniRx;

namespace UI
{
    public class UIPopMsgWindowController : UIController<UIPopMsgWindowView>
    {

        private ReactiveProperty<string> msgProperty = new ReactiveProperty<string>();
        /// <summary>
        /// The width is 650 until a caller sets WindowWidth.
        /// </summary>
        private ReactiveProperty<int> windowWidthProperty = new ReactiveProperty<int>(650);

        public System.Action onButtonClose;

        #region "外部呼び出し用プロパティ"

        public string Msg
        {
            get
            {
                return msgProperty.Value;
            }
            set
            {
                msgProperty.Value = value;
            }
        }

        public int WindowWidth
        {
            get
            {
                return windowWidthProperty.Value;
            }
            set
            {
                windowWidthProperty.Value = value;
            }
        }

        #endregion

        protected override IEnumerator Show()
        {
            view.Show(new UIPopMsgWindowView.Model
            {
                msgProperty = msgProperty,
                windowWidthProperty = windowWidthProperty,
                onButtonCloseClicked = OnButtonCloseClicked,
            });

            yield break;
        }

        //ボタン押下時
        private void OnButtonCloseClicked()
        {
            // Because of the null check, closing does nothing here when no callback is assigned.
            if (onButtonClose != null)
            {
                onButtonClose();
            }
        }

    }
}
