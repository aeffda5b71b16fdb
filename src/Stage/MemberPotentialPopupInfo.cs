/*
 * Fills a popup describing one member's potential. Init caches the master and work data singletons
 * and sets the fixed title and warning texts. SetData reads the fields Init sets, so Init must run
 * first. SetData then writes the name, the attribute icon, the total potential against the
 * releasable level, the current fans and the fans still needed, which it finds by walking the
 * master potential-condition table upward from the member's current total.
 */
namespace Stage
{
    using UnityEngine;

    public class MemberPotentialPopupInfo : MonoBehaviour
    {
        [SerializeField]
        private UISprite _spriteAttributeIcon;
        [SerializeField]
        private UILabel _labelPopupTitle;
        [SerializeField]
        private UILabel _labelCharaName;
        [SerializeField]
        private UILabel _labelPotential;
        [SerializeField]
        private UILabel _labelFanNum;
        [SerializeField]
        private UILabel _labelNextFanNum;
        [SerializeField]
        private UILabel _labelWarning;
        private MasterDataManager _masterDataManager;
        private WorkCharaData _workCharaData;
        private MemberPotentialManager.MemberPotentialData _potentialData;

        public void Init()
        {
            this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            this._labelPopupTitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0160);
            this._labelWarning.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0172);
            this._workCharaData = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
        }

        public void SetData(MemberPotentialManager.MemberPotentialData potentialData)
        {
            // The icon sprite is only reassigned on the first call or when the attribute differs
            // from the member shown before; the "00" format pads the value to two digits, so
            // attribute 3 gives icon_type_03.
            if ((this._potentialData == null) || (this._potentialData.attribute != potentialData.attribute))
            {
                this._spriteAttributeIcon.spriteName = string.Format("icon_type_{0:00}", potentialData.attribute);
            }
            this._potentialData = potentialData;
            this._labelCharaName.text = potentialData.name;
            int allPotential = this._potentialData.GetAllPotential();
            string staticText = this._masterDataManager.GetStaticText(StaticText.TextId.Common0080);
            int canReleasePotentialLevel = (int) SingletonMonoBehaviour<WorkDataManager>.instance.charaData.GetCanReleasePotentialLevel((int) potentialData.charaId);
            this._labelPotential.text = string.Format(staticText, allPotential, canReleasePotentialLevel);
            this._labelFanNum.text = this._workCharaData.CreateFanCountString((int) this._potentialData.fan, false);
            int step = 0;
            int nextConditionFan = 0;
            bool isMax = false;
            // Steps one level at a time above the current total until a level's fan requirement
            // exceeds the member's fans. For example, with total 10 and 5000 fans, if level 11
            // needs 3000 and level 12 needs 8000, the loop stops at 12 and the label shows 3000.
            // Passing level 25 (0x19) ends the search as maxed.
            do
            {
                step++;
                if ((allPotential + step) > 0x19)
                {
                    isMax = true;
                    break;
                }
                nextConditionFan = this._masterDataManager.masterPotentialConditionFan.Get(allPotential + step).conditionFan;
            }
            while (nextConditionFan <= this._potentialData.fan);
            // At the cap there is no further requirement, so the remaining-fan label shows a count
            // of zero.
            if (!isMax)
            {
                this._labelNextFanNum.text = this._workCharaData.CreateFanCountString(nextConditionFan - this._potentialData.fan, false);
            }
            else
            {
                this._labelNextFanNum.text = this._workCharaData.CreateFanCountString(0, false);
            }
        }
    }
}
