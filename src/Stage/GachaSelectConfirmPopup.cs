/*
 * Fills two gacha-selection popups with data before they are shown. GachaSelectConfirmPopup holds
 * several layout roots that are meant to be shown one at a time. Each public setup method hides
 * the other roots, writes labels from master data, user data and temp data, and moves title and
 * content objects to suit the chosen state. It then activates one root and stores a button type
 * and a popup height. Callers read those two values through GetHeight and GetButtonType, so a
 * setup method must run first. GachaSelectIdolPopup wraps an idol list, a limited idol list and a
 * rate list, shows one at a time, and passes that choice on to a switch button.
 */
namespace Stage
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    /// <summary>
    /// Confirmation popup body with six alternative layouts: platinum, ticket, normal, buy-ticket,
    /// result-ticket and sc. The outer popup frame is not part of this class; it sizes itself and
    /// picks its buttons from the values this component stores.
    /// </summary>
    public class GachaSelectConfirmPopup : MonoBehaviour
    {
        /// <summary>
        /// Layout values for each state, as local Y positions and heights. The buy-ticket and sc
        /// values are the same numbers that BuyTicketInfo and ScInfo write for their normal and
        /// warning states.
        /// </summary>
        private const int BUY_TICKET_POPUP_HEIGHT_NORMAL = 0x131;
        private const float BUY_TICKET_TITLE_Y_NORMAL = 118f;
        private const float BUY_TICKET_CENTER_NORMAL = -32f;
        private const int BUY_TICKET_POPUP_HEIGHT_WARNING = 400;
        private const float BUY_TICKET_TITLE_Y_WARNING = 167f;
        private const float BUY_TICKET_CENTER_WARNING = 15f;
        private const float BUY_TICKET_WARNING_ICON_X = -222f;
        private const float BUY_TICKET_WARNING_ICON_Y = -10f;
        private const float BUY_TICKET_JEWEL_ICON_X = -230f;
        private const int SC_INFO_POPUP_HEIGHT_NORMAL = 350;
        private const float SC_INFO_TITLE_Y_NORMAL = 140f;
        private const float SC_INFO_CENTER_Y_NORMAL = -16f;
        private const int SC_INFO_POPUP_HEIGHT_WARNING = 400;
        private const float SC_INFO_TITLE_Y_WARNING = 167f;
        private const float SC_INFO_CENTER_Y_WARNING = 12f;
        private const int RESULT_TICKET_POPUP_HEIGHT = 430;
        private const float CONFIRM_FREE_TITLE_HEIGHT = 130f;
        private const int CONFIRM_FREE_POPUP_HEIGHT = 330;
        /// <summary>
        /// Platinum layout. The paid content and the free content share one root, and only one of
        /// them is active at a time.
        /// </summary>
        [SerializeField]
        private UIPanel _rootPlatinum;
        [SerializeField]
        private GameObject _platinumTitle;
        [SerializeField]
        private GameObject _platinumContent;
        [SerializeField]
        private GameObject _platinumFreeContent;
        [SerializeField]
        private UISprite _platinumIconWarning;
        [SerializeField]
        private UILabel _platinumTextTitle;
        [SerializeField]
        private UILabel _platinumTextMessage;
        [SerializeField]
        private UILabel _platinumFreeTextMessage;
        [SerializeField]
        private UILabel _platinumTextItemTitle;
        [SerializeField]
        private UILabel _platinumTextJewelBefore;
        [SerializeField]
        private UILabel _platinumTextJewelAfter;
        [SerializeField]
        private UILabel _platinumTextWarning;
        /// <summary>
        /// Ticket layout. It shows only the ticket count before and after the draw.
        /// </summary>
        [SerializeField]
        private UIPanel _rootTicket;
        [SerializeField]
        private UILabel _ticketTextTitle;
        [SerializeField]
        private UILabel _ticketTextMessage;
        [SerializeField]
        private UILabel _ticketTextJewelBefore;
        [SerializeField]
        private UILabel _ticketTextJewelAfter;
        /// <summary>
        /// Normal layout. It holds the friend-point cost view under _normalRootNormal and a
        /// separate free-draw label.
        /// </summary>
        [SerializeField]
        private UIPanel _rootNormal;
        [SerializeField]
        private GameObject _normalTitle;
        [SerializeField]
        private GameObject _normalContent;
        [SerializeField]
        private GameObject _normalRootNormal;
        [SerializeField]
        private UILabel _normalTextTitle;
        [SerializeField]
        private UILabel _normalTextMessage;
        [SerializeField]
        private UILabel _normalTextJewelBefore;
        [SerializeField]
        private UILabel _normalTextJewelAfter;
        [SerializeField]
        private UILabel _normalTextWarning;
        [SerializeField]
        private UILabel _normalTextFree;
        [SerializeField]
        private UILabel _normalTextFreeWarning;
        /// <summary>
        /// Buy-ticket layout, used by BuyTicketInfo.
        /// </summary>
        [SerializeField]
        private GameObject _rootBuyTicket;
        [SerializeField]
        private GameObject _buyTicketTitleObj;
        [SerializeField]
        private GameObject _buyTicketContentObj;
        [SerializeField]
        private UISprite _buyTicketIconJewel;
        [SerializeField]
        private UISprite _buyTicketIconWarning;
        [SerializeField]
        private UILabel _buyTicketTitle;
        [SerializeField]
        private UILabel _buyTicketMessage;
        [SerializeField]
        private UILabel _buyTicketJewelName;
        [SerializeField]
        private UILabel _buyTicketJewelBefore;
        [SerializeField]
        private UILabel _buyTicketJewelAfter;
        [SerializeField]
        private UILabel _buyTicketWarning;
        /// <summary>
        /// Result-ticket layout. The three arrays are filled slot by slot from the ticket id list,
        /// so each array needs at least as many entries as that list.
        /// </summary>
        [SerializeField]
        private GameObject _rootResultTicket;
        [SerializeField]
        private GameObject _resultTicketJewelObj;
        [SerializeField]
        private UITexture[] _resultTicketIconTexture;
        [SerializeField]
        private UILabel _resultTicketTitle;
        [SerializeField]
        private UILabel _resultTicketMessage;
        [SerializeField]
        private UILabel[] _resultTicketNameLabel;
        [SerializeField]
        private UILabel[] _resultTicketCautionLabel;
        /// <summary>
        /// Sc layout, used by ScInfo.
        /// </summary>
        [SerializeField]
        private GameObject _rootSct;
        [SerializeField]
        private GameObject _scTitleObj;
        [SerializeField]
        private GameObject _scContentObj;
        [SerializeField]
        private GameObject _scTicketArrowObj;
        [SerializeField]
        private GameObject _scCautionIcon;
        [SerializeField]
        private UILabel _scTextTitle;
        [SerializeField]
        private UILabel _scTextMessage;
        [SerializeField]
        private UILabel _scTicketTextBefore;
        [SerializeField]
        private UILabel _scTicketTextAfter;
        [SerializeField]
        private UILabel _scTicketTitle;
        [SerializeField]
        private UILabel _scTextWarning;
        /// <summary>
        /// Button set for the outer popup. It is written by whichever setup method ran last, and it
        /// keeps the enum default until one has run.
        /// </summary>
        private Popup.eButtonType _buttonType;
        /// <summary>
        /// Height in pixels for the outer popup. It is written together with _buttonType and stays
        /// 0 until a setup method runs.
        /// </summary>
        private int _popupHeight;

        /// <summary>
        /// Returns the height stored by the last setup call. It does no layout work itself.
        /// </summary>
        public int GetHeight() => 
            this._popupHeight;

        public Popup.eButtonType GetButtonType() => 
            this._buttonType;

        /// <summary>
        /// Fills the platinum, ticket or normal layout, depending on the gacha's type field. A type
        /// other than 3, 2 or 1 leaves every root hidden and keeps the previous button type and
        /// height. drawNum multiplies singleCost for the platinum and normal costs. isBonus with
        /// bonusCost switches the platinum layout to a cost paid only from jewelPurchase.
        /// </summary>
        public void SetGachaData(int gachaId, int drawNum = 1, bool isBonus = false, int bonusCost = 0)
        {
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            // Hides every root first, so that only the root picked below is visible when this
            // method returns.
            this._rootPlatinum.gameObject.SetActive(false);
            this._rootTicket.gameObject.SetActive(false);
            this._rootNormal.gameObject.SetActive(false);
            this._rootBuyTicket.SetActive(false);
            this._rootResultTicket.SetActive(false);
            this._rootSct.SetActive(false);
            MasterGachaData.GachaData gachaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get(gachaId);
            // Type 3 uses the platinum layout.
            if (gachaData.type == 3)
            {
                this._platinumTextTitle.text = gachaData.name;
                // Becomes true only when temp data holds a free-draw entry for this gacha's
                // extendId and that entry marks this exact gachaId as free for the requested draw
                // count.
                bool flag = false;
                TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                if (gachaSelectTemp.isExistGachaFreeData((int) gachaData.extendId))
                {
                    TempData.GachaSelectTempData.GachaFreeData gachaFreeData = gachaSelectTemp.GetGachaFreeData((int) gachaData.extendId);
                    // A draw of more than one is checked against the ten-draw free fields, and a
                    // single draw against the single free fields. A free ten-draw therefore does
                    // not make a single draw free, and the reverse also holds.
                    if (drawNum > 1)
                    {
                        if ((gachaFreeData.gachaIdFreePremium10 == gachaId) && gachaFreeData.isFreePremium10)
                        {
                            flag = true;
                        }
                    }
                    else if ((gachaFreeData.gachaIdFreePremium == gachaId) && gachaFreeData.isFreePremiumGacha)
                    {
                        flag = true;
                    }
                }
                // The bonus check comes before the free check, so a bonus purchase still shows its
                // cost even when the free flag is set.
                if (isBonus)
                {
                    this._platinumContent.gameObject.SetActive(true);
                    this._platinumFreeContent.gameObject.SetActive(false);
                    this._platinumTextItemTitle.text = instance.GetStaticText(StaticText.TextId.Gacha0073);
                    this._platinumTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0074), bonusCost);
                    // These positions are read, changed per branch and written back below. Fields
                    // that a branch does not set keep the values they already had in the scene.
                    Vector3 warningIconPosition = this._platinumIconWarning.transform.localPosition;
                    Vector3 titlePosition = this._platinumTitle.transform.localPosition;
                    Vector3 contentPosition = this._platinumContent.transform.localPosition;
                    // Only jewelPurchase counts here, unlike the normal platinum path, which uses
                    // GetJewelCount. For example, with bonusCost 100 and jewelPurchase 60, the
                    // warning layout shows with height 440 and a purchase button.
                    if (userData.jewelPurchase < bonusCost)
                    {
                        this._platinumTextJewelBefore.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0011), userData.jewelPurchase);
                        this._platinumTextWarning.text = instance.GetStaticText(StaticText.TextId.Gacha0075);
                        this._platinumTextJewelAfter.gameObject.SetActive(false);
                        this._platinumTextWarning.gameObject.SetActive(true);
                        // The warning layout moves the icon and lifts the title and content to
                        // make room for the extra warning line.
                        warningIconPosition.x = -222f;
                        warningIconPosition.y = -10f;
                        titlePosition.y = 186f;
                        contentPosition.y = 30f;
                        this._buttonType = Popup.eButtonType.PURCHASE_CANCEL;
                        this._popupHeight = 440;
                    }
                    else
                    {
                        // When there is enough, the after label shows the remainder. For example,
                        // 300 - 100 = 200 is formatted through Gacha0040.
                        this._platinumTextJewelBefore.text = userData.jewelPurchase.ToString();
                        this._platinumTextJewelAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0040), userData.jewelPurchase - bonusCost);
                        this._platinumTextJewelAfter.gameObject.SetActive(true);
                        this._platinumTextWarning.gameObject.SetActive(false);
                        titlePosition.y = 156f;
                        contentPosition.y = 0f;
                        this._buttonType = Popup.eButtonType.GACHA_CANCEL;
                        this._popupHeight = 380;
                    }
                    // Writes the three changed positions back to the transforms. Vector3 is a
                    // struct, so changing the local copies alone moves nothing.
                    this._platinumIconWarning.transform.localPosition = warningIconPosition;
                    this._platinumTitle.transform.localPosition = titlePosition;
                    this._platinumContent.transform.localPosition = contentPosition;
                }
                else if (flag)
                {
                    // Free draw: the paid content is swapped for a single message built from the
                    // gacha name already set as the title, with a different text id for ten draws
                    // and single draws.
                    this._platinumContent.gameObject.SetActive(false);
                    this._platinumFreeContent.gameObject.SetActive(true);
                    if (drawNum > 1)
                    {
                        this._platinumFreeTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0150), this._platinumTextTitle.text);
                    }
                    else
                    {
                        this._platinumFreeTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0149), this._platinumTextTitle.text);
                    }
                    this._buttonType = Popup.eButtonType.GACHA_CANCEL;
                    // The free layout is shorter at 330, so only the title is moved down, to 130.
                    Vector3 titlePosition = this._platinumTitle.transform.localPosition;
                    titlePosition.y = 130f;
                    this._platinumTitle.transform.localPosition = titlePosition;
                    this._popupHeight = 330;
                }
                else
                {
                    // Ordinary paid platinum draw, charged against the total from GetJewelCount.
                    this._platinumContent.gameObject.SetActive(true);
                    this._platinumFreeContent.gameObject.SetActive(false);
                    // Total cost is singleCost * drawNum. For example, 250 * 10 = 2500. With 3000
                    // jewels the after label shows 500 and the button is GACHA_CANCEL; with 2000
                    // the warning shows and the button is PURCHASE_CANCEL.
                    int num = gachaData.singleCost * drawNum;
                    this._platinumTextItemTitle.text = instance.GetStaticText(StaticText.TextId.Gacha0072);
                    this._platinumTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0076), num, drawNum);
                    Vector3 warningIconPosition = this._platinumIconWarning.transform.localPosition;
                    Vector3 titlePosition = this._platinumTitle.transform.localPosition;
                    Vector3 contentPosition = this._platinumContent.transform.localPosition;
                    if (userData.GetJewelCount() < num)
                    {
                        this._platinumTextJewelBefore.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0011), userData.GetJewelCount());
                        this._platinumTextJewelAfter.gameObject.SetActive(false);
                        this._platinumTextWarning.text = instance.GetStaticText(StaticText.TextId.Gacha0077);
                        this._platinumTextWarning.gameObject.SetActive(true);
                        warningIconPosition.x = -222f;
                        warningIconPosition.y = -10f;
                        // Both outcomes of this path use height 380, so the warning replaces the
                        // after label without resizing the frame.
                        this._buttonType = Popup.eButtonType.PURCHASE_CANCEL;
                        this._popupHeight = 380;
                    }
                    else
                    {
                        this._platinumTextJewelBefore.text = userData.GetJewelCount().ToString();
                        this._platinumTextJewelAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0040), userData.GetJewelCount() - num);
                        this._platinumTextJewelAfter.gameObject.SetActive(true);
                        this._platinumTextWarning.gameObject.SetActive(false);
                        this._buttonType = Popup.eButtonType.GACHA_CANCEL;
                        this._popupHeight = 380;
                    }
                    // Title and content positions here are the same for both outcomes, and they
                    // undo any offset left by an earlier bonus layout.
                    titlePosition.y = 156f;
                    contentPosition.y = 0f;
                    this._platinumIconWarning.transform.localPosition = warningIconPosition;
                    this._platinumTitle.transform.localPosition = titlePosition;
                    this._platinumContent.transform.localPosition = contentPosition;
                }
                // Activated only after its contents are set, for every platinum sub-case.
                this._rootPlatinum.gameObject.SetActive(true);
            }
            else if (gachaData.type == 2)
            {
                // Type 2 uses the ticket layout, with the ticket chosen from the gacha's baseId
                // through StageUtil.GetGachaTicketIdByLimit.
                this._ticketTextTitle.text = gachaData.name;
                MasterItemData.ItemData ticketItemData = null;
                int gachaTicketIdByLimit = StageUtil.GetGachaTicketIdByLimit(gachaData.baseId);
                // The message is written only when the ticket exists in master item data, since
                // its name is formatted into the text.
                if (instance.masterItemData.dictionary.ContainsKey(gachaTicketIdByLimit))
                {
                    ticketItemData = instance.masterItemData.Get(gachaTicketIdByLimit);
                    this._ticketTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0078), ticketItemData.name, drawNum);
                    // When the gacha's multiDrawNum is 10, the message shows 10 in place of
                    // drawNum. The after count below still subtracts drawNum.
                    if (gachaData.multiDrawNum == 10)
                    {
                        int shownDrawNum = 10;
                        this._ticketTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0078), ticketItemData.name, shownDrawNum);
                    }
                }
                WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;
                // Counts are shown only when the user's item data holds this ticket id. For
                // example, 12 tickets and drawNum 10 give 12 and a remainder of 2 through
                // Gacha0014.
                if (itemData.dictionary.ContainsKey(gachaTicketIdByLimit))
                {
                    int gachaTicketNum = StageUtil.GetGachaTicketNum(gachaData.baseId);
                    this._ticketTextJewelBefore.text = gachaTicketNum.ToString();
                    this._ticketTextJewelAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0014), gachaTicketNum - drawNum);
                }
                // The ticket layout always uses GACHA_CANCEL and height 380, whatever the ticket
                // count.
                this._buttonType = Popup.eButtonType.GACHA_CANCEL;
                this._popupHeight = 380;
                this._rootTicket.gameObject.SetActive(true);
            }
            else if (gachaData.type == 1)
            {
                // Type 1 uses the normal layout, which is either a free local draw or a draw paid
                // with friend points.
                this._normalTextTitle.text = gachaData.name;
                TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                Vector3 titlePosition = this._normalTitle.transform.localPosition;
                Vector3 contentPosition = this._normalContent.transform.localPosition;
                WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
                // The free local draw hides the cost view and checks only whether the card box has
                // room.
                if (gachaSelectTemp.isFreeLocalGacha)
                {
                    this._normalRootNormal.gameObject.SetActive(false);
                    this._normalTextFree.gameObject.SetActive(true);
                    // A box is full when the current members plus the new cards exceed cardMaxNum.
                    // For example, a limit of 100 with 98 members and drawNum 3 gives 101, so the
                    // warning shows.
                    if (userData.cardMaxNum < (cardData.GetMemberCount() + drawNum))
                    {
                        this._normalTextFreeWarning.text = instance.GetStaticText(StaticText.TextId.Gacha0079);
                        this._normalTextFreeWarning.gameObject.SetActive(true);
                        // Once cardMaxNum has reached GameDefine.CARD_MAX the box cannot grow, so
                        // the extend option is left out of the buttons.
                        if (userData.cardMaxNum >= GameDefine.CARD_MAX)
                        {
                            this._buttonType = Popup.eButtonType.LESSON_CANCEL;
                        }
                        else
                        {
                            this._buttonType = Popup.eButtonType.LESSON_EXTEND_CANCEL;
                        }
                        // Content sits higher with the warning line (22) than without it (-8).
                        // Both cases keep title 136 and height 340.
                        contentPosition.y = 22f;
                    }
                    else
                    {
                        this._normalTextFreeWarning.gameObject.SetActive(false);
                        contentPosition.y = -8f;
                        this._buttonType = Popup.eButtonType.GACHA_CANCEL;
                    }
                    titlePosition.y = 136f;
                    this._popupHeight = 340;
                }
                else
                {
                    // Friend-point draw. Cost is singleCost * drawNum, checked against
                    // userData.friendPoint.
                    this._normalRootNormal.gameObject.SetActive(true);
                    this._normalTextFree.gameObject.SetActive(false);
                    this._normalTextJewelBefore.text = userData.friendPoint.ToString();
                    int friendPointCost = gachaData.singleCost * drawNum;
                    this._normalTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0080), friendPointCost, drawNum);
                    // Too few points is checked before card space, so this case shows only CLOSE
                    // and never the box-full warning.
                    if (userData.friendPoint < friendPointCost)
                    {
                        titlePosition.y = 136f;
                        this._normalTextWarning.gameObject.SetActive(false);
                        contentPosition.y = 0f;
                        this._buttonType = Popup.eButtonType.CLOSE;
                        this._popupHeight = 340;
                    }
                    else if (userData.cardMaxNum < (cardData.GetMemberCount() + drawNum))
                    {
                        // Enough points but not enough card space: the remainder is shown together
                        // with the box-full warning. The layout is taller (370) and the title and
                        // content are raised to 150 and 12.
                        this._normalTextJewelBefore.text = userData.friendPoint.ToString();
                        this._normalTextJewelAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0081), userData.friendPoint - friendPointCost);
                        titlePosition.y = 150f;
                        contentPosition.y = 12f;
                        this._normalTextWarning.text = instance.GetStaticText(StaticText.TextId.Gacha0079);
                        this._normalTextWarning.gameObject.SetActive(true);
                        if (userData.cardMaxNum >= GameDefine.CARD_MAX)
                        {
                            this._buttonType = Popup.eButtonType.LESSON_CANCEL;
                        }
                        else
                        {
                            this._buttonType = Popup.eButtonType.LESSON_EXTEND_CANCEL;
                        }
                        // The button choice above follows the same CARD_MAX rule as the free-draw
                        // path.
                        this._popupHeight = 370;
                    }
                    else
                    {
                        // Enough points and enough space. For example, with 200 points and a cost
                        // of 10 * 10 = 100, the after label shows 100 and the button is
                        // GACHA_CANCEL.
                        this._normalTextJewelBefore.text = userData.friendPoint.ToString();
                        this._normalTextJewelAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0081), userData.friendPoint - friendPointCost);
                        titlePosition.y = 136f;
                        this._normalTextWarning.gameObject.SetActive(false);
                        contentPosition.y = 0f;
                        this._buttonType = Popup.eButtonType.GACHA_CANCEL;
                        this._popupHeight = 340;
                    }
                }
                // Every normal sub-case ends by writing back both positions and activating the
                // normal root.
                this._normalTitle.transform.localPosition = titlePosition;
                this._normalContent.transform.localPosition = contentPosition;
                this._rootNormal.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Fills the buy-ticket layout for the jewel shop entry that GetWithViewValue returns for
        /// gachaId. The price is paid only from jewelPurchase.
        /// </summary>
        public void BuyTicketInfo(int gachaId)
        {
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            MasterJewelShop.JewelShop withViewValue = instance.masterJewelShop.GetWithViewValue(gachaId);
            // With no shop entry it returns at once, before hiding anything, so the roots, button
            // type and height all keep their previous state.
            if (withViewValue == null)
            {
                return;
            }
            // The shop entry's jewelNum is the price compared with jewelPurchase below.
            int num = withViewValue.jewelNum;
            this._rootPlatinum.gameObject.SetActive(false);
            this._rootTicket.gameObject.SetActive(false);
            this._rootNormal.gameObject.SetActive(false);
            this._rootBuyTicket.SetActive(false);
            this._rootResultTicket.SetActive(false);
            this._rootSct.SetActive(false);
            // Title and message embed the shop entry's name and price. The jewel name label reuses
            // the Gacha0073 text that the platinum bonus layout also uses.
            this._buyTicketTitle.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0093), withViewValue.name);
            this._buyTicketMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0094), num);
            this._buyTicketJewelName.text = instance.GetStaticText(StaticText.TextId.Gacha0073);
            Vector3 jewelIconPosition = this._buyTicketIconJewel.transform.localPosition;
            Vector3 warningIconPosition = this._buyTicketIconWarning.transform.localPosition;
            Vector3 titlePosition = this._buyTicketTitleObj.transform.localPosition;
            Vector3 contentPosition = this._buyTicketContentObj.transform.localPosition;
            // Too few paid jewels: the warning replaces the after label, the layout grows to 400,
            // and the button becomes PURCHASE_CANCEL.
            if (userData.jewelPurchase < num)
            {
                this._buyTicketJewelBefore.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0011), userData.jewelPurchase);
                this._buyTicketWarning.text = instance.GetStaticText(StaticText.TextId.Gacha0136);
                this._buyTicketJewelAfter.gameObject.SetActive(false);
                this._buyTicketWarning.gameObject.SetActive(true);
                warningIconPosition.x = -222f;
                warningIconPosition.y = -10f;
                titlePosition.y = 167f;
                contentPosition.y = 15f;
                this._buttonType = Popup.eButtonType.PURCHASE_CANCEL;
                this._popupHeight = 400;
            }
            else
            {
                // Enough jewels: the after label shows jewelPurchase minus the price. For example,
                // 500 - 300 = 200. The button becomes BUY_CANCEL and the height 0x131.
                this._buyTicketJewelBefore.text = userData.jewelPurchase.ToString();
                this._buyTicketJewelAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0040), userData.jewelPurchase - num);
                this._buyTicketJewelAfter.gameObject.SetActive(true);
                this._buyTicketWarning.gameObject.SetActive(false);
                titlePosition.y = 118f;
                contentPosition.y = -32f;
                this._buttonType = Popup.eButtonType.BUY_CANCEL;
                this._popupHeight = 0x131;
            }
            // The jewel icon X is set the same way in both branches.
            jewelIconPosition.x = -230f;
            this._buyTicketIconJewel.transform.localPosition = jewelIconPosition;
            this._buyTicketIconWarning.transform.localPosition = warningIconPosition;
            this._buyTicketTitleObj.transform.localPosition = titlePosition;
            this._buyTicketContentObj.transform.localPosition = contentPosition;
            this._rootBuyTicket.SetActive(true);
        }

        /// <summary>
        /// Fills the result-ticket layout, one slot per ticket id in the temp ticket list. Each
        /// slot gets an icon, a name with the bought count, and a caution line. The title uses the
        /// name of the jewel shop entry for itemId.
        /// </summary>
        public void ResultTickeInfo(int itemId)
        {
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            this._rootPlatinum.gameObject.SetActive(false);
            this._rootTicket.gameObject.SetActive(false);
            this._rootNormal.gameObject.SetActive(false);
            this._rootBuyTicket.SetActive(false);
            this._rootResultTicket.SetActive(false);
            this._rootSct.SetActive(false);
            // This shop entry is read here, but it is used only for the title at the end.
            MasterJewelShop.JewelShop withViewValue = instance.masterJewelShop.GetWithViewValue(itemId);
            // Each list position i fills position i in the icon, name and caution arrays.
            List<int> gachaTicketIdList = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.gachaTicketIdList;
            for (int i = 0; i < gachaTicketIdList.Count; i++)
            {
                // The icon path comes from StageUtil.GetRewardIconTexturePath, called with 5, the
                // ticket id and 0. The texture is then loaded through ResourcesManager.
                string rewardIconTexturePath = StageUtil.GetRewardIconTexturePath(5, gachaTicketIdList[i], 0);
                // The default caution text stays in place unless a category rule below replaces
                // it.
                string cautionText = instance.GetStaticText(StaticText.TextId.Gacha0131);
                Texture2D textured = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(rewardIconTexturePath, true, false);
                // Both lookups use the indexer, so the ticket id has to be present in the user's
                // item data and in the master item data.
                WorkItemData.ItemData ticketItem = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[gachaTicketIdList[i]];
                MasterItemData.ItemData ticketMasterItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[gachaTicketIdList[i]];
                if ((ticketItem != null) && (ticketMasterItem != null))
                {
                    // The bought count comes from jewel shop temp data, keyed by the work item's
                    // id, and is formatted next to the item name.
                    int boughtShopItemNum = SingletonMonoBehaviour<TempData>.instance.jewelShopTempData.GetBoughtShopItemNum((int) ticketItem.GetId());
                    this._resultTicketIconTexture[i].mainTexture = textured;
                    this._resultTicketNameLabel[i].text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0115), ticketItem.GetName(), boughtShopItemNum);
                    // For category 8, the use limit comes from scData. A value of 0 or less keeps
                    // the default caution. Otherwise the limit is formatted into Gacha0116 through
                    // TimeUtil.ToUserTimeJapan.
                    if (ticketMasterItem.category == 8)
                    {
                        long scUseLimitTime = SingletonMonoBehaviour<WorkDataManager>.instance.scData.GetScUseLimitTime((int) ticketMasterItem.id);
                        if (scUseLimitTime <= 0L)
                        {
                            cautionText = instance.GetStaticText(StaticText.TextId.Gacha0131);
                        }
                        else
                        {
                            cautionText = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0116), TimeUtil.ToUserTimeJapan(scUseLimitTime));
                        }
                    }
                    // For category 3, the item's own useLimitDate follows the same rule. The two
                    // category checks cannot both be true for one item, so at most one of them
                    // changes the caution.
                    if ((ticketMasterItem.category == 3) && SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.ContainsKey((int) ticketMasterItem.id))
                    {
                        long useLimitDate = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[(int) ticketMasterItem.id].useLimitDate;
                        if (useLimitDate <= 0L)
                        {
                            cautionText = instance.GetStaticText(StaticText.TextId.Gacha0131);
                        }
                        else
                        {
                            cautionText = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0116), TimeUtil.ToUserTimeJapan(useLimitDate));
                        }
                    }
                    // The caution label is written only inside the null check, together with the
                    // icon and the name.
                    this._resultTicketCautionLabel[i].text = cautionText;
                }
            }
            this._resultTicketTitle.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0096), withViewValue.name);
            this._resultTicketMessage.text = instance.GetStaticText(StaticText.TextId.Gacha0097);
            this._resultTicketJewelObj.SetActive(false);
            // This layout always uses OK and height 430, whatever the tickets are.
            this._buttonType = Popup.eButtonType.OK;
            this._popupHeight = 430;
            this._rootResultTicket.SetActive(true);
        }

        /// <summary>
        /// Fills the sc layout. It shows ticketNum before the use and ticketNum - cost after. The
        /// item and card names are formatted into the message and the warning.
        /// </summary>
        public void ScInfo(int cardId, int ticketNum, int itemId, int cost = 1)
        {
            MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
            // Hides every other root. The sc root is activated at the end in every case.
            this._rootPlatinum.gameObject.SetActive(false);
            this._rootTicket.gameObject.SetActive(false);
            this._rootNormal.gameObject.SetActive(false);
            this._rootBuyTicket.SetActive(false);
            this._rootResultTicket.SetActive(false);
            MasterCardData.CardData cardData = null;
            // The names fall back to empty strings when the card id or item id is missing from
            // master data, so the format calls below still run.
            string str = string.Empty;
            if (instance.masterCardData.dictionary.ContainsKey(cardId))
            {
                cardData = instance.masterCardData.dictionary[cardId];
                str = cardData.name;
            }
            MasterItemData.ItemData itemData = null;
            string name = string.Empty;
            if (instance.masterItemData.dictionary.ContainsKey(itemId))
            {
                itemData = instance.masterItemData.Get(itemId);
                name = itemData.name;
            }
            this._scTextTitle.text = instance.GetStaticText(StaticText.TextId.Gacha0103);
            // The message formats the item name, the cost and the card name, in that order, into
            // Gacha0105.
            this._scTextMessage.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0105), name, cost, str);
            this._scTicketTitle.text = instance.GetStaticText(StaticText.TextId.Gacha0090);
            this._scTicketTextBefore.text = $"{ticketNum}";
            // For example, 5 tickets and cost 1 give an after value of 4 through Gacha0132.
            this._scTicketTextAfter.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0132), ticketNum - cost);
            this._scTextWarning.text = string.Format(instance.GetStaticText(StaticText.TextId.Gacha0130), name);
            Vector3 titlePosition = this._scTitleObj.transform.localPosition;
            Vector3 contentPosition = this._scContentObj.transform.localPosition;
            // The branch depends only on whether ticketNum is above zero. With tickets, the arrow
            // and the after count show, the caution is hidden, the height is 350 and the button is
            // SCOUT_CANCEL.
            if (ticketNum > 0)
            {
                this._popupHeight = 350;
                titlePosition.y = 140f;
                contentPosition.y = -16f;
                this._scTicketArrowObj.SetActive(true);
                this._scTicketTextAfter.gameObject.SetActive(true);
                this._scCautionIcon.SetActive(false);
                this._scTextWarning.gameObject.SetActive(false);
                this._buttonType = Popup.eButtonType.SCOUT_CANCEL;
            }
            else
            {
                // With no tickets, the arrow and the after count are hidden and the caution icon
                // and warning show. The frame grows to 400, and the only button is CLOSE.
                this._popupHeight = 400;
                titlePosition.y = 167f;
                contentPosition.y = 12f;
                this._scTicketArrowObj.SetActive(false);
                this._scTicketTextAfter.gameObject.SetActive(false);
                this._scCautionIcon.SetActive(true);
                this._scTextWarning.gameObject.SetActive(true);
                this._buttonType = Popup.eButtonType.CLOSE;
            }
            // Positions are written back after both branches, in the same way as the other
            // layouts.
            this._scTitleObj.transform.localPosition = titlePosition;
            this._scContentObj.transform.localPosition = contentPosition;
            this._rootSct.SetActive(true);
        }
    }
}

