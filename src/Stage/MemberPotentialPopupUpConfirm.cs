/*
 * Builds the confirmation popup for raising a member's potential, listing the level changes and up
 * to five items it uses. Init must run once first: it caches master data, sets the fixed texts and
 * instantiates five hidden item icons under the _pointItem anchors. SetData later reuses those
 * icons. It writes the potential rows, shows one icon per item entry and moves the popup
 * vertically depending on whether fewer than five items are listed.
 */
namespace Stage
{
    using System;
    using UnityEngine;

    public class MemberPotentialPopupUpConfirm : MonoBehaviour
    {
        [SerializeField]
        private UILabel _labelPopupTitle;
        [SerializeField]
        private UILabel _labelSubtitle;
        [SerializeField]
        private UILabel _labelExplainItem4;
        [SerializeField]
        private UILabel _labelExplainItem5;
        [SerializeField]
        private GameObject _prefabItemIcon;
        [SerializeField]
        private UILabel[] _labelPotential = new UILabel[4];
        [SerializeField]
        private UILabel[] _labelPotentialBefore = new UILabel[4];
        [SerializeField]
        private UILabel[] _labelPotentialAfter = new UILabel[4];
        [SerializeField]
        private GameObject[] _pointItem = new GameObject[5];
        private MasterDataManager _masterDataManager;
        /// <summary>
        /// Holds the MemberItemIcon components created in Init; slot i sits under _pointItem[i], so
        /// both arrays share indices.
        /// </summary>
        private MemberItemIcon[] _itemIcons = new MemberItemIcon[5];
        /// <summary>
        /// These offsets equal the y values that SetData writes: -42 for the layout with fewer than
        /// five items and 0 for five.
        /// </summary>
        private const float HEIGHT_ITEM4 = -42f;
        private const float HEIGHT_ITEM5 = 0f;

        public void Init()
        {
            this._masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            this._labelPopupTitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0161);
            this._labelSubtitle.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0164);
            this._labelExplainItem4.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0173);
            // Both layout variants use the same explanation text; SetItemData decides which of the
            // two labels is visible.
            this._labelExplainItem5.text = this._masterDataManager.GetStaticText(StaticText.TextId.Idle0173);
            for (int i = 0; i < 5; i++)
            {
                GameObject iconObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabItemIcon);
                this._itemIcons[i] = iconObject.GetComponent<MemberItemIcon>();
                // SetParent keeps the world transform by default, so local scale and position are
                // reset right after it to place the icon exactly on its anchor at unit scale.
                iconObject.transform.SetParent(this._pointItem[i].transform);
                iconObject.transform.localScale = Vector3.one;
                iconObject.transform.localPosition = Vector3.zero;
                this._itemIcons[i].gameObject.SetActive(false);
            }
        }

        public void SetData(MemberPotentialManager.MemberPotentialData beforePotentialData, MemberPotentialManager.MemberPotentialData afterPotentialData, MemberPotentialUseItemInfo[] useItemInfo)
        {
            this.SetPotentialData(GameDefine.ePotentialType.Vocal, (int) beforePotentialData.potentialVocal, (int) afterPotentialData.potentialVocal);
            this.SetPotentialData(GameDefine.ePotentialType.Dance, (int) beforePotentialData.potentialDance, (int) afterPotentialData.potentialDance);
            this.SetPotentialData(GameDefine.ePotentialType.Visual, (int) beforePotentialData.potentialVisual, (int) afterPotentialData.potentialVisual);
            this.SetPotentialData(GameDefine.ePotentialType.Life, (int) beforePotentialData.potentialLife, (int) afterPotentialData.potentialLife);
            this.SetItemData(useItemInfo);
            Vector3 localPosition = base.gameObject.transform.localPosition;
            localPosition.x = 0f;
            // With four items the popup moves down to y -42, and with five or more it stays at 0;
            // x is reset to 0 on every call.
            if (useItemInfo.Length < 5)
            {
                localPosition.y = -42f;
            }
            else
            {
                localPosition.y = 0f;
            }
            base.gameObject.transform.localPosition = localPosition;
        }

        private void SetItemData(MemberPotentialUseItemInfo[] useItemInfo)
        {
            bool flag = useItemInfo.Length < 5;
            this._labelExplainItem4.gameObject.SetActive(flag);
            this._labelExplainItem5.gameObject.SetActive(!flag);
            // Shows one item per anchor in _pointItem, so entries beyond the anchor count are not
            // shown. Slots past the item count are hidden, so icons left over from an earlier call
            // with more items disappear.
            for (int i = 0; i < this._pointItem.Length; i++)
            {
                if (i < useItemInfo.Length)
                {
                    this._itemIcons[i].gameObject.SetActive(true);
                    this._itemIcons[i].SetItemSprite(useItemInfo[i].id);
                    this._itemIcons[i].SetItemFrame(true);
                    // The icon's resource text gets the owned count and the required number from
                    // the item entry.
                    this._itemIcons[i].SetResourceText(useItemInfo[i].own_num, useItemInfo[i].number);
                }
                else
                {
                    this._itemIcons[i].gameObject.SetActive(false);
                }
            }
        }

        private void SetPotentialData(GameDefine.ePotentialType potentialType, int beforeLevel, int afterLevel)
        {
            // Uses the same row logic as the concluding popup: an unchanged level shows in the
            // single label, a changed one in the before/after pair, and both objects are toggled
            // on each call.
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
