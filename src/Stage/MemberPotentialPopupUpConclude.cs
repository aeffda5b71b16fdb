/*
 * Shows a result popup comparing a member's four potentials before and after a change. Init caches
 * the master data manager and sets the title. SetData must follow Init because it formats the
 * explanation through that cached manager. Each potential row shows either one level, when nothing
 * changed, or a before/after pair.
 */
namespace Stage
{
    using UnityEngine;

    public class MemberPotentialPopupUpConclude : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelPopupTitle;
        [SerializeField]
        private UILabel _labelExplain;
        /// <summary>
        /// These arrays are indexed by the ePotentialType value cast to int, so each of Vocal,
        /// Dance, Visual and Life must map to a slot that the arrays assigned in the Inspector
        /// actually hold.
        /// </summary>
        [SerializeField]
        private UILabel[] _labelPotential = new UILabel[4];
        [SerializeField]
        private UILabel[] _labelPotentialBefore = new UILabel[4];
        [SerializeField]
        private UILabel[] _labelPotentialAfter = new UILabel[4];
        private MasterDataManager _masterDataManager;

        public virtual void Init()
        {
            this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            this._labelPopupTitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0163);
        }

        public virtual void SetData(MemberPotentialManager.MemberPotentialData beforePotentialData, MemberPotentialManager.MemberPotentialData afterPotentialData)
        {
            this.SetPotentialData(GameDefine.ePotentialType.Vocal, (int) beforePotentialData.potentialVocal, (int) afterPotentialData.potentialVocal);
            this.SetPotentialData(GameDefine.ePotentialType.Dance, (int) beforePotentialData.potentialDance, (int) afterPotentialData.potentialDance);
            this.SetPotentialData(GameDefine.ePotentialType.Visual, (int) beforePotentialData.potentialVisual, (int) afterPotentialData.potentialVisual);
            this.SetPotentialData(GameDefine.ePotentialType.Life, (int) beforePotentialData.potentialLife, (int) afterPotentialData.potentialLife);
            // The Idle0165 text is used as a format string, with the member name taken from the
            // before data as its only argument.
            this._labelExplain.text = string.Format(this._masterDataManager.GetStaticText(StaticText.TextId.Idle0165), beforePotentialData.name);
        }

        protected virtual void SetPotentialData(GameDefine.ePotentialType potentialType, int beforeLevel, int afterLevel)
        {
            // Both objects are toggled on every call so a reused popup stays correct: a row that
            // changed last time but not now hides its before label and shows the single one again.
            bool flag = beforeLevel == afterLevel;
            if (flag)
            {
                this._labelPotential[(int) potentialType].text = beforeLevel.ToString();
            }
            else
            {
                this._labelPotentialBefore[(int) potentialType].text = beforeLevel.ToString();
                this._labelPotentialAfter[(int) potentialType].text = afterLevel.ToString();
            }
            this._labelPotentialBefore[(int) potentialType].gameObject.SetActive(!flag);
            this._labelPotential[(int) potentialType].gameObject.SetActive(flag);
        }
    }
}