namespace Stage
{
    using System.Runtime.CompilerServices;
    using UnityEngine;

    /// <summary>
    /// Popup that shows one of three lists for a gacha, chosen with a switch button: the idol list,
    /// the limited idol list, or the rate list.
    /// </summary>
    public class GachaSelectIdolPopup : MonoBehaviour
    {
        /// <summary>
        /// The two idol lists share the GachaIdolList type, and every call on them in this class is
        /// sent to both in the same way.
        /// </summary>
        [SerializeField]
        private GachaIdolList _rootIdol;
        [SerializeField]
        private GachaRateList _rootRate;
        [SerializeField]
        private GachaIdolList _rootLimitedIdol;
        /// <summary>
        /// Switch button kept in step with the visible list through SetDispType. Callers can hide
        /// it with SetDeactiveSwitch.
        /// </summary>
        [SerializeField]
        private GachaPopupSwitchButton _switchButton;

        public void Awake()
        {
        }

        /// <summary>
        /// Switch button handler. It passes isForce as false, and the switch button uses that flag
        /// in its own SetDispType.
        /// </summary>
        public void OnSwitchButtonIdol()
        {
            this.SetDispType(eDispType.Idol, false);
        }

        public void OnSwitchButtonLimitedIdol()
        {
            this.SetDispType(eDispType.LimitedIdol, false);
        }

