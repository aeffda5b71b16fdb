using UnityEngine;

namespace Stage
{
    /// <summary>
    /// パーティイベント難易度選択ポップアップ
    /// </summary>
    public class PartyDifficultySelectPopup : MonoBehaviour
    {
        #region VARIABLE
        [SerializeField]
        private UILabel _beforeStaminaText = null;          // 消費前のスタミナ

        [SerializeField]
        private UILabel _afterStaminaText = null;           // 消費後のスタミナ

        [SerializeField]
        private RadioButton _radioButton = null;            // ラジオボタン

        /// <summary>
        /// Radio index from 0. The difficulty is looked up at _selectIndex + 1 in
        /// INT_TO_LIVE_DEFFICULTY.
        /// </summary>
        private int _selectIndex = 0;                       // 選択中の難易度

        private MasterPartyData.PartyData _partyData = null;

        private bool _isEnablePlay = false;                 // プレイ可能
        #endregion

        #region PROPERTY
        /// <summary>
        /// 難易度変更プレイ可能判定
        /// </summary>
        public bool isEnablePlay { get { return _isEnablePlay; } }
        #endregion

        #region PUBLIC_METHOD
        /// <summary>
        /// 難易度変更画面の初期化
        /// </summary>
        public void Init()
        {
            // The party event the player belongs to gives the stamina of each difficulty.
            // _partyData stays null without party user data or a master entry.
            _partyData = null;
            if (SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData != null)
            {
                int eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
                _partyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyData.Get(eventId);
            }

            // Reset before the first radio callback so a missing party entry leaves play disabled.
            _isEnablePlay = false;
            _selectIndex = 0;
            _radioButton.Init(_selectIndex);
            _radioButton.SetCallback(OnPushRadioButton);
            // Invoked directly so the stamina labels are filled without waiting for a click.
            OnPushRadioButton(_selectIndex);
        }

        /// <summary>
        /// 難易度選択の表示を初期状態に戻す
        /// </summary>
        public void ResetDifficulty()
        {
            // Back to the first difficulty, on the radio button too, and the stamina shown
            // for it, so an earlier choice never carries over.
            _selectIndex = 0;
            _radioButton.selectIndex = _selectIndex;
            OnPushRadioButton(_selectIndex);
        }

        /// <summary>
        /// 選択中の難易度を設定する
        /// </summary>
        public void SetDifficulty()
        {
            // Uses the same +1 offset as OnPushRadioButton, so both must change together.
            SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[_selectIndex + 1];
        }
        #endregion

        #region PRIVATE_METHOD
        /// <summary>
        /// 選択時の処理
        /// </summary>
        private void OnPushRadioButton(int index)
        {
            _selectIndex = index;

            // パーティ情報が取得できていなかったら処理を行わない
            if (_partyData == null)
            {
                return;
            }

            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            int before = userData.GetStamina();
            // 50 stamina and a need of 60 gives -10: play is disabled and 0 is shown.
            int need = (int)_partyData.GetStamina(LiveDefine.INT_TO_LIVE_DEFFICULTY[_selectIndex + 1]);
            int after = before - need;

            _isEnablePlay = true;
            if (after < 0)
            {
                _isEnablePlay = false;
                after = 0;
            }

            _beforeStaminaText.text = before.ToString();
            _afterStaminaText.text = after.ToString();
        }
        #endregion
    }
}
