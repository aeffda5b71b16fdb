/*
 * Fills the random-select confirm popup's title, message and attention labels from master static
 * text at Start, and forwards close requests to an optional caller-set callback.
 */
namespace Stage
{
    using UnityEngine;

    public class LiveSelectPinyaRandomSelectConfirmPopup : MonoBehaviour {

        public delegate void OnCloseCallback();

        public OnCloseCallback _closeCallback;

        [SerializeField]
        private UILabel _labelTitle;
        [SerializeField]
        private UILabel _labelMessage;
        [SerializeField]
        private UILabel _labelAttention;

        void Start () {
            MasterDataManager mdm = SingletonMonoBehaviour<MasterDataManager>.instance;
            _labelTitle.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0163);
            _labelMessage.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0164);
            _labelAttention.text = mdm.GetStaticText(StaticText.TextId.LiveSelect0165);
        }

        /// <summary>
        /// Does nothing when no callback is assigned; otherwise calls it once per call.
        /// </summary>
        public void CloseCallback() {
            if ( _closeCallback != null ) {
                _closeCallback();
            }
        }
    }
}