        public void OnSwitchButtonRate()
        {
            this.SetDispType(eDispType.Rate, false);
        }

        /// <summary>
        /// Clears the recommended card ids on both idol lists, but not on the rate list.
        /// </summary>
        public void ResetRecommendCardId()
        {
            this._rootIdol.ResetRecommendCardId();
            this._rootLimitedIdol.ResetRecommendCardId();
        }

        /// <summary>
        /// Hides only the switch button. The list that is currently visible stays as it is.
        /// </summary>
        public void SetDeactiveSwitch()
        {
            this._switchButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Activates the list for the given type and deactivates the other two, then tells the
        /// switch button the same type. A value outside the three named cases changes nothing.
        /// </summary>
        public void SetDispType(eDispType type, bool isForce = false)
        {
            if (type == eDispType.Idol)
            {
                this._rootIdol.gameObject.SetActive(true);
                this._rootRate.gameObject.SetActive(false);
                this._rootLimitedIdol.gameObject.SetActive(false);
                this._switchButton.SetDispType(GachaPopupSwitchButton.eDispType.Idol, isForce);
            }
            else if (type == eDispType.Rate)
            {
                this._rootIdol.gameObject.SetActive(false);
                this._rootRate.gameObject.SetActive(true);
                this._rootLimitedIdol.gameObject.SetActive(false);
                this._switchButton.SetDispType(GachaPopupSwitchButton.eDispType.Rate, isForce);
            }
            else if (type == eDispType.LimitedIdol)
            {
                this._rootIdol.gameObject.SetActive(false);
                this._rootRate.gameObject.SetActive(false);
                this._rootLimitedIdol.gameObject.SetActive(true);
                this._switchButton.SetDispType(GachaPopupSwitchButton.eDispType.LimitedIdol, isForce);
            }
        }

        /// <summary>
        /// Builds both idol lists and the rate list for gachaId. On each idol list it calls
        /// CreateObj before SetGachaData. The rate list always uses the Premium display type, with
        /// isSingleTicket passed through.
        /// </summary>
        public void SetGachaId(int gachaId, bool isSingleTicket)
        {
            this._rootIdol.CreateObj(gachaId);
            this._rootIdol.SetGachaData(gachaId);
            this._rootRate.SetData(gachaId, GachaRateList.eDispType.Premium, isSingleTicket, true);
            this._rootLimitedIdol.CreateObj(gachaId);
            this._rootLimitedIdol.SetGachaData(gachaId);
        }

        /// <summary>
        /// The order and the card id go to the limited list when isLimited is true, and to the
        /// normal idol list otherwise.
        /// </summary>
        public void SetRecommendCardId(int order, int cardId, bool isLimited = false)
        {
            if (isLimited)
            {
                this._rootLimitedIdol.SetRecommendCardId(order, cardId);
            }
            else
            {
                this._rootIdol.SetRecommendCardId(order, cardId);
            }
        }

        /// <summary>
        /// Sets which switch options are available: new, limited and rate. It does not change the
        /// list that is currently visible.
        /// </summary>
        public void SetSwitchButtonType(bool isActiveNew, bool isActiveLimited, bool isActiveRate)
        {
            this._switchButton.SetButtonType(isActiveNew, isActiveLimited, isActiveRate);
        }

        public void Start()
        {
        }

        /// <summary>
        /// Refreshes the card counts of both idol lists. normalCardNum and limitedCardNum read
        /// these counts.
        /// </summary>
        public void updateCardListNum()
        {
            this._rootIdol.updateCardListNum();
            this._rootLimitedIdol.updateCardListNum();
        }

        /// <summary>
        /// Card counts read from each idol list's listCardNum.
        /// </summary>
        public int normalCardNum =>
            this._rootIdol.listCardNum;

        public int limitedCardNum =>
            this._rootLimitedIdol.listCardNum;

        /// <summary>
        /// Values that SetDispType accepts. Each maps to the switch button's eDispType member of
        /// the same name.
        /// </summary>
        public enum eDispType
        {
            Idol,
            Rate,
            LimitedIdol
        }
    }
}
