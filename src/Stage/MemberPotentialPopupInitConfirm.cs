/*
 * Sets the four fixed texts of a confirmation popup from master static text. Init fetches the
 * master data singleton once and does no other setup, so calling it again only rewrites the same
 * labels.
 */
namespace Stage
{
    using UnityEngine;

    public class MemberPotentialPopupInitConfirm : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelPopupTitle;
        [SerializeField]
        private UILabel _labelExplain1;
        [SerializeField]
        private UILabel _labelExplain2;
        [SerializeField]
        private UILabel _labelWarning;

        public void Init()
        {
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            this._labelPopupTitle.text = instance.GetStaticText(StaticText.TextId.Idle0162);
            this._labelWarning.text = instance.GetStaticText(StaticText.TextId.Idle0157);
            this._labelExplain1.text = instance.GetStaticText(StaticText.TextId.Idle0156);
            this._labelExplain2.text = instance.GetStaticText(StaticText.TextId.Idle0158);
        }
    }
}
